/*
 * A phase-two Spine turret part that opens with an animation, then keeps turning to face the
 * player and fires its pattern with a shoot animation. Open waits for the skeleton's Complete
 * event before enabling the collider and reporting done. Update aims the turret, keeps the HP bar
 * on the part and runs the base OnRunning once the part is ready and alive. Destroy marks the part
 * dead, so aiming stops.
 */
using Spine;
using Spine.Unity;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public class BossNew1Weapon3 : MainPart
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
    /// Aiming runs only while _IsOpen is set and _IsDead is clear. Open clears both flags, OpenDone
    /// sets _IsOpen and Destroy sets _IsDead.
    /// </summary>
    bool _IsDead;
    bool _IsOpen;

    public void Open()
    {
        _IsDead = false;
        _IsOpen = false;
        _SkeletonAnimation.state.SetAnimation(0, _AnimOpen, false);
        _SkeletonAnimation.state.Complete += OpenDone;
    }

    /// <summary>
    /// Any Complete event on the state ends the opening, not only the one for the open animation.
    /// </summary>
    void OpenDone(TrackEntry trackEntry)
    {
        _SkeletonAnimation.state.SetAnimation(0, _AnimIdle, true);
        _IsOpen = true;
        m_Collider.enabled = true;

        _OpenWeaponDone();
        // Unsubscribing keeps the Complete events of the looping idle and shoot animations from
        // running this again.
        _SkeletonAnimation.state.Complete -= OpenDone;
    }

    void Update()
    {
        if (!_IsDead && _IsOpen)
        {
            OnFacingGunToPlayer();
        }

        if (m_HpBar != null)
        {
            // The HP bar follows the part every frame, even after the part is dead.
            m_HpBar.transform.position = transform.position + m_HpBarOffset;
        }

        if (!IsReady || IsDead())
        {
            return;
        }

        OnRunning();
    }

    void OnFacingGunToPlayer()
    {
        // The turret is aimed by the angle from straight down to the player direction in the XY
        // plane, applied as a negative z rotation.
        Vector3 directionToTarget = AIController.Instance.GetPlayerPosition() - transform.position;
        directionToTarget.z = 0;

        float angle = Utilss.AngleBetweenVectors(Vector3.down, directionToTarget.normalized);
        transform.localEulerAngles = new Vector3(0f, 0f, -angle);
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

    IEnumerator ShootCoroutine()
    {
        yield return new WaitForSeconds(0f);
        m_ShootPattern.Shoot();
    }

    public override void Destroy()
    {
        _IsDead = true;
        _IsOpen = false;

        _SkeletonAnimation.state.SetAnimation(0, _AnimDie, true);

        GameManager.Instance.GetCameraController().Shake(0.075f);
        base.Destroy();
    }
}
