/*
 * Runs a medium AI enemy that follows the camera and fires one of three main parts per volley.
 * Battlecry picks a random path and, with an even chance, adds a held-fire appear phase toward a
 * camera-relative point before path movement. The chosen part starts its prefire effect and fires
 * at once, and the gate then stays closed for that part's cooldown. Any part's shot-done event
 * stops all three prefire effects and returns the image to idle. OnStartDead reuses that handler
 * after closing the gate, and Dead stops the pending volley.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class Enemy206 : Enemy
{
    public DOTweenPath[] paths;
    bool _IsChangeSpeed = false;
    /// <summary>
    /// Index of the part used by the current volley: 0, 1 or 2.
    /// </summary>
    int _type = 0;
    /// <summary>
    /// Cooldowns for parts 0, 1 and 2, filled in Start from their attack speeds.
    /// </summary>
    float _TimeAttack1 = 3f;
    float _TimeAttack2 = 3f;
    float _TimeAttack3 = 3f;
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
        _TimeAttack2 = m_MainParts[1].GetAttackSpeed();
        _TimeAttack3 = m_MainParts[2].GetAttackSpeed();
    }

    public override void Battlecry()
    {
        base.Battlecry();
        m_MainParts[0].onShootDoneEvent += Enemy206_onShootDoneEvent;
        m_MainParts[1].onShootDoneEvent += Enemy206_onShootDoneEvent;
        m_MainParts[2].onShootDoneEvent += Enemy206_onShootDoneEvent;
        _enableShot = true;
        SetMovePath(true);
        float cameraY = GameManager.Instance.GetMainCamera().transform.position.y;
        int index = UnityEngine.Random.Range(0, paths.Length);
        // The path copy is made only to read its drawn points, then destroyed.
        Transform _newPath = Instantiate(paths[index].transform, Vector3.zero + paths[index].transform.localPosition, Quaternion.identity);
        Vector3[] vPath = _newPath.GetComponent<DOTweenPath>().GetTween().PathGetDrawPoints();
        Destroy(_newPath.gameObject);
        OnMovePathSetup(cameraY, vPath, false);
        FollowCamera(true);
        // Half the time the enemy holds fire and plays the appear phase before moving on the path.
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

    void Enemy206_onShootDoneEvent()
    {
        // Stops the prefire effect on all three parts, since the handler is not told which part
        // finished.
        m_MainParts[0].StopPrefireEffect();
        m_MainParts[1].StopPrefireEffect();
        m_MainParts[2].StopPrefireEffect();
        GetImageController().PlayAnimation("idle", true);
    }

    public override void OnStartAppear()
    {
        base.OnStartAppear();
        // Integer x offset of -3 to 2, and a float y offset of 5.5 to 7.8 above the camera.
        m_AppearingOffsetPos = new Vector3(UnityEngine.Random.Range(-3, 3), UnityEngine.Random.Range(5.5f, 7.8f), 0);
        _IsChangeSpeed = false;
    }

    public override void OnAppearing()
    {
        base.OnAppearing();
        Vector3 cameraPos = GameManager.Instance.GetMainCamera().transform.position;
        if (transform.position.y < cameraPos.y + 11f && !_IsChangeSpeed)
        {
            _IsChangeSpeed = true;
            m_Speed = 3f;
            m_Acceleration = 1f;
            // Unlike its siblings, max speed here is only 7 or 8, because the integer Range
            // excludes 9.
            m_MaxSpeed = UnityEngine.Random.Range(7, 9);
        }
        m_MovingTargetPos = cameraPos + m_AppearingOffsetPos;
        m_MovingTargetPos.z = 0f;

        Vector3 position = moveToTarget(m_MovingTargetPos);
        transform.position += position;

        // Approximate Vector3 equality. Base movement values are restored and firing is released
        // before path movement.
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
        // Picks 0, 1 or 2. For example, 1 prefires and fires part 1, then waits _TimeAttack2.
        _type = UnityEngine.Random.Range(0, 3);
        float _TimeAttack = _TimeAttack1;
        if (_type == 1)
        {
            _TimeAttack = _TimeAttack2;
        }
        if (_type == 2)
        {
            _TimeAttack = _TimeAttack3;
        }
        _enableShot = false;
        // Unlike the other enemies with a prefire effect, there is no delay here, so the effect
        // starts in the same frame as the shot.
        m_MainParts[_type].PlayPrefireEffect();
        m_MainParts[_type].Fire();
        GetImageController().PlayAnimation("shoot", true);
        yield return Yielders.Get(_TimeAttack);
        _enableShot = true;
    }

    public override void OnStartDead()
    {
        // Closing the gate first keeps OnWeaponRunning from starting another volley during the
        // death sequence.
        _enableShot = false;
        Enemy206_onShootDoneEvent();
        base.OnStartDead();
        GameManager.Instance.GetCameraController().Shake();
    }

    public override void Dead()
    {
        base.Dead();
        // Stops any volley still waiting out its cooldown.
        if (_shotRoutine != null)
            StopCoroutine(_shotRoutine);
    }
}
