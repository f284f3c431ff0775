/*
 * Spine-animated main part for the mini boss. Open plays a one-shot "idle2" with the collider off.
 * OpenDone runs when an animation completes: it enables the collider, reports through
 * _OpenWeaponDone, loops the idle and unsubscribes itself so it runs once per Open.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;
using Spine;

public class BossMini3Weapon : MainPart
{
    public SkeletonAnimation _SkeletonAnimation;
    private bool _IsOpen;

    public void Open()
    {
        _IsOpen = false;
        m_Collider.enabled = false;
        _SkeletonAnimation.state.SetAnimation(0, "idle2", false);
        _SkeletonAnimation.state.Complete += OpenDone;
    }
    public void OpenDone(TrackEntry trackEntry)
    {
        _IsOpen = true;
        m_Collider.enabled = true;
        _OpenWeaponDone.Invoke();
        _SkeletonAnimation.state.SetAnimation(0, "idle2", true);
        _SkeletonAnimation.state.Complete -= OpenDone;
    }

    /// <summary>
    /// Switches to the "idle3" loop and shoots after the coroutine's yield; a shot-done callback
    /// puts "idle2" back.
    /// </summary>
    public override void Fire()
    {
        StartCoroutine(ShootCoroutine());
        m_ShootPattern.onShotDoneCallback += () => {
            _SkeletonAnimation.state.SetAnimation(0, "idle2", true);
        };
    }
    IEnumerator ShootCoroutine()
    {
        _SkeletonAnimation.state.SetAnimation(0, "idle3", true);
        yield return new WaitForSeconds(0f);
        m_ShootPattern.Shoot();
    }
    /// <summary>
    /// Destruction returns to the idle loop and shakes the camera before the base teardown.
    /// </summary>
    public override void Destroy()
    {
        _IsOpen = false;
        _SkeletonAnimation.state.SetAnimation(0, "idle2", true);
        GameManager.Instance.GetCameraController().Shake(0.075f);
        base.Destroy();
    }
}
