/*
 * Drives a medium enemy that follows the camera, travels along one randomly chosen path, and fires
 * its first weapon part on a cooldown. Battlecry samples the path, then either starts the path
 * state at once or first runs an appear phase with fire held. OnAppearing steers the enemy toward
 * a point offset from the camera and hands over to the path state on arrival, restoring base
 * movement values. OnWeaponRunning starts ShotBehaviour while _enableShot is set. The coroutine
 * keeps that flag cleared from the start of the prefire until its cooldown ends, which spaces out
 * the shots.
 */
using UnityEngine;
using DG.Tweening;
using System;
using System.Collections;

public class Enemy176 : Enemy
{
    public DOTweenPath[] paths;

    private bool _IsChangeSpeed;
    /// <summary>
    /// Cooldown in seconds between shots. Start replaces it with part 0's attack speed, so the 3
    /// applies only until then.
    /// </summary>
    private float _TimeAttack = 3;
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

    public override void Battlecry()
    {
        base.Battlecry();
        _enableShot = true;
        SetMovePath(true);
        float cameraPosisionY = GameManager.Instance.GetMainCamera().transform.position.y - 0;
        int ran = UnityEngine.Random.Range(0, paths.Length);
        // A temporary copy of the chosen path prefab is made only to read its tween's draw points
        // at resolution 10, then destroyed. The points are all that OnMovePathSetup receives.
        Transform path = Instantiate<Transform>(paths[ran].transform, Vector3.zero + paths[ran].transform.localPosition, Quaternion.identity);
        Vector3[] pathDots = path.GetComponent<DOTweenPath>().GetTween().PathGetDrawPoints(10);
        Destroy( path.gameObject);

        OnMovePathSetup(cameraPosisionY, pathDots, false);
        FollowCamera(true);
        this.transform.localScale = new Vector3(0.8f,0.8f,1);
        // Int Random.Range(0, 2) returns 0 or 1. A 0 holds fire and enters the appear phase; a 1
        // starts on the path at once.
        if (UnityEngine.Random.Range(0, 2) == 0)
        {
            IsHoldingFire = true;
            GetFSM().ChangeState(CharacterAppearState.Instance);
        }
        else
            GetFSM().ChangeState(CharacterMovePathState.Instance);
    }

    // =============== STATE =========================
    public override void OnStartAppear()
    {
        base.OnStartAppear();
        // Int Range(-3, 3) gives an x offset from -3 to 2. The y offset is a float from 3 to 6
        // above the camera.
        m_AppearingOffsetPos = new Vector3(UnityEngine.Random.Range(-3, 3), UnityEngine.Random.Range(3f, 6f), 0);
        _IsChangeSpeed = false;
    }
    public override void OnAppearing()
    {
        base.OnAppearing();

        Vector3 cameraPos = GameManager.Instance.GetMainCamera().transform.position;

        // The first time the enemy drops below camera y + 11, speed is reset to 3, acceleration to
        // 1 and max speed to 6, 7 or 8. The flag keeps this from repeating every frame.
        if (this.transform.position.y < cameraPos.y + 11 && !_IsChangeSpeed)
        {
            _IsChangeSpeed = true;
            m_Speed = 3;
            m_Acceleration = 1;
            m_MaxSpeed = UnityEngine.Random.Range(6, 9);
        }

        // The target is recomputed every frame from the current camera position, so it moves along
        // with the camera.
        m_MovingTargetPos = cameraPos + m_AppearingOffsetPos;
        m_MovingTargetPos.z = 0;
        Vector3 direction = moveToTarget(m_MovingTargetPos);

        this.transform.position += direction;

        // change state when reach target 
        if (m_MovingTargetPos == this.transform.position)
        {
            // On arrival, firing is released and the speed values changed above go back to their
            // base values before the path state takes over.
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
    public override void OnWeaponRunning()
    {
        // No shots while held in the appear phase, or while the enemy is more than 8.7 above the
        // camera.
        if (IsHoldingFire)
            return;

        Transform cam = GameManager.Instance.GetMainCamera().transform;
        if (this.transform.position.y > cam.position.y + 8.7f)
            return;
        if (_enableShot)
        {
            StartCoroutine(ShotBehaviour());
        }
    }
    IEnumerator ShotBehaviour()
    {
        // Clearing the flag first keeps OnWeaponRunning from starting another cycle during the 0.2
        // prefire delay and the cooldown.
        _enableShot = false;
        m_MainParts[0].PlayPrefireEffect();
        yield return Yielders.Get(0.2f);
        m_MainParts[0].StopPrefireEffect();
        m_MainParts[0].Fire();
        yield return Yielders.Get(_TimeAttack);
        _enableShot = true;
    }
    public override void OnStartDead()
    {
        base.OnStartDead();
        GameManager.Instance.GetCameraController().Shake(0.075f);
    }
    public override void Dead()
    {
        base.Dead();
        StopCoroutine(ShotBehaviour());
    }
}
