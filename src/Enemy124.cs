/*
 * Tower enemy whose image turns every frame to face the player. The aiming step also stores the
 * flat unit direction to the player in m_Direction.
 */
using UnityEngine;

public class Enemy124 : Enemy
{
    private void Awake()
    {
        Init();
        IsAI = true;
        m_EnemyType = EnemyType.TOWER;
        m_TargetType = IngameType.MAIN_FIGHTER;
    }

    public override void OnRunning()
    {
        base.OnRunning();
        OnFacingGunToPlayer();
    }
    
    public override void OnFacingGunToPlayer()
    {
        Vector3 dis = AIController.Instance.GetPlayerPosition() - m_Image.transform.position;
        // Dropping z keeps both the direction and the angle in the 2D plane.
        dis.z = 0;
        m_Direction = dis.normalized;
        float angle = Utilss.AngleBetweenVectors(Vector3.up, dis.normalized);
        m_Image.transform.localEulerAngles = new Vector3(0, 0, -angle);
    }
    
    public override void OnStartDead()
    {
        base.OnStartDead();
        GameManager.Instance.GetCameraController().Shake(0.075f);
    }

}
