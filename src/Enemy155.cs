/*
 * Drives a tower-type enemy that follows one randomly chosen DOTween path and turns its separate
 * gun transform toward the player every frame. When fire is not held and the player is within 19
 * units, it fires parts 0 and 1 together, then waits part 0's attack speed before the next volley.
 * Unlike the zooming enemies, it has no approach phase and no zoom gate.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Object = UnityEngine.Object;

public class Enemy155 : Enemy
{
    public DOTweenPath[] paths;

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

        GetFSM().ChangeState(CharacterWaitState.Instance);
    }

    private void Start()
    {
        _TimeAttack = m_MainParts[0].GetAttackSpeed();
    }

    public override void Battlecry()
    {
        base.Battlecry();

        _enableShot = true;

        // Samples the chosen path the same way as the other path enemies, but passes true as the
        // last argument to OnMovePathSetup and enters the move-path state at once.
        SetMovePath(true);
        float camPos = GameManager.Instance.GetMainCamera().transform.position.y;
        int path = UnityEngine.Random.Range(0, paths.Length);
        Transform temp = Instantiate(paths[path].transform, Vector3.zero + paths[path].transform.localPosition, Quaternion.identity);
        Vector3[] arr = temp.GetComponent<DOTweenPath>().GetTween().PathGetDrawPoints(10);
        Destroy(temp.gameObject);
        OnMovePathSetup(camPos, arr, true);

        GetFSM().ChangeState(CharacterMovePathState.Instance);
    }

    public override void OnRunning()
    {
        base.OnRunning();
        OnFacingGunToPlayer();
    }

    /// <summary>
    /// Only _MainGun turns, by the angle between the player direction and straight down;
    /// m_Direction is updated as well.
    /// </summary>
    public override void OnFacingGunToPlayer()
    {
        Vector3 direction = AIController.Instance.GetPlayerPosition() - m_Image.transform.position;
        direction.z = 0;

        m_Direction = direction.normalized;
        float angle = Utilss.AngleBetweenVectors(direction.normalized, Vector3.down);
        _MainGun.transform.localEulerAngles = new Vector3(0f, 0f, angle);
    }

    public override void OnWeaponRunning()
    {
        if (IsHoldingFire) return;

        Transform playerCharacter = GameManager.Instance.GetPlayer().m_Fighter.transform;
        float distance = (transform.position - playerCharacter.position).magnitude;
        if (distance > 19f)
        {
            return;
        }

        if (_enableShot)
        {
            StartCoroutine(ShotBehaviour());
        }
    }

    /// <summary>
    /// _delay is 0, so the two parts fire with no timed lead-in; the only spacing between volleys
    /// is _TimeAttack, set in Start from part 0.
    /// </summary>
    IEnumerator ShotBehaviour()
    {
        _enableShot = false;
        yield return Yielders.Get(_delay);

        m_MainParts[0].Fire();

        m_MainParts[1].Fire();

        yield return Yielders.Get(_TimeAttack);

        _enableShot = true;
    }

    public override void Dead()
    {
        base.Dead();
        StopCoroutine(ShotBehaviour());
    }
}
