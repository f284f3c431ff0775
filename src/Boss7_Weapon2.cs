/*
 * Weapon 2 part of Boss7. It works like weapon 1, but once opened it also turns toward the player
 * every frame.
 */
using Spine.Unity;
using UnityEngine;

public class Boss7_Weapon2 : MainPart
{
    public SkeletonAnimation _SkeletonAnimation;
    [Spine.Unity.SpineAnimation] public string _AnimIdle;
    [Spine.Unity.SpineAnimation] public string _AnimShoot;
    [Spine.Unity.SpineAnimation] public string _AnimDie;
    private bool _EnableRotateGun;

    public void Open()
    {
        m_Collider.enabled = true;
        // Turning starts at Open; the shown code never switches it off.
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

    /// <summary>
    /// Turns smoothly toward the player, measured from straight down. Each frame closes 4 × dt of
    /// the remaining rotation, so at 60 fps about 6.7% of the gap.
    /// </summary>
    private void RotateGun()
    {
        var playerPosition = AIController.Instance.GetPlayerPosition();
        var target = playerPosition - transform.position;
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
