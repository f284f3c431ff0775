/*
 * Boss weapon part that starts its prefire effect and looping shoot clip together with base.Fire.
 * When the shoot pattern reports done, it stops the effect and returns to idle. Open loops idle
 * and enables the collider after the opening clip. Destroy stops the effect, plays the death clip
 * and shakes the camera.
 */
using UnityEngine;
using Spine.Unity;
using UnityEngine.Events;

public class Boss9Weapon4 : MainPart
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
        // Unsubscribing here keeps each later idle loop from running the open steps again.
        _SkeletonAnimation.state.Complete -= OpenDone;
    }

    public override void Fire()
    {
        base.Fire();
        m_PrefireEffect.play();
        _SkeletonAnimation.state.SetAnimation(0, _AnimShoot, true);
        m_ShootPattern.onShotDoneCallback += () =>
        {
            m_PrefireEffect.stop();
            _SkeletonAnimation.state.SetAnimation(0, _AnimIdle, true);
        };
    }

    public override void Destroy()
    {
        m_PrefireEffect.stop();
        _SkeletonAnimation.state.SetAnimation(0, _AnimDie, true);
        GameManager.Instance.GetCameraController().Shake(0.075f);
        base.Destroy();
    }
}
