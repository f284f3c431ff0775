/*
 * Wraps a boss weapon part in Spine animations. Open plays the opening clip once; the first clip
 * completion then loops idle, enables the collider and raises _OpenWeaponDone. Fire loops the
 * shoot clip until the shoot pattern reports done. Destroy plays the death clip and shakes the
 * camera before the base teardown.
 */
using UnityEngine;
using Spine.Unity;
using UnityEngine.Events;

public class Boss8Weapon4 : MainPart
{
    public SkeletonAnimation _SkeletonAnimation;

    [SpineAnimation]
    public string _AnimOpen;
    [SpineAnimation]
    public string _AnimIdle;
    [SpineAnimation]
    public string _AnimShoot;
    [SpineAnimation]
    public string _AnimDie;

    public void Open()
    {
        _SkeletonAnimation.state.SetAnimation(0, _AnimOpen, false);
        _SkeletonAnimation.state.Complete += OpenDone;
    }

    private void OpenDone(Spine.TrackEntry trackEntry)
    {
        _SkeletonAnimation.state.SetAnimation(0, _AnimIdle, true);
        m_Collider.enabled = true;
        _OpenWeaponDone.Invoke();
        // Unsubscribing here keeps later completions, such as each loop of idle, from running the
        // open steps again.
        _SkeletonAnimation.state.Complete -= OpenDone;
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
        GameManager.Instance.GetCameraController().Shake(0.075f);
        base.Destroy();
    }
}
