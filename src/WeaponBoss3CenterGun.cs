/*
 * Boss3 center gun that fires two shoot patterns at once and, on each running frame, eases its
 * shot transform toward the player. The second pattern is wired in init to the same bullet info
 * and fire effect, and its start and shot-done events drive IsFinishedShoot and the shoot-done
 * event.
 */
using UnityEngine;

public class WeaponBoss3CenterGun : MainPart
{
    #region Inspector Variables
    /// <summary>
    /// Optional; every use checks it for null.
    /// </summary>
    public SpLinearLockon m_ShootPattern2;
    public Transform _GunShotParent;
    #endregion

    #region Animation Variables
    #endregion

    #region Basic Variables
    #endregion

    #region Cache Variables
    #endregion

    #region Unity Event Functions
    #endregion

    #region Local Functions
    public override void init(int id, int level, int rank, float value1, float value2, Character owner, bool isFixedPosition = true)
    {
        base.init(id, level, rank, value1, value2, owner, isFixedPosition);

        if (m_ShootPattern2 != null)
        {
            // Earlier subscriptions are cleared first so re-running init does not stack handlers,
            // and the pattern is reset at the end.
            m_ShootPattern2.ClearAllEvent();
            m_ShootPattern2.SetBulletInfo(m_BulletInfo);
            m_ShootPattern2.SetWeaponInterface(this);
            m_ShootPattern2.onBulletAppearCallback += PlayFireEffect;
            m_ShootPattern2.onStartShootCallback += delegate ()
            {
                IsFinishedShoot = false;
            };
            m_ShootPattern2.onShotDoneCallback += delegate ()
            {
                IsFinishedShoot = true;
                DoShootDoneEvent();
            };
            m_ShootPattern2.Reset();
        }
    }

    protected override void OnRunning()
    {
        base.OnRunning();
        RotateGun();
    }
    private void RotateGun()
    {
        var playerPos = AIController.Instance.GetPlayerPosition();
        Vector3 direction = playerPos - _GunShotParent.position;
        float angle = Utilss.AngleBetweenVectors(direction.normalized, Vector2.down);
        // Slerps 5 × deltaTime of the way each frame, so the barrel trails the player smoothly
        // rather than snapping.
        _GunShotParent.rotation = Quaternion.Slerp(_GunShotParent.rotation, Quaternion.Euler(0, 0, angle), 5f * Time.deltaTime);
    }

    /// <summary>
    /// Destroyed guns never fire. Firing restarts the reload timer at the full reload time, raises
    /// the start event, then shoots whichever patterns exist.
    /// </summary>
    public override void Fire()
    {
        if (IsDestroyed())
            return;

        this.m_CurrentReloadTime = this.GetReloadTime();
        DoStartShootEvent();

        if (m_ShootPattern != null)
        {
            m_ShootPattern.Shoot();
        }

        if (m_ShootPattern2 != null)
        {
            m_ShootPattern2.Shoot();
        }
    }

    /// <summary>
    /// After the base teardown, any coroutines running on the second pattern are stopped.
    /// </summary>
    public override void Destroy()
    {
        base.Destroy();
        if (m_ShootPattern2 != null)
            m_ShootPattern2.StopAllCoroutines();
    }
    #endregion
}
