/*
 * Large side gun for Boss3 that shows a prefire warning during the last second of reload and hides
 * it on firing or stopping.
 */
using UnityEngine;

public class WeaponBoss3BigSideGun : MainPart
{
    #region Inspector Variables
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
    public override void OnReloading()
    {
        float oldReloadTime = m_CurrentReloadTime;
        bool Is1s = false;
        // The warning plays once, when the remaining reload crosses from above 1 s to 1 s or less
        // in this tick (for example 1.02 to 0.99), and not while fire is held.
        if (m_CurrentReloadTime > 1f)
        {
            Is1s = true;
        }

        base.OnReloading();
        if (m_CurrentReloadTime <= 1f && Is1s == true && IsHoldingFire == false)
        {
            this.PlayPrefireEffect();
        }
    }
    public override void Fire()
    {
        base.Fire();
        StopPrefireEffect();
    }

    public override void StopFire()
    {
        base.StopFire();
        StopPrefireEffect();
    }
    #endregion
}
