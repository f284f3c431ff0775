/*
 * Controls a medium enemy that follows a randomly picked DOTween path. Half the time it first
 * flies to a random spot near the camera, where it slows on approach and restores base speeds on
 * arrival. Once the player's fighter is within 19 units and firing is not held, it fires parts 0
 * and 1 together each cycle. Only one volley runs at a time.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;

public class Enemy150 : Enemy {

    /// <summary>
    /// Each entry should carry a DOTweenPath, and at least one is needed for the random pick in
    /// Battlecry.
    /// </summary>
    public DOTweenPath[] paths;
    /// <summary>
    /// Makes the approach-speed switch in OnAppearing fire only once per appearance.
    /// </summary>
    bool _IsChangeSpeed;

    [SerializeField]
    float _TimeAttack = 3f;
    float _FireRate = 2f;
    bool _enableShot = true;
    /// <summary>
    /// Left at zero, so a volley fires as soon as it starts.
    /// </summary>
    float _delay;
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
        // The serialized wait is replaced by part 0's attack speed.
        _TimeAttack = m_MainParts[0].GetAttackSpeed();
    }
    public override void Battlecry()
    {
        base.Battlecry();
        _enableShot = true;
        SetMovePath(true);
        float y = GameManager.Instance.GetMainCamera().transform.position.y;
        int index = Random.Range(0, paths.Length);
        // This copy exists only to read its tween's drawn points, and it is destroyed right
        // afterward.
        Transform _obj = Instantiate(paths[index].transform, Vector3.zero + paths[index].transform.localPosition, Quaternion.identity);
        var temp = _obj.GetComponent<DOTweenPath>().GetTween().PathGetDrawPoints();
        Destroy(_obj.gameObject);
        // The path is set up relative to the camera's height at the moment of Battlecry.
        OnMovePathSetup(y, temp, false);
        if (Random.Range(0, 2) == 0)
            GetFSM().ChangeState(CharacterAppearState.Instance);
        else
            GetFSM().ChangeState(CharacterMovePathState.Instance);
    }
    public override void OnStartAppear()
    {
        base.OnStartAppear();
        // The integer ranges give x from -3 to 2 and y from 3 to 5 above the camera.
        m_AppearingOffsetPos = new Vector3(Random.Range(-3, 3), Random.Range(3, 6), 0f);
        _IsChangeSpeed = false;
    }
    public override void OnAppearing()
    {
        base.OnAppearing();
        Vector3 _pos = GameManager.Instance.GetMainCamera().transform.position;
        // Example: camera at y 10, the enemy drops below 21 and switches to speed 3, acceleration
        // 1 and a maximum of 5 to 8.
        if (transform.position.y < _pos.y + 11f && !_IsChangeSpeed)
        {
            _IsChangeSpeed = true;
            m_Speed = 3f;
            m_Acceleration = 1f;
            m_MaxSpeed = Random.Range(5, 9);
        }
        m_MovingTargetPos = _pos + m_AppearingOffsetPos;
        m_MovingTargetPos.z = 0;
        Vector3 _move = moveToTarget(m_MovingTargetPos);
        transform.position += _move;
        // On arrival, base speeds return and the path state takes over.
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
        Transform target = GameManager.Instance.GetPlayer().m_Fighter.transform;
        float distant = (transform.position - target.position).magnitude;
        // Beyond 19 units from the player's fighter no volley starts, though one already running
        // continues.
        if (distant > 19f)
            return;
        if (_enableShot)
        {
            StartCoroutine(ShotBehaviour());
        }
    }

    IEnumerator ShotBehaviour()
    {
        _enableShot = false;
        yield return Yielders.Get(_delay);
        m_MainParts[0].Fire();
        m_MainParts[1].Fire();
        // Example with attack speed 3: parts 0 and 1 fire at once, and the next volley may start 3
        // s later.
        yield return Yielders.Get(_TimeAttack );
        _enableShot = true;
    }
    public override void Dead()
    {
        base.Dead();
        StopCoroutine(ShotBehaviour());
    }
}
