// Stage-two side gun of Boss2. Boss2 starts its prefire effect before the shot; firing or holding
// fire ends it.
public class WeaponBoss2BigSideGun : MainPart
{
    public override void Fire()
    {
        base.Fire();
        StopPrefireEffect();
    }

    public override void StopFire()
    {
        base.StopFire();
        StopPrefireEffect();
    }
}
