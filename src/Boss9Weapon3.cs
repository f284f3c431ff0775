/*
 * Boss weapon part that turns to face the player every frame until destroyed. Its own Update also
 * moves the hp bar with the part, then runs OnRunning only once the part is ready and alive. Fire
 * loops the shoot clip and, when the shot is done, stops the Boss9ShotPattern3 effect and returns
 * to idle. Destroy stops that effect, freezes the aim and plays the death clip.
 */
using UnityEngine;
using Spine.Unity;
using UnityEngine.Events;

public class Boss9Weapon3 : MainPart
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

    private bool _IsDead;

    public void Open()
    {
        _IsDead = false;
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

    private void Update()
    {
        // Aiming comes before the IsReady and IsDead checks, so the part tracks the player even
        // while closed, until Destroy sets _IsDead.
        if (!_IsDead)
        {
            OnFacingGunToPlayer();
        }

        // The hp bar follows every frame, even before the part is ready.
        if (m_HpBar != null)
        {
            m_HpBar.transform.position = transform.position + m_HpBarOffset;
        }

        if (!IsReady)
        {
            return;
        }

        if (IsDead())
        {
            return;
        }

        OnRunning();
    }

    void OnFacingGunToPlayer()
    {
        Vector3 direction = AIController.Instance.GetPlayerPosition() - transform.position;
        // z is dropped so only the 2D offset sets the aim.
        direction.z = 0;
        float angle = Utilss.AngleBetweenVectors(Vector3.down, direction.normalized);
        // The negated angle from world down is applied about z, so zero rotation means aiming
        // straight down.
        transform.localEulerAngles = new Vector3(0, 0, -angle);
    }

    public override void Fire()
    {
        base.Fire();
        _SkeletonAnimation.state.SetAnimation(0, _AnimShoot, true);
        m_ShootPattern.onShotDoneCallback += () =>
        {
            // Expects a Boss9ShotPattern3 on this same object, since both this callback and
            // Destroy look it up there.
            GetComponent<Boss9ShotPattern3>().StopEffect();
            _SkeletonAnimation.state.SetAnimation(0, _AnimIdle, true);
        };
    }

    public override void Destroy()
    {
        _IsDead = true;
        GetComponent<Boss9ShotPattern3>().StopEffect();
        _SkeletonAnimation.state.SetAnimation(0, _AnimDie, true);
        GameManager.Instance.GetCameraController().Shake(0.075f);
        base.Destroy();
    }
}
