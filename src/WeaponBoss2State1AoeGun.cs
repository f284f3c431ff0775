// Stage-one AoE gun of Boss2. Boss2 aims it, plays and stops its prefire effect and fires it.
public class WeaponBoss2State1AoeGun : MainPart
{
}
