/*
 * Runs a medium AI enemy that follows the camera. It enters on a random path, with an even chance
 * of a held-fire appear phase that moves to a camera-relative point first. Each volley randomly
 * fires parts 0 and 1 or parts 2 and 3, and the gate then stays closed for the cooldown of part 0
 * or part 2. Shot-done events from parts 0 and 2 return the image to idle. OnStartDead plays idle
 * and shakes the camera, and the pending volley is cancelled later, in Dead.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class Enemy203 : Enemy
{
    public DOTweenPath[] paths;
    bool _IsChangeSpeed = false;
    /// <summary>
    /// The pair used by the current volley: 0 means parts 0 and 1, 1 means parts 2 and 3.
    /// </summary>
    int _type = 0;
    /// <summary>
    /// Pair cooldowns, read in Start from the attack speeds of parts 0 and 2.
    /// </summary>
    float _TimeAttack1 = 3f;
    float _TimeAttack2 = 3f;
    bool _enableShot = true;
    Coroutine _shotRoutine;
    void Awake()
    {
        Init();
        IsAI = true;
        m_EnemyType = EnemyType.MEDIUM;
        m_TargetType = IngameType.MAIN_FIGHTER;
        FollowCamera(true);
        GetFSM().ChangeState(CharacterWaitState.Instance);
    }

    void Start()
    {
        _TimeAttack1 = m_MainParts[0].GetAttackSpeed();
        _TimeAttack2 = m_MainParts[2].GetAttackSpeed();
    }

    public override void Battlecry()
    {
        base.Battlecry();
        m_MainParts[0].onShootDoneEvent += Enemy203_onShootDoneEvent;
        // Part 2 is the lead part of the second pair, so its shot-done also restores idle.
        m_MainParts[2].onShootDoneEvent += Enemy203_onShootDoneEvent;
        _enableShot = true;
        SetMovePath(true);
        float cameraY = GameManager.Instance.GetMainCamera().transform.position.y;
        int index = UnityEngine.Random.Range(0, paths.Length);
        // The path copy is instantiated only to read its tween's drawn points, then destroyed.
        Transform _newPath = Instantiate(paths[index].transform, Vector3.zero + paths[index].transform.localPosition, Quaternion.identity);
        Vector3[] vPath = _newPath.GetComponent<DOTweenPath>().GetTween().PathGetDrawPoints();
        Destroy(_newPath.gameObject);
        OnMovePathSetup(cameraY, vPath, false);
        FollowCamera(true);
        // 0 or 1 with equal chance. 0 holds fire and plays the appear phase first.
        if (UnityEngine.Random.Range(0, 2) == 0)
        {
            IsHoldingFire = true;
            GetFSM().ChangeState(CharacterAppearState.Instance);
        }
        else
        {
            GetFSM().ChangeState(CharacterMovePathState.Instance);
        }
    }

    void Enemy203_onShootDoneEvent()
    {
        GetImageController().PlayAnimation("idle", true);
    }

    public override void OnStartAppear()
    {
        base.OnStartAppear();
        // Integer x offset of -3 to 2, and a float y offset of 4.5 to 7.5 above the camera.
        m_AppearingOffsetPos = new Vector3(UnityEngine.Random.Range(-3, 3), UnityEngine.Random.Range(4.5f, 7.5f), 0);
        _IsChangeSpeed = false;
    }

    public override void OnAppearing()
    {
        base.OnAppearing();
        Vector3 cameraPos = GameManager.Instance.GetMainCamera().transform.position;
        // The first time the enemy is under 11 units above the camera, speed becomes 3,
        // acceleration 1 and max speed 6, 7 or 8.
        if (transform.position.y < cameraPos.y + 11f && !_IsChangeSpeed)
        {
            _IsChangeSpeed = true;
            m_Speed = 3f;
            m_Acceleration = 1f;
            m_MaxSpeed = UnityEngine.Random.Range(6, 9);
        }
        // Follows the camera each tick, with z flattened to 0.
        m_MovingTargetPos = cameraPos + m_AppearingOffsetPos;
        m_MovingTargetPos.z = 0f;

        Vector3 position = moveToTarget(m_MovingTargetPos);
        transform.position += position;

        // Approximate Vector3 equality ends the appear phase. Base movement values are restored
        // and firing is allowed again.
        if (m_MovingTargetPos == transform.position)
        {
            IsHoldingFire = false;
            m_Speed = m_BaseSpeed;
            m_MaxSpeed = m_BaseMaxSpeed;
            m_Acceleration = m_BaseAccelerationSpeed;
            GetFSM().ChangeState(CharacterMovePathState.Instance);
        }
    }

    public override void OnWeaponRunning()
    {
        if (IsHoldingFire)
            return;
        Transform camera = GameManager.Instance.GetMainCamera().transform;
        // No volley starts while the enemy is more than 8.5 units above the camera.
        if (transform.position.y > camera.position.y + 8.5f)
            return;
        if (_enableShot)
            _shotRoutine = StartCoroutine(ShotBehaviour());
    }

    IEnumerator ShotBehaviour()
    {
        // Picks 0 or 1. For example, 0 fires parts 0 and 1 and then waits _TimeAttack1.
        _type = UnityEngine.Random.Range(0, 2);
        float _TimeAttack = _TimeAttack1;
        if (_type == 1)
        {
            _TimeAttack = _TimeAttack2;
        }
        _enableShot = false;
        if (_type == 0)
        {
            m_MainParts[0].Fire();
            m_MainParts[1].Fire();
        }
        else
        {
            m_MainParts[2].Fire();
            m_MainParts[3].Fire();
        }
        GetImageController().PlayAnimation("shoot", true);
        // The cooldown runs before the gate reopens.
        yield return Yielders.Get(_TimeAttack);
        _enableShot = true;
    }

    public override void OnStartDead()
    {
        GetImageController().PlayAnimation("idle", true);
        base.OnStartDead();
        GameManager.Instance.GetCameraController().Shake();
    }

    public override void Dead()
    {
        base.Dead();
        // The volley coroutine is stopped here, after base.Dead, rather than when dying starts.
        if (_shotRoutine != null)
            StopCoroutine(_shotRoutine);
    }
}
