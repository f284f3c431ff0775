/*
 * Adds a fading aim line to a Spine-animated boss weapon part. init hooks the shoot pattern's
 * start and prefire-done callbacks, so the line appears at width 1 when a shot begins and hides
 * when prefire ends. Meanwhile OnRunning shrinks the line and hides it early if it reaches zero.
 * Open, Fire and Destroy drive the opening, shoot, idle and death clips. Destroy also hides the
 * line and stops the Boss9ShotPattern1 on the same object before the base teardown.
 */
using UnityEngine;
using Spine.Unity;
using UnityEngine.Events;

public class Boss9Weapon1 : MainPart
{

    public LineRenderer m_DirectionLaser;

    private bool IsLightIn = false;

    public SkeletonAnimation _SkeletonAnimation;

    [SpineAnimation]
    public string _AnimOpen;
    [SpineAnimation]
    public string _AnimIdle;
    [SpineAnimation]
    public string _AnimShoot;
    [SpineAnimation]
    public string _AnimDie;

    private float m_CurrentLaserWidth = 1f;

    public override void init(int id, int level, int rank, float value1, float value2, Character owner, bool isFixedPosition = true)
    {
        base.init(id, level, rank, value1, value2, owner, isFixedPosition);
        m_DirectionLaser.sortingLayerName = "OverEffect";
        m_DirectionLaser.gameObject.SetActive(false);

        // These run on every shot for as long as the part lives, so the line restarts at width 1
        // at each shot's start.
        m_ShootPattern.onStartShootCallback += PlayPreFireLaserLine;
        m_ShootPattern.onPreFireDoneCallback += StopPreFireLaserLine;
    }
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

    public void PlayPreFireLaserLine()
    {
        IsLightIn = true;
        m_DirectionLaser.gameObject.SetActive(true);
        // The width is reset on each start, so a line left partly shrunk by the last shot begins
        // full again.
        m_CurrentLaserWidth = 1;
        m_DirectionLaser.startWidth = m_CurrentLaserWidth;
        m_DirectionLaser.endWidth = m_CurrentLaserWidth;
    }
    public void StopPreFireLaserLine()
    {
        IsLightIn = false;
        m_DirectionLaser.gameObject.SetActive(false);
    }

    protected override void OnRunning()
    {
        base.OnRunning();
        if (IsLightIn)
        {
            // The width falls by one unit per second from 1, so the line lasts at most a second.
            // At 60 fps it loses about 0.017 per frame and reaches zero after about 60 frames.
            m_CurrentLaserWidth -= Time.deltaTime;
            m_DirectionLaser.startWidth = m_CurrentLaserWidth;
            m_DirectionLaser.endWidth = m_CurrentLaserWidth;

            // Reaching zero hides the line on its own, so a prefire longer than a second still
            // ends with no line showing.
            if (m_CurrentLaserWidth <= 0)
            {
                m_DirectionLaser.gameObject.SetActive(false);
                IsLightIn = false;
            }
        }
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
        StopPreFireLaserLine();
        // Expects a Boss9ShotPattern1 on this same object; GetComponent returns null without one.
        GetComponent<Boss9ShotPattern1>().StopAll();
        _SkeletonAnimation.state.SetAnimation(0, _AnimDie, true);
        GameManager.Instance.GetCameraController().Shake(0.075f);
        base.Destroy();
    }
}
