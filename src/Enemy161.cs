/*
 * Drives a tower-type enemy with no path or approach logic. Its gun eases toward the player, and
 * it fires part 0 whenever it is no more than 8.5 units above the camera. Battlecry only rearms
 * shooting.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Object = UnityEngine.Object;

public class Enemy161 : Enemy
{
    public Transform _MainGun;
    private float _delay = 0f;

    [SerializeField]
    private float _TimeAttack = 1f;

    private float _FireRate = 2f;
    private bool _enableShot = true;

    private void Awake()
    {
        Init();
        IsAI = true;

        m_EnemyType = EnemyType.TOWER;
        m_TargetType = IngameType.MAIN_FIGHTER;
    }

    private void Start()
    {
        _TimeAttack = m_MainParts[0].GetAttackSpeed();
    }

    public override void Battlecry()
    {
        base.Battlecry();

        _enableShot = true;
    }

    public override void OnRunning()
    {
        base.OnRunning();
    }

    public override void OnFacingGunToPlayer()
    {
        Vector3 direction = AIController.Instance.GetPlayerPosition() - _MainGun.transform.position;

        float angle = Utilss.AngleBetweenVectors(direction.normalized, Vector3.down);
        // Slerp with t = 3 * deltaTime closes part of the remaining turn each frame. At 60 fps t
        // is 0.05, about 5 percent per frame, so the gun eases toward the player instead of
        // snapping.
        _MainGun.transform.rotation = Quaternion.Slerp(_MainGun.transform.rotation, Quaternion.Euler(0f, 0f, angle), 3f * Time.deltaTime);
    }

    public override void OnWeaponRunning()
    {
        if (IsHoldingFire) return;

        Transform camPos = GameManager.Instance.GetMainCamera().transform;
        // Fires only while the enemy's y is at most 8.5 above the camera's y.
        if (transform.position.y > camPos.position.y + 8.5f)
        {
            return;
        }

        if (_enableShot)
        {
            StartCoroutine(ShotBehaviour());
        }
    }

    /// <summary>
    /// _delay is 0, so the spacing between shots comes entirely from _TimeAttack, which is part 0's
    /// attack speed.
    /// </summary>
    IEnumerator ShotBehaviour()
    {
        _enableShot = false;
        yield return Yielders.Get(_delay);

        m_MainParts[0].Fire();

        yield return Yielders.Get(_TimeAttack);

        _enableShot = true;
    }

    public override void Dead()
    {
        base.Dead();
        StopCoroutine(ShotBehaviour());
    }
}
