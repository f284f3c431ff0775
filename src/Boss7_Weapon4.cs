using Spine.Unity;
using UnityEngine;

// Group 4 weapon; like group 2, once opened it turns each frame to face the player. Boss7 turns its
// collider off again right after opening.
public class Boss7_Weapon4 : MainPart
{
    public SkeletonAnimation _SkeletonAnimation;
    [Spine.Unity.SpineAnimation] public string _AnimIdle;
    [Spine.Unity.SpineAnimation] public string _AnimShoot;
    [Spine.Unity.SpineAnimation] public string _AnimDie;
    private bool _EnableRotateGun;

    public void Open()
    {
        m_Collider.enabled = true;
        _EnableRotateGun = true;
        _OpenWeaponDone.Invoke();
    }

    protected override void OnRunning()
    {
        base.OnRunning();
        if (_EnableRotateGun)
        {
            RotateGun();
        }
    }

    // Measured from straight down, the gun's rest direction, and eased at 4 x deltaTime.
    private void RotateGun()
    {
        var target = AIController.Instance.GetPlayerPosition() - transform.position;
        var angle = Utilss.AngleBetweenVectors(target.normalized, Vector2.down);
        transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.Euler(0, 0, angle), 4f * Time.deltaTime);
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
