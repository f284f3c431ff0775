/*
 * Drives a medium enemy on a randomly chosen DOTween path. A coin flip decides whether it first
 * flies to a point near the camera, and it starts at half scale. Each shot plays a "shoot"
 * animation and fires parts 0 and 1, and part 0's shoot-done event switches the animation back to
 * "idle". Firing waits for _IsZoom to clear and for the player to be within 19 units.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Object = UnityEngine.Object;

public class Enemy156 : Enemy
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
        // InitWeaponPart also sets _TimeAttack from part 0, so whichever of the two runs later
        // decides the value.
        _TimeAttack = m_MainParts[0].GetAttackSpeed();
    }
    public override void InitWeaponPart(PartInfo[] partInfos, int level)
    {
        base.InitWeaponPart(partInfos, level);
        _TimeAttack = m_MainParts[0].GetAttackSpeed();
        // Brings the sprite back to idle after each part 0 shot, pairing with the "shoot"
        // animation in ShotBehaviour; each call to InitWeaponPart adds one more handler.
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

        _IsZoom = true;
        m_Collider.enabled = false;

        // Scale is halved, but the sprite colour is left unchanged.
        transform.localScale = new Vector3(0.5f, 0.5f, 1f);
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

        // Float bounds let y fall anywhere from 2.5 to 6, while the int x stays -3 to 2.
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

        // Arrival uses Vector3's approximate equality; base movement values are restored before
        // the path starts.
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
    /// A fixed 1 s lead-in, then the shoot animation, parts 0 and 1 fire together, and the
    /// _TimeAttack cooldown follows. With an attack speed of 2, a new cycle can start about 3 s
    /// after the previous one began.
    /// </summary>
    IEnumerator ShotBehaviour()
    {
        _enableShot = false;
        yield return Yielders.Get(1f);

        GetImageController().PlayAnimation("shoot");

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
