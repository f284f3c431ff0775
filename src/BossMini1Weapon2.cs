/*
 * Boss part whose opening and firing follow Spine animations. Open plays the open animation, and
 * when it completes, OpenDone switches to idle, enables the collider and reports done. Fire loops
 * the shoot animation while the pattern shoots and returns to idle when the shot is done.
 */
using System.Collections;
using UnityEngine;
using Spine.Unity;

public class BossMini1Weapon2 : MainPart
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
        // Spine's Complete event fires when the open animation plays to its end.
        _SkeletonAnimation.state.Complete += OpenDone;
    }

    private void OpenDone(Spine.TrackEntry trackEntry)
    {
        _SkeletonAnimation.state.SetAnimation(0, _AnimIdle, true);

        m_Collider.enabled = true;

        _OpenWeaponDone();

        // Unsubscribing keeps later animation completions, such as those of the looping shoot
        // animation, from running this again.
        _SkeletonAnimation.state.Complete -= OpenDone;
    }

    public override void Fire()
    {
        StartCoroutine(ShootCoroutine());

        _SkeletonAnimation.state.SetAnimation(0, _AnimShoot, true);
        m_ShootPattern.onShotDoneCallback += () =>
        {
            _SkeletonAnimation.state.SetAnimation(0, _AnimIdle, true);
        };
    }

    private IEnumerator ShootCoroutine()
    {
        yield return new WaitForSeconds(0f);
        m_ShootPattern.Shoot();
    }

    public override void Destroy()
    {
        _SkeletonAnimation.state.SetAnimation(0, _AnimDie, true);
        GameManager.Instance.GetCameraController().Shake(0.075f);
        base.Destroy();
    }
}
