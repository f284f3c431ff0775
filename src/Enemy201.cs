/*
 * Runs a medium AI enemy that follows the camera and fires its first two main parts at the player.
 * Battlecry picks one of the path assets at random and turns it into path points. With an even
 * chance it then holds fire and runs an appear phase toward a point set relative to the camera.
 * Otherwise it starts path movement at once. OnWeaponRunning starts ShotBehaviour only while
 * _enableShot is true, and the coroutine clears that flag for its prefire delay and cooldown.
 * OnRunning keeps the image turned toward the player, and OnStartDead cancels any pending volley.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class Enemy201 : Enemy
{
    public DOTweenPath[] paths;


    /// <summary>
    /// Set the first time the enemy drops below the camera threshold in OnAppearing, so the entry
    /// slowdown is applied once per appearance. OnStartAppear clears it.
    /// </summary>
    bool _IsChangeSpeed = false;
    /// <summary>
    /// Cooldown in seconds after each volley. Start replaces the default of 3 with part 0's attack
    /// speed.
    /// </summary>
    float _TimeAttack = 3f;
    /// <summary>
    /// Shot gate. ShotBehaviour clears it when a volley begins and sets it again after the
    /// cooldown.
    /// </summary>
    bool _enableShot = true;
    /// <summary>
    /// Kept so OnStartDead can stop a volley that is still waiting.
    /// </summary>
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
        _TimeAttack = m_MainParts[0].GetAttackSpeed();
    }

    public override void Battlecry()
    {
        base.Battlecry();
        m_MainParts[0].onShootDoneEvent += Enemy201_onShootDoneEvent;
        _enableShot = true;
        SetMovePath(true);
        float cameraY = GameManager.Instance.GetMainCamera().transform.position.y;
        int index = UnityEngine.Random.Range(0,paths.Length);
        // A temporary copy of the chosen path object is made only to read its tween's drawn
        // points. It is destroyed right after, so no path object stays in the scene.
        Transform _newPath = Instantiate(paths[index].transform, Vector3.zero + paths[index].transform.localPosition, Quaternion.identity);
        Vector3[] vPath = _newPath.GetComponent<DOTweenPath>().GetTween().PathGetDrawPoints();
        Destroy(_newPath.gameObject);
        OnMovePathSetup(cameraY, vPath, false);
        FollowCamera(true);
        // The integer Random.Range(0,2) returns 0 or 1, so each branch has an even chance. Only
        // the appear branch holds fire, and OnAppearing releases it on arrival.
        if(UnityEngine.Random.Range(0,2)==0)
        {
            IsHoldingFire = true;
            GetFSM().ChangeState(CharacterAppearState.Instance);
        }
        else
        {
            GetFSM().ChangeState(CharacterMovePathState.Instance);
        }
    }

    void Enemy201_onShootDoneEvent()
    {
        GetImageController().PlayAnimation("idle", true);
        m_MainParts[0].StopPrefireEffect();
        m_MainParts[1].StopPrefireEffect();
    }


    public override void OnStartAppear()
    {
        base.OnStartAppear();
        // The integer Range(-3,3) gives an x offset of -3 to 2. The float Range gives a y offset
        // of 4 to 6 above the camera.
        m_AppearingOffsetPos = new Vector3(UnityEngine.Random.Range(-3, 3), UnityEngine.Random.Range(4f, 6f), 0);
        _IsChangeSpeed = false;
    }

    public override void OnAppearing()
    {
        base.OnAppearing();
        Vector3 cameraPos = GameManager.Instance.GetMainCamera().transform.position;
        // Below 11 units above the camera, speed drops to 3 and acceleration to 1. Max speed
        // becomes 6, 7 or 8, because the integer Range excludes 9.
        if(transform.position.y < cameraPos.y + 11f && !_IsChangeSpeed)
        {
            _IsChangeSpeed = true;
            m_Speed = 3f;
            m_Acceleration = 1f;
            m_MaxSpeed = UnityEngine.Random.Range(6, 9);
        }
        // Recomputed every tick from the current camera position, so the target moves along with
        // the camera.
        m_MovingTargetPos = cameraPos + m_AppearingOffsetPos;
        m_MovingTargetPos.z = 0f;

        Vector3 position = moveToTarget(m_MovingTargetPos);
        transform.position += position;

        // Unity's Vector3 == compares approximately. On arrival, the base movement values are
        // restored and firing is released before path movement takes over.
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
        OnFacingGunToPlayer();
    }

    public override void OnFacingGunToPlayer()
    {
        // Aims from the image, not the root, toward the player in the XY plane. The angle is
        // measured from Vector3.down, so the sprite's down side faces the player.
        Vector3 direction = (AIController.Instance.GetPlayerPosition() - m_Image.transform.position);
        direction.z = 0f;
        m_Direction = direction.normalized;
        float angle = Utilss.AngleBetweenVectors(direction.normalized, Vector3.down);
        m_Image.transform.localEulerAngles = new Vector3(0f, 0f, angle);
    }

	public override void OnWeaponRunning ()
	{
        if (IsHoldingFire)
            return;
        Transform camera = GameManager.Instance.GetMainCamera().transform;
        // No volley starts while the enemy is more than 8.5 units above the camera.
        if (transform.position.y > camera.position.y + 8.5f)
            return;
        if(_enableShot)
            _shotRoutine = StartCoroutine(ShotBehaviour());
	}

    IEnumerator ShotBehaviour()
    {
        _enableShot = false;
        m_MainParts[0].PlayPrefireEffect();
        m_MainParts[1].PlayPrefireEffect();
        // The prefire effect plays for 0.3 s before both parts fire.
        yield return Yielders.Get(0.3f);
        GetImageController().PlayAnimation("shoot", true);
        m_MainParts[0].Fire();
        m_MainParts[1].Fire();
        // Waits the cooldown before the gate reopens.
        yield return Yielders.Get(_TimeAttack);
        _enableShot = true;
    }

    public override void OnStartDead()
    {
        GetImageController().PlayAnimation("idle", true);
        m_MainParts[0].StopPrefireEffect();
        m_MainParts[1].StopPrefireEffect();
        // Stopping the routine keeps a pending volley from firing once the death sequence has
        // begun.
        if (_shotRoutine != null)
            StopCoroutine(_shotRoutine);
        base.OnStartDead();
        GameManager.Instance.GetCameraController().Shake();
    }

}
