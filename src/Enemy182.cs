/*
 * Drives a medium enemy that follows the camera along a random path, keeps its image turned toward
 * the player while running, and fires one of three weapon parts picked at random per shot. Each
 * part's attack speed, read in Start, is the cooldown after that part fires. Battlecry starts
 * either on the path or in an appear phase with fire held. OnAppearing switches to the path state
 * on reaching a point offset from the camera, restoring base movement values.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections;

public class Enemy182 : Enemy
{
    public DOTweenPath[] paths;

    private bool _IsChangeSpeed;
    /// <summary>
    /// Index of the part that fires this shot: 0, 1 or 2.
    /// </summary>
    private int _type;
    private float _TimeAttack1 = 3;
    private float _TimeAttack2 = 3;
    private float _TimeAttack3 = 3;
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
        // Part 0's speed gives _TimeAttack1, part 1's gives _TimeAttack2 and part 2's gives
        // _TimeAttack3. ShotBehaviour picks the cooldown matching the fired part.
        _TimeAttack1 = m_MainParts[0].GetAttackSpeed();
        _TimeAttack2 = m_MainParts[1].GetAttackSpeed();
        _TimeAttack3 = m_MainParts[2].GetAttackSpeed();
    }

    public override void Battlecry()
    {
        base.Battlecry();
        _enableShot = true;
        SetMovePath(true);
        float cameraPosisionY = GameManager.Instance.GetMainCamera().transform.position.y;

        int ran = Random.Range(0, paths.Length);
        // A temporary copy of the chosen path prefab supplies draw points at resolution 10 and is
        // destroyed immediately.
        Transform path = Instantiate<Transform>(paths[ran].transform, Vector3.zero + paths[ran].transform.localPosition, Quaternion.identity);
        Vector3[] pathDots = path.GetComponent<DOTweenPath>().GetTween().PathGetDrawPoints(10);
        Destroy(path.gameObject);

        OnMovePathSetup(cameraPosisionY, pathDots, false);
        FollowCamera(true);
        this.transform.localScale = new Vector3(1,1,1);
        // Int Range(0, 2) returns 0 or 1. A 0 routes through the appear phase with fire held.
        if (Random.Range(0, 2) == 0)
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
        // The x offset is an int from -3 to 2, and y is a float from 3 to 6 above the camera.
        m_AppearingOffsetPos = new Vector3(Random.Range(-3, 3), Random.Range(3f, 6f), 0);
        _IsChangeSpeed = false;
    }
    public override void OnAppearing()
    {
        base.OnAppearing();

        Vector3 cameraPos = GameManager.Instance.GetMainCamera().transform.position;

        // A one-time speed switch on first dropping below camera y + 11: speed 3, acceleration 1,
        // max speed 6 to 8.
        if (this.transform.position.y < cameraPos.y + 11 && !_IsChangeSpeed)
        {
            _IsChangeSpeed = true;
            m_Speed = 3;
            m_Acceleration = 1;
            m_MaxSpeed = Random.Range(6, 9);
        }

        // The target follows the camera because it is rebuilt from the camera position every
        // frame.
        m_MovingTargetPos = cameraPos + m_AppearingOffsetPos;
        m_MovingTargetPos.z = 0;
        Vector3 direction = moveToTarget(m_MovingTargetPos);

        this.transform.position += direction;

        // change state when reach target 
        if (m_MovingTargetPos == this.transform.position)
        {
            // Arrival releases fire and restores base speed, max speed and acceleration.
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
        OnFacingGunToPlayer();
    }

    public override void OnFacingGunToPlayer()
    {
        // The aim runs from the image to the player with z removed. m_Direction keeps it
        // normalized, and the angle from straight down sets the image's z rotation.
        Vector3 direction = AIController.Instance.GetPlayerPosition() - m_Image.transform.position;
        direction.z = 0;
        m_Direction = direction.normalized;
        float angle = Utilss.AngleBetweenVectors(direction.normalized, Vector3.down);
         m_Image.transform.localEulerAngles = new Vector3(0,0,angle);
    }

    public override void OnWeaponRunning()
    {
        if (IsHoldingFire)
            return;

        Transform cam = GameManager.Instance.GetMainCamera().transform;
        // Fires only within 8 of the camera's y, and never during the held appear phase.
        if (this.transform.position.y > cam.position.y + 8f)
            return;
        if (_enableShot)
        {
            StartCoroutine(ShotBehaviour());
        }
    }
    IEnumerator ShotBehaviour()
    {
        // For example, a roll of 1 fires part 1 and waits _TimeAttack2. A roll of 2 fires part 2
        // and waits _TimeAttack3.
        _type = Random.Range(0, 3);
        float _TimeAttack = _TimeAttack1;
        if (_type == 1)
            _TimeAttack = _TimeAttack2;
        else if (_type == 2)
            _TimeAttack = _TimeAttack3;
        // Cleared before firing so no new shot starts until this part's cooldown ends.
        _enableShot = false;
        m_MainParts[_type].Fire();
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
