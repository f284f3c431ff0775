/*
 * Runs a Spine-animated weapon part whose Fire does not call base.Fire. It loops the shoot clip at
 * once, plays the prefire effect for one second, then calls the shoot pattern and stops the
 * effect. When the pattern reports the shot done, the idle clip loops again. Open switches to idle
 * and enables the collider after the opening clip. Destroy stops the prefire effect and plays the
 * death clip.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;
using UnityEngine.Events;

public class Boss9Weapon2 : MainPart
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
        _SkeletonAnimation.state.Complete -= OpenDone;
    }

    public override void Fire()
    {
        // The shot itself is delayed by this coroutine, so the shoot clip runs for a second before
        // the pattern fires.
        StartCoroutine(ShootCoroutine());
        _SkeletonAnimation.state.SetAnimation(0, _AnimShoot, true);
        m_ShootPattern.onShotDoneCallback += () =>
        {
            _SkeletonAnimation.state.SetAnimation(0, _AnimIdle, true);
        };
    }

    IEnumerator ShootCoroutine()
    {
        m_PrefireEffect.play();
        yield return new WaitForSeconds(1f);
        m_ShootPattern.Shoot();
        // The effect stops only after Shoot returns, so it covers the whole one-second wind-up.
        m_PrefireEffect.stop();
    }

    public override void Destroy()
    {
        m_PrefireEffect.stop();
        _SkeletonAnimation.state.SetAnimation(0, _AnimDie, true);
        GameManager.Instance.GetCameraController().Shake(0.075f);
        base.Destroy();
    }
}
