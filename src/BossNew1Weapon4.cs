/*
 * A phase-two Spine weapon part with a fixed orientation. It opens with an animation, then idles,
 * fires with a looping shoot animation and a prefire effect, and returns to idle when the pattern
 * finishes. Destroy stops the effect, plays the die animation, shakes the camera and hands off to
 * the base part.
 */
using Spine;
using Spine.Unity;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public class BossNew1Weapon4 : MainPart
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

    /// <summary>
    /// Like Weapon3: the collider and attack flag turn on only when a Complete event fires after the
    /// open animation.
    /// </summary>
    public void Open()
    {
        _SkeletonAnimation.state.SetAnimation(0, _AnimOpen, false);
        _SkeletonAnimation.state.Complete += OpenDone;
    }

    void OpenDone(TrackEntry trackEntry)
    {
        _SkeletonAnimation.state.SetAnimation(0, _AnimIdle, true);
        m_Collider.enabled = true;

        _OpenWeaponDone();
        // Removing the handler keeps later Complete events, such as those from the looping idle or
        // shoot animations, from reopening the part.
        _SkeletonAnimation.state.Complete -= OpenDone;
    }

    public override void Fire()
    {
        StartCoroutine(ShootCoroutine());
        _SkeletonAnimation.state.SetAnimation(0, _AnimShoot, true);
        m_ShootPattern.onShotDoneCallback += () =>
        {
            m_PrefireEffect.stop();
            _SkeletonAnimation.state.SetAnimation(0, _AnimIdle, true);
        };
    }

    IEnumerator ShootCoroutine()
    {
        m_PrefireEffect.play();
        yield return new WaitForSeconds(0f);
        m_ShootPattern.Shoot();
    }

    public override void Destroy()
    {
        m_PrefireEffect.stop();

        _SkeletonAnimation.state.SetAnimation(0, _AnimDie, true);

        GameManager.Instance.GetCameraController().Shake(0.075f);
        base.Destroy();
    }
}
