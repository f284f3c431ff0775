/*
 * Drives a medium enemy that starts at half scale and half transparency, then a coin flip sends it
 * either on an approach flight to a point near the camera or straight into hovering. OnAppearing
 * runs each frame during the approach and chases a target offset from the camera until the enemy
 * reaches it, then switches to the hover state. While _IsZoom is false and the player fighter is
 * within 19 units, OnWeaponRunning starts ShotBehaviour. The _enableShot flag lets only one volley
 * cycle run at a time. Shoot events from parts 0 and 1 pause aiming while those parts fire.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Object = UnityEngine.Object;

public class Enemy151 : Enemy
{
    public DOTweenPath[] paths;

    /// <summary>
    /// Set the first time the enemy drops below 11 units above the camera during the approach, so
    /// the speed override runs once; OnStartAppear clears it.
    /// </summary>
    private bool _IsChangeSpeed;
    /// <summary>
    /// Cleared when part 0 or part 1 starts shooting and set again when either finishes, so
    /// OnFacingGunToPlayer holds the sprite still during a shot.
    /// </summary>
    private bool IsFacing = true;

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
        // Attack speeds from the first two parts replace the serialized defaults and become the
        // pauses between the stages of ShotBehaviour.
        _TimeAttack1 = m_MainParts[0].GetAttackSpeed();
        _TimeAttack2 = m_MainParts[1].GetAttackSpeed();
    }

    public override void Battlecry()
    {
        base.Battlecry();

        _enableShot = true;

        FollowCamera(true);

        _IsZoom = true;
        m_Collider.enabled = false;

        transform.localScale = new Vector3(0.5f, 0.5f, 1f);
        m_Image.m_SpriteRenderer.color = new Color(1f, 1f, 1f, 0.5f);
        // With int bounds Range(0, 2) returns 0 or 1, so the approach flight and hovering in place
        // are equally likely.
        if (UnityEngine.Random.Range(0, 2) == 0)
        {
            GetFSM().ChangeState(CharacterAppearState.Instance);
        }
        else
        {
            GetFSM().ChangeState(CharacterHoverState.Instance);
        }
    }

    public override void OnStartAppear()
    {
        base.OnStartAppear();

        // Int Range excludes its max, so x is -3 to 2 and y is 3 to 5 units from the camera.
        m_AppearingOffsetPos = new Vector3(UnityEngine.Random.Range(-3, 3), UnityEngine.Random.Range(3, 6), 0f);
        _IsChangeSpeed = false;
    }

    public override void OnAppearing()
    {
        base.OnAppearing();

        Vector3 camPos = GameManager.Instance.GetMainCamera().transform.position;

        // Once the enemy first sinks below 11 units above the camera, speed becomes 3,
        // acceleration 1 and max speed 5 to 8; the flag stops this from repeating every frame.
        if (transform.position.y < camPos.y + 11f && !_IsChangeSpeed)
        {
            _IsChangeSpeed = true;

            m_Speed = 3f;
            m_Acceleration = 1f;
            m_MaxSpeed = UnityEngine.Random.Range(5, 9);
        }

        // The target is rebuilt from the camera position every frame, so it moves along with the
        // scrolling view.
        m_MovingTargetPos = camPos + m_AppearingOffsetPos;
        m_MovingTargetPos.z = 0f;
        Vector3 moveAmount = moveToTarget(m_MovingTargetPos);
        transform.position += moveAmount;

        // Vector3 == compares approximately, so arrival counts once moveToTarget brings the enemy
        // within a tiny distance of the target; base movement values are then restored before
        // hovering.
        if (m_MovingTargetPos == transform.position)
        {
            IsHoldingFire = false;
            m_Speed = m_BaseSpeed;
            m_MaxSpeed = m_BaseMaxSpeed;
            m_Acceleration = m_BaseAccelerationSpeed;
            GetFSM().ChangeState(CharacterHoverState.Instance);
        }
    }

    public override void InitWeaponPart(PartInfo[] partInfos, int level)
    {
        base.InitWeaponPart(partInfos, level);
        m_MainParts[0].onStartShootEvent += delegate
        {
            IsFacing = false;
        };
        m_MainParts[1].onStartShootEvent += delegate
        {
            IsFacing = false;
        };
        m_MainParts[0].onShootDoneEvent += delegate
        {
            IsFacing = true;
        };
        m_MainParts[1].onShootDoneEvent += delegate
        {
            IsFacing = true;
        };
    }

    public override void OnRunning()
    {
        base.OnRunning();
        Zoom();
    }

    public override void OnFacingGunToPlayer()
    {
        if (!IsFacing) return;

        Vector3 direction = AIController.Instance.GetPlayerPosition() - m_Image.transform.position;
        direction.z = 0;

        m_Direction = direction.normalized;
        float angle = Utilss.AngleBetweenVectors(direction.normalized, Vector3.down);
        m_Image.transform.localEulerAngles = new Vector3(0f, 0f, angle);
    }

    public override void OnWeaponRunning()
    {
        if (IsHoldingFire) return;
        if (_IsZoom) return;

        Transform playerCharacter = GameManager.Instance.GetPlayer().m_Fighter.transform;
        float distance = (transform.position - playerCharacter.position).magnitude;
        if(distance > 19f)
        {
            return;
        }

        if (_enableShot)
        {
            StartCoroutine(ShotBehaviour());
        }
    }

    /// <summary>
    /// One cycle: wait _delay (1 s), fire part 0, wait _TimeAttack1, fire parts 1 and 2 together,
    /// wait _TimeAttack2, then allow the next cycle. With attack speeds of 2 and 3, a cycle lasts 6
    /// s. At least three main parts are required.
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
