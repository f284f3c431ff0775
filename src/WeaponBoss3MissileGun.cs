/*
 * Missile gun for Boss3 that launches from a random muzzle among m_GunPoss and shows a head effect
 * while shooting.
 */
using UnityEngine;

public class WeaponBoss3MissileGun : MainPart
{
    public Transform[] m_GunPoss;
    #region Inspector Variables
    #endregion

    #region Animation Variables
    #endregion

    #region Basic Variables
    private int m_LastGunIndex;
    #endregion

    #region Cache Variables
    #endregion

    #region Unity Event Functions
    #endregion

    #region Local Functions
    public override void init(int id, int level, int rank, float value1, float value2, Character owner, bool isFixedPosition = true)
    {
        base.init(id, level, rank, value1, value2, owner, isFixedPosition);
        // The head effect starts when a bullet appears and stops on shoot done or on destruction.
        this.onShootDoneEvent += StopHeadGunEffect;
        m_ShootPattern.onBulletAppearCallback += () => {
            PlayHeadGunEffect();
        };
    }
    public override void Destroy()
    {
        base.Destroy();
        StopHeadGunEffect();
    }
    public override Vector3 GetGunPos()
    {
        // Each call picks a random muzzle and remembers it; m_GunPoss must not be empty.
        m_LastGunIndex = Random.Range(0, m_GunPoss.Length);
        return m_GunPoss[m_LastGunIndex].position;
    }
    public override Vector3 GetFireDirection()
    {
        // Points from the gun's center out through the muzzle picked by the latest GetGunPos call,
        // so missiles leave outward.
        return (m_GunPoss[m_LastGunIndex].position - transform.position).normalized;
    }
    #endregion
}
