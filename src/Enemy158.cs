/*
 * Drives a medium enemy on a randomly chosen DOTween path. Once on the path it turns its sprite
 * toward the player, and it fires while no more than 8 units above the camera. _IsRotate is set
 * either in Battlecry's direct-path branch or when the approach flight arrives, and OnRunning aims
 * only while the flag is set. On move-out the enemy stops aiming and shooting, speeds up, and
 * heads for a point derived from the player's bearing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Object = UnityEngine.Object;

public class Enemy158 : Enemy
{
    public DOTweenPath[] paths;

    private bool _IsChangeSpeed;
    /// <summary>
    /// Turns on aiming in OnRunning; set when path movement begins and cleared in OnStartMoveOut.
    /// </summary>
    private bool _IsRotate;

    [SerializeField]
    private float _TimeAttack = 3f;

    private float _FireRate = 2f;
    private bool _enableShot = true;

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
        _TimeAttack = m_MainParts[0].GetAttackSpeed();
    }
    public override void InitWeaponPart(PartInfo[] partInfos, int level)
    {
        base.InitWeaponPart(partInfos, level);
        _TimeAttack = m_MainParts[0].GetAttackSpeed();
        m_MainParts[0].onShootDoneEvent += delegate
        {
            GetImageController().PlayAnimation("idle");
        };
    }

    public override void Battlecry()
    {
        base.Battlecry();

        _enableShot = true;

        SetMovePath(true);

        float camPos = GameManager.Instance.GetMainCamera().transform.position.y;
        int path = UnityEngine.Random.Range(0, paths.Length);
        Transform temp = Instantiate(paths[path].transform, Vector3.zero + paths[path].transform.localPosition, Quaternion.identity);
        Vector3[] arr = temp.GetComponent<DOTweenPath>().GetTween().PathGetDrawPoints(10);
        Destroy(temp.gameObject);
        OnMovePathSetup(camPos, arr, false);

        FollowCamera(true);

        if (UnityEngine.Random.Range(0, 2) == 0)
        {
            GetFSM().ChangeState(CharacterAppearState.Instance);
        }
        else
        {
            // This branch skips the approach flight, so aiming is switched on here.
            _IsRotate = true;
            GetFSM().ChangeState(CharacterMovePathState.Instance);
        }
    }

    public override void OnStartAppear()
    {
        base.OnStartAppear();

        // Float bounds give y from 2.5 to 6; the int x is -3 to 2.
        m_AppearingOffsetPos = new Vector3(UnityEngine.Random.Range(-3, 3), UnityEngine.Random.Range(2.5f, 6), 0f);
        _IsChangeSpeed = false;
    }

    public override void OnAppearing()
    {
        base.OnAppearing();

        Vector3 camPos = GameManager.Instance.GetMainCamera().transform.position;

        // Runs once, when the enemy first sinks below 11 units above the camera; the max speed is
        // 5 to 7.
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

        if (m_MovingTargetPos == transform.position)
        {
            // Aiming starts only on arrival, so the sprite does not turn during the approach
            // flight.
            _IsRotate = true;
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
        if (!_IsRotate) return;

        OnFacingGunToPlayer();
    }

    public override void OnFacingGunToPlayer()
    {
        Vector3 direction = AIController.Instance.GetPlayerPosition() - m_Image.transform.position;
        direction.z = 0;

        m_Direction = direction.normalized;
        float angle = Utilss.AngleBetweenVectors(direction.normalized, Vector3.down);
        m_Image.transform.localEulerAngles = new Vector3(0f, 0f, angle);
    }

    public override void OnWeaponRunning()
    {
        if (IsHoldingFire) return;

        // The gate is vertical rather than a distance check: with the camera at y 10, the enemy
        // fires only at y 18 or below.
        Transform camPos = GameManager.Instance.GetMainCamera().transform;
        if (transform.position.y > camPos.position.y + 8f)
        {
            return;
        }

        if (_enableShot)
        {
            StartCoroutine(ShotBehaviour());
        }
    }

    IEnumerator ShotBehaviour()
    {
        _enableShot = false;
        // A random lead-in of 0 to 0.3 s staggers shots.
        yield return Yielders.Get(UnityEngine.Random.Range(0f,0.3f));
        GetImageController().PlayAnimation("shoot");
        m_MainParts[0].Fire();

        yield return Yielders.Get(_TimeAttack);

        _enableShot = true;
    }

    public override void OnStartMoveOut()
    {
        base.OnStartMoveOut();

        _IsRotate = false;
        // While _enableShot is false, OnWeaponRunning starts no new cycle.
        _enableShot = false;

        // For a fast exit, speed rises by half, max speed becomes 15 and acceleration 30.
        m_Speed *= 1.5f;
        m_MaxSpeed = 15f;
        m_Acceleration = 30f;

        // The angle between the enemy-to-player vector and up is negated and passed to
        // Utilss.RotateVector with the point 20 units above the enemy; the result becomes the exit
        // target.
        float angle = Utilss.AngleBetweenVectors(AIController.Instance.GetPlayerPosition() - transform.position, Vector2.up);
        Vector3 outTarget = Utilss.RotateVector(transform.position + new Vector3(0f, 20f, 0f), -angle);
        m_OutPosition = outTarget;
    }

    public override void Dead()
    {
        base.Dead();
        StopCoroutine(ShotBehaviour());
    }
}
