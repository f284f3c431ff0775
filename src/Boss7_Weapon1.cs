/*
 * Weapon 1 part of Boss7 that animates its Spine skeleton around the base firing. Open enables the
 * collider and raises _OpenWeaponDone at once, so listeners must be attached before the call. Fire
 * loops the shoot animation until the pattern reports done, then returns to idle.
 */
using Spine.Unity;

public class Boss7_Weapon1 : MainPart
{
    public SkeletonAnimation _SkeletonAnimation;
    [Spine.Unity.SpineAnimation] public string _AnimIdle;
    [Spine.Unity.SpineAnimation] public string _AnimShoot;
    [Spine.Unity.SpineAnimation] public string _AnimDie;

    public void Open()
    {
        m_Collider.enabled = true;
        _OpenWeaponDone.Invoke();
    }

    public override void Fire()
    {
        base.Fire();
        _SkeletonAnimation.state.SetAnimation(0, _AnimShoot, true);
        // A new handler is added on every Fire.
        m_ShootPattern.onShotDoneCallback += () =>
        {
            _SkeletonAnimation.state.SetAnimation(0, _AnimIdle, true);
        };
    }

    public override void Destroy()
    {
        // The die animation and a small camera shake come before the base destroy.
        _SkeletonAnimation.state.SetAnimation(0, _AnimDie, true);
        GameManager.Instance.GetCameraController().Shake(0.075F);
        base.Destroy();
    }
}
