/*
 * Drives a medium enemy on a randomly chosen DOTween path that keeps normal scale and has no zoom
 * gate on shooting. A coin flip decides whether it first flies to a point near the camera or
 * starts the path directly. Each volley waits 0.5 s, plays "shoot" and fires only part 0. The idle
 * animation returns when that part reports its shot is done.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Object = UnityEngine.Object;

public class Enemy157 : Enemy
{
    public DOTweenPath[] paths;

    private bool _IsChangeSpeed;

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
        // _TimeAttack follows part 0's attack speed and sets the pause after each shot; Start
        // reads it again.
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

        // Battlecry changes no scale, alpha or collider state here.
        if(UnityEngine.Random.Range(0, 2) == 0)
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

        // Int bounds exclude the max: x is -3 to 2 and y is 3 to 5 units from the camera.
        m_AppearingOffsetPos = new Vector3(UnityEngine.Random.Range(-3, 3), UnityEngine.Random.Range(3, 6), 0f);
        _IsChangeSpeed = false;
    }

    public override void OnAppearing()
    {
        base.OnAppearing();

        Vector3 camPos = GameManager.Instance.GetMainCamera().transform.position;

        // Runs once, when the enemy first drops below 11 units above the camera; the max speed is
        // 5 to 8.
        if (transform.position.y < camPos.y + 11f && !_IsChangeSpeed)
        {
            _IsChangeSpeed = true;

            m_Speed = 3f;
            m_Acceleration = 1f;
            m_MaxSpeed = UnityEngine.Random.Range(5, 9);
        }

        m_MovingTargetPos = camPos + m_AppearingOffsetPos;
        m_MovingTargetPos.z = 0f;
        Vector3 moveAmount = moveToTarget(m_MovingTargetPos);
        transform.position += moveAmount;

        // Arrival uses Vector3's approximate equality, then base movement values are restored and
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
    }

    /// <summary>
    /// Only the hold-fire flag and a 19-unit distance to the player fighter gate shooting.
    /// </summary>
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
    /// One cycle: 0.5 s, shoot animation, part 0 fires, then _TimeAttack. An attack speed of 2
    /// gives about 2.5 s per cycle.
    /// </summary>
    IEnumerator ShotBehaviour()
    {
        _enableShot = false;
        yield return Yielders.Get(0.5f);
        GetImageController().PlayAnimation("shoot");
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
