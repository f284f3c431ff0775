/*
 * Drives a medium enemy that picks one of its DOTween paths at random, samples it into points and
 * registers them with the camera's current y for path movement. It starts at half scale and half
 * alpha. A coin flip then sends it either on an approach flight to a point near the camera or
 * straight onto the path, and the approach flight also ends on the path. Shooting uses a two-stage
 * volley cycle. The cycle is blocked while _IsZoom or IsHoldingFire is set, or while the player is
 * more than 19 units away.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

public class Enemy152 : Enemy
{
    public DOTweenPath[] paths;

    private bool _IsChangeSpeed;

    [SerializeField]
    private float _TimeAttack1 = 3f;
    [SerializeField]
    private float _TimeAttack2 = 3f;

    private float _FireRate = 2f;
    private bool _enableShot = true;
    private float _delay = 1f;
    private void Awake()
    {
        Init();
        IsAI = true;

        m_EnemyType = EnemyType.MEDIUM;
        m_TargetType = IngameType.MAIN_FIGHTER;

        FollowCamera(true);
        GetFSM().ChangeState(CharacterWaitState.Instance);
    }

    private void Start()
    {
        _TimeAttack1 = m_MainParts[0].GetAttackSpeed();
        _TimeAttack2 = m_MainParts[1].GetAttackSpeed();
    }

    public override void Battlecry()
    {
        base.Battlecry();

        _enableShot = true;

        SetMovePath(true);

        float camPos = GameManager.Instance.GetMainCamera().transform.position.y;
        // paths must hold at least one entry; the exclusive int max keeps the index in 0 to
        // Length-1.
        int path = UnityEngine.Random.Range(0, paths.Length);
        // A temporary copy of the path object exists only so its tween can be read;
        // PathGetDrawPoints(10) samples the curve into points, and the copy is destroyed right
        // after.
        Transform temp = Instantiate(paths[path].transform, Vector3.zero + paths[path].transform.localPosition, Quaternion.identity);
        Vector3[] arr = temp.GetComponent<DOTweenPath>().GetTween().PathGetDrawPoints(10);
        Destroy(temp.gameObject);
        // The camera's y is passed with the sampled points, so the route is laid out relative to
        // where the view is now.
        OnMovePathSetup(camPos, arr, false);

        FollowCamera(true);

        _IsZoom = true;
        m_Collider.enabled = false;

        transform.localScale = new Vector3(0.5f, 0.5f, 1f);
        m_Image.m_SpriteRenderer.color = new Color(1f, 1f, 1f, 0.5f);
        if (UnityEngine.Random.Range(0, 2) == 0)
        {
            GetFSM().ChangeState(CharacterAppearState.Instance);
        }
        else
        {
            GetFSM().ChangeState(CharacterMovePathState.Instance);
        }
    }

    public override void OnStartAppear()
    {
        base.OnStartAppear();

        // x is -3 to 2 and y is 2 to 5 units from the camera, since int max bounds are excluded.
        m_AppearingOffsetPos = new Vector3(UnityEngine.Random.Range(-3, 3), UnityEngine.Random.Range(2, 6), 0f);
        _IsChangeSpeed = false;
    }

    public override void OnAppearing()
    {
        base.OnAppearing();

        Vector3 camPos = GameManager.Instance.GetMainCamera().transform.position;

        // Runs once, when the enemy first drops below 11 units above the camera; the max speed is
        // 5, 6 or 7.
        if (transform.position.y < camPos.y + 11f && !_IsChangeSpeed)
        {
            _IsChangeSpeed = true;

            m_Speed = 3f;
            m_Acceleration = 1f;
            m_MaxSpeed = UnityEngine.Random.Range(5, 8);
        }

        m_MovingTargetPos = camPos + m_AppearingOffsetPos;
        m_MovingTargetPos.z = 0f;
        Vector3 moveAmount = moveToTarget(m_MovingTargetPos);
        transform.position += moveAmount;

        // Arrival uses Vector3's approximate equality; base movement values are restored before
        // path movement begins.
        if (m_MovingTargetPos == transform.position)
        {
            IsHoldingFire = false;
            m_Speed = m_BaseSpeed;
            m_MaxSpeed = m_BaseMaxSpeed;
            m_Acceleration = m_BaseAccelerationSpeed;
            GetFSM().ChangeState(CharacterMovePathState.Instance);
        }
    }

    public override void OnRunning()
    {
        base.OnRunning();
        Zoom();
    }

    public override void OnWeaponRunning()
    {
        if (IsHoldingFire) return;
        // Shots are blocked while _IsZoom is true, which Battlecry sets; OnRunning calls Zoom
        // every frame.
        if (_IsZoom) return;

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
    /// One cycle: 1 s delay, part 0 fires, wait _TimeAttack1, parts 1 and 2 fire together, wait
    /// _TimeAttack2. _enableShot stays false for the whole cycle, so OnWeaponRunning cannot start
    /// an overlapping one.
    /// </summary>
    IEnumerator ShotBehaviour()
    {
        _enableShot = false;
        yield return Yielders.Get(_delay);

        m_MainParts[0].Fire();

        yield return Yielders.Get(_TimeAttack1);

        m_MainParts[1].Fire();
        m_MainParts[2].Fire();

        yield return Yielders.Get(_TimeAttack2);

        _enableShot = true;
    }

    public override void Dead()
    {
        base.Dead();
        StopCoroutine(ShotBehaviour());
    }
}
