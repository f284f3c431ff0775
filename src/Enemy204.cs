/*
 * Runs a tower-type AI enemy. Unlike its siblings, it does not follow the camera and sets no FSM
 * state in Awake. Each running tick turns the separate _Gun transform toward the player. When the
 * enemy is within 8.7 units above the camera, a volley plays a 0.3 s prefire on parts 0 and 1,
 * fires both, and waits part 0's attack speed. OnStartDead closes the gate and stops the prefire
 * effects, and Dead stops any volley still pending.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class Enemy204 : Enemy
{
    public Transform _Gun;

    /// <summary>
    /// Assigned nowhere here.
    /// </summary>
    int _type = 0;
    float _TimeAttack = 3f;
    bool _enableShot = true;
    Coroutine _shotRoutine;
    void Awake()
    {
        Init();
        IsAI = true;
        m_EnemyType = EnemyType.TOWER;
        m_TargetType = IngameType.MAIN_FIGHTER;
    }

    void Start()
    {
        _TimeAttack = m_MainParts[0].GetAttackSpeed();
    }

    public override void Battlecry()
    {
        base.Battlecry();
        m_MainParts[0].onShootDoneEvent += Enemy204_onShootDoneEvent;
        _enableShot = true;
    }

    void Enemy204_onShootDoneEvent()
    {
        m_MainParts[0].StopPrefireEffect();
        m_MainParts[1].StopPrefireEffect();
    }

    public override void OnRunning()
    {
        base.OnRunning();
        OnFacingGunToPlayer();
    }

    public override void OnFacingGunToPlayer()
    {
        // Rotates only _Gun. The angle is measured from Vector3.down in the XY plane, so the gun's
        // down side points at the player.
        Vector3 direction = (AIController.Instance.GetPlayerPosition() - _Gun.transform.position);
        direction.z = 0f;
        m_Direction = direction.normalized;
        float angle = Utilss.AngleBetweenVectors(direction.normalized, Vector3.down);
        _Gun.transform.localEulerAngles = new Vector3(0f, 0f, angle);
    }

    public override void OnWeaponRunning()
    {
        if (IsHoldingFire)
            return;
        Transform camera = GameManager.Instance.GetMainCamera().transform;
        // Towers use a slightly higher limit than the 8.5 of the moving enemies.
        if (transform.position.y > camera.position.y + 8.7f)
            return;
        if (_enableShot)
            _shotRoutine = StartCoroutine(ShotBehaviour());
    }

    IEnumerator ShotBehaviour()
    {
        _enableShot = false;
        m_MainParts[0].PlayPrefireEffect();
        m_MainParts[1].PlayPrefireEffect();
        // Prefire delay before both parts fire.
        yield return Yielders.Get(0.3f);
        m_MainParts[0].Fire();
        m_MainParts[1].Fire();
        yield return Yielders.Get(_TimeAttack);
        _enableShot = true;
    }

    public override void OnStartDead()
    {
        base.OnStartDead();
        m_MainParts[0].StopPrefireEffect();
        m_MainParts[1].StopPrefireEffect();
        // Keeps OnWeaponRunning from starting a new volley while dying.
        _enableShot = false;
        GameManager.Instance.GetCameraController().Shake();
    }

    public override void Dead()
    {
        base.Dead();
        if (_shotRoutine != null)
            StopCoroutine(_shotRoutine);
    }
}
