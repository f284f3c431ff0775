using Spine.Unity;

// Group 3 weapon; like group 1, opening enables its collider and signals that it is done opening.
public class Boss7_Weapon3 : MainPart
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
        m_ShootPattern.onShotDoneCallback += () =>
        {
            _SkeletonAnimation.state.SetAnimation(0, _AnimIdle, true);
        };
    }

    public override void Destroy()
    {
        _SkeletonAnimation.state.SetAnimation(0, _AnimDie, true);
        GameManager.Instance.GetCameraController().Shake(0.075F);
        base.Destroy();
    }
}
