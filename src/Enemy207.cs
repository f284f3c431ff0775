/*
 * Drives a medium enemy that follows a random copy of one of its assigned DOTween paths. On spawn
 * it either moves onto that path straight away or first eases in to a random point near the
 * camera. Awake sets it up and parks it in the wait state. Start caches the attack time of each of
 * four main parts, and Battlecry hooks their shot-done events. While weapons run, a coroutine
 * fires one randomly chosen part and blocks new shots through _enableShot until that part's attack
 * time has passed.
 */
using DG.Tweening;
using UnityEngine;
using System.Collections;

public class Enemy207 : Enemy
{
    /// <summary>
    /// Candidate routes. Battlecry picks one uniformly by index, so this must hold at least one
    /// entry.
    /// </summary>
    public DOTweenPath[] paths;
    /// <summary>
    /// Set once the approach has slowed, so OnAppearing changes speed only on the first frame below
    /// the height threshold.
    /// </summary>
    bool _IsChangeSpeed = false;
    int _type = 0;
    /// <summary>
    /// The default of 3 is replaced in Start by the attack speed of the main part with the matching
    /// index, 0 to 3.
    /// </summary>
    float _TimeAttack1 = 3;
    float _TimeAttack2 = 3;
    float _TimeAttack3 = 3;
    float _TimeAttack4 = 3;
    bool _enableShot = true;

    #region UNITY
    void Awake()
    {
        // Setup enemy 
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
        _TimeAttack4 = m_MainParts[3].GetAttackSpeed();
    }
    #endregion

    public override void Battlecry()
    {
        base.Battlecry();
        m_MainParts[0].onShootDoneEvent += Enemy207_onShootDoneEvent;
        m_MainParts[1].onShootDoneEvent += Enemy207_onShootDoneEvent;
        m_MainParts[2].onShootDoneEvent += Enemy207_onShootDoneEvent;
        m_MainParts[3].onShootDoneEvent += Enemy207_onShootDoneEvent;
        _enableShot = true;

        SetMovePath(true);

        float cameraPosY = GameManager.Instance.GetMainCamera().transform.position.y;

        int id = Random.Range(0, paths.Length);

        // The path is instantiated at its local position, its draw points are read, and it is
        // destroyed at once. Only the waypoint array survives, and it goes to OnMovePathSetup with
        // the camera height.
        Transform newPath = Instantiate(paths[id].transform, Vector3.zero + paths[id].transform.localPosition, Quaternion.identity);

        Vector3[] wps = newPath.GetComponent<DOTweenPath>().GetTween().PathGetDrawPoints();

        Destroy(newPath.gameObject);

        OnMovePathSetup(cameraPosY, wps);
        FollowCamera(true);

        // Coin flip: on 0 the enemy holds fire and plays the appear approach first; otherwise it
        // starts on the path immediately.
        if (Random.Range(0, 2) == 0)
        {
            IsHoldingFire = true;

            GetFSM().ChangeState(CharacterAppearState.Instance);
        }
        else
        {
            GetFSM().ChangeState(CharacterMovePathState.Instance);
        }
    }
    private void Enemy207_onShootDoneEvent()
    {
        GetImageController().PlayAnimation("idle", true);
    }
    #region APPEAR
    public override void OnStartAppear()
    {
        base.OnStartAppear();

        // The x uses the integer overload, so it is one of -3 to 2. The y is a float from 5 up to
        // 7.5.
        m_AppearingOffsetPos = new Vector3(Random.Range(-3, 3), Random.Range(5f, 7.5f));

        _IsChangeSpeed = false;
    }

    public override void OnAppearing()
    {
        base.OnAppearing();

        Vector3 cameraPosition = GameManager.Instance.GetMainCamera().transform.position;

        // Once the enemy drops below 11 units above the camera, speed becomes 3, acceleration 1,
        // and max speed 6, 7 or 8, since the integer range excludes 9.
        if (transform.position.y < cameraPosition.y + 11f && !_IsChangeSpeed)
        {
            _IsChangeSpeed = true;

            m_Speed = 3;
            m_Acceleration = 1;
            m_MaxSpeed = Random.Range(6, 9);
        }

        m_MovingTargetPos = cameraPosition + m_AppearingOffsetPos;

        m_MovingTargetPos.z = 0;

        Vector3 delta = moveToTarget(m_MovingTargetPos);

        transform.position += delta;

        // Arrival needs exact equality with the target. Only then is fire released, the base
        // movement values restored and the path state entered.
        if (m_MovingTargetPos == transform.position)
        {
            IsHoldingFire = false;

            m_Speed = m_BaseSpeed;
            m_MaxSpeed = m_BaseMaxSpeed;
            m_Acceleration = m_BaseAccelerationSpeed;

            GetFSM().ChangeState(CharacterMovePathState.Instance);
        }
    }
    #endregion

    #region WEAPON
    public override void OnWeaponRunning()
    {
        if (IsHoldingFire)
            return;

        Transform cameraTf = GameManager.Instance.GetMainCamera().transform;

        // No shots while the enemy is more than 8.5 units above the camera, for example at y 9
        // with the camera at y 0.
        if (transform.position.y > cameraTf.position.y + 8.5f)
        {
            return;
        }

        if (_enableShot)
            StartCoroutine(ShotBehaviour());
    }

    IEnumerator ShotBehaviour()
    {
        // Part index 0 to 3. Its cached attack time becomes the wait before the next shot; for
        // example, part 2 uses _TimeAttack3.
        _type = Random.Range(0, 4);

        float _TimeAttack = _TimeAttack1;

        if (_type == 1)
            _TimeAttack = _TimeAttack2;
        if (_type == 2)
            _TimeAttack = _TimeAttack3;
        if (_type == 3)
            _TimeAttack = _TimeAttack4;

        _enableShot = false;

        m_MainParts[_type].Fire();

        GetImageController().PlayAnimation("shoot", true);

        yield return Yielders.Get(_TimeAttack);

        _enableShot = true;
    }
    #endregion

    public override void OnStartDead()
    {
        // Shooting is disabled and the idle animation restored before the base death handling runs
        // and the camera shakes.
        _enableShot = false;
        Enemy207_onShootDoneEvent();

        base.OnStartDead();
        GameManager.Instance.GetCameraController().Shake(0.075f);
    }
    public override void Dead()
    {
        base.Dead();
        StopCoroutine(ShotBehaviour());
    }
}
