/*
 * Controls a tower-type enemy that drops downward with rising speed while in the transform state.
 * Each cycle, after IsReadyToShoot passes, it fires parts 0, 1 and 2 together. Battlecry
 * re-enables shooting and enters the transform state. Death shakes the camera.
 */
using System.Collections;
using UnityEngine;

public class Enemy144 : Enemy {
    float _TimeAttack = 4f;
    float _FireRate = 1f;
    bool _enableShot = true;
    float _delay = 0.5f;
    void Awake()
    {
        Init();
        IsAI = true;
        m_EnemyType = EnemyType.TOWER;
        m_TargetType = IngameType.MAIN_FIGHTER;
    }
    void Start()
    {
        // Set again in InitWeaponPart, and whichever runs last decides the cycle length.
        _TimeAttack = m_MainParts[0].GetAttackSpeed();
    }
    public override void Battlecry()
    {
        base.Battlecry();
        _enableShot = true;
        GetFSM().ChangeState(CharacterTransformState.Instance);
    }
    public override void OnTransforming()
    {
        base.OnTransforming();
        m_Speed = m_Speed + m_Acceleration * Time.deltaTime;
        // The clamp keeps speed within base and maximum, even if acceleration is zero or negative.
        m_Speed = Mathf.Clamp(m_Speed, m_BaseSpeed, m_MaxSpeed);
        // Only y changes, so the fall is straight down by the current speed each second.
        transform.position -= new Vector3(0, m_Speed * Time.deltaTime, 0f);
    }
    public override void InitWeaponPart(PartInfo[] partInfos, int level)
    {
        base.InitWeaponPart(partInfos, level);
        _TimeAttack = m_MainParts[0].GetAttackSpeed();
    }

    void OnBreakShield()
    {
        // Re-enables hits on the collider.
        m_Collider.enabled = true;
    }
    public override void OnStartDead()
    {
        base.OnStartDead();
        GameManager.Instance.GetCameraController().Shake(0.075f);
    }
    public override void OnWeaponRunning()
    {
        if (IsHoldingFire)
            return;
        if (!IsReadyToShoot())
            return;

        if (_enableShot)
        {
            StartCoroutine(ShotBehaviour());
        }
    }

    IEnumerator ShotBehaviour()
    {
        _enableShot = false;
        yield return Yielders.Get(_delay);
        // All three parts fire on the same frame, so at least three parts are needed.
        m_MainParts[0].Fire();
        m_MainParts[1].Fire();
        m_MainParts[2].Fire();
        // A cycle lasts 0.5 s plus part 0's attack speed.
        yield return Yielders.Get(_TimeAttack);
        _enableShot = true;
    }
}
