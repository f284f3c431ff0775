/*
 * Defines a tower-type enemy that turns its image toward the player on every running frame and
 * stores the normalized aim in m_Direction. Its death shakes the camera.
 */
using UnityEngine;

public class Enemy118 : Enemy
{
    #region -------------- function of entity system --------------
    private void Awake()
    {
        Init();

        IsAI = true;

        m_EnemyType = EnemyType.TOWER;
        m_TargetType = IngameType.MAIN_FIGHTER;
    }
    #endregion


    #region -------------- methods of parent class --------------

    public override void OnRunning()
    {
        base.OnRunning();
        OnFacingGunToPlayer();
    }

    public override void OnFacingGunToPlayer()
    {
        Vector3 pos = AIController.Instance.GetPlayerPosition();

        Vector3 shootVec = pos - m_Image.transform.position;
        // Zeroing z keeps both the stored direction and the angle in the XY plane.
        shootVec.z = 0;
        m_Direction = shootVec.normalized;

        float angle = Utilss.AngleBetweenVectors(Vector3.up, shootVec.normalized);

        // The angle from up is negated into z, the same sign convention Enemy117 uses for its
        // body.
        m_Image.transform.localEulerAngles = new Vector3(0, 0, -angle);
    }

    public override void OnStartDead()
    {
        base.OnStartDead();

        GameManager.Instance.GetCameraController().Shake(0.075f);
    }
    #endregion
}
