/*
 * Drives a medium enemy that enters along a randomly chosen DOTween path, or first flies to a
 * random point near the camera and then takes that path. It also starts half-sized,
 * half-transparent and without a collider, and calls Zoom every running frame. Battlecry prepares
 * the path and picks the entry state, OnStartAppear and OnAppearing steer it to the chosen point,
 * and OnWeaponRunning starts a timed five-part volley. Only one volley runs at a time, and only
 * when the player's fighter is within 19 units.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;

public class Enemy135 : Enemy {

    /// <summary>
    /// Path templates. Battlecry picks one at random and uses only its drawn points, so the array
    /// must hold at least one entry.
    /// </summary>
    public DOTweenPath[] paths;
    /// <summary>
    /// Makes the approach-speed switch in OnAppearing happen once per appearance. OnStartAppear
    /// clears it.
    /// </summary>
    bool _IsChangeSpeed;

    /// <summary>
    /// These three waits are overwritten in Start with the attack speeds of parts 0, 2 and 3, so
    /// the serialized values only apply until Start runs.
    /// </summary>
    [SerializeField]
    float _TimeAttack1 = 3f;
    [SerializeField]
    float _TimeAttack2 = 5f;
    [SerializeField]
    float _TimeAttack3 = 5f;

    [SerializeField]
    float _FireRate = 2f;
    /// <summary>
    /// Cleared when a volley starts and set again when it ends, which keeps a second ShotBehaviour
    /// from starting while one is running.
    /// </summary>
    bool _enableShot = true;
    float _delay = 1f;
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
        // Needs at least four parts here. ShotBehaviour also fires part 4, so five are required in
        // all.
        _TimeAttack1 = m_MainParts[0].GetAttackSpeed();
        _TimeAttack2 = m_MainParts[2].GetAttackSpeed();
        _TimeAttack3 = m_MainParts[3].GetAttackSpeed();
    }
    public override void Battlecry()
    {
        base.Battlecry();
        _enableShot = true;
        SetMovePath(true);
        float y = GameManager.Instance.GetMainCamera().transform.position.y;
        int index = Random.Range(0, paths.Length);
        // A temporary copy of the chosen path is made at its own local offset from the origin, so
        // that its tween can be read.
        Transform _obj = Instantiate(paths[index].transform, Vector3.zero + paths[index].transform.localPosition, Quaternion.identity);
        // The tween's drawn points are read before the copy is destroyed on the next line.
        var temp = _obj.GetComponent<DOTweenPath>().GetTween().PathGetDrawPoints();
        Destroy(_obj.gameObject);
        // The points are passed on together with the camera's current height.
        OnMovePathSetup(y, temp, false);
        FollowCamera(true);
        _IsZoom = true;
        // With the collider off and the scale and alpha at one half, the enemy cannot be hit while
        // it zooms in.
        m_Collider.enabled = false;
        transform.localScale = new Vector3(0.5f, 0.5f, 1f);
        m_Image.m_SpriteRenderer.color = new Color(1f, 1f, 1f, 0.5f);
        // An even chance of flying to an appear point first, or starting on the path at once.
        if (Random.Range(0, 2) == 0)
            GetFSM().ChangeState(CharacterAppearState.Instance);
        else
            GetFSM().ChangeState(CharacterMovePathState.Instance);
    }
    public override void OnStartAppear()
    {
        base.OnStartAppear();
        // The integer Random.Range gives x from -3 to 2. The float range gives y from 2.5 to 6,
        // both relative to the camera.
        m_AppearingOffsetPos = new Vector3(Random.Range(-3, 3), Random.Range(2.5f, 6f),0f);
        _IsChangeSpeed = false;
    }
    public override void OnAppearing()
    {
        base.OnAppearing();
        Vector3 _pos = GameManager.Instance.GetMainCamera().transform.position;
        // Example: with the camera at y 40, once the enemy drops below 51 it slows to speed 3 with
        // acceleration 1 and a maximum of 5, 6 or 7.
        if (transform.position.y < _pos.y + 11f && !_IsChangeSpeed)
        {
            _IsChangeSpeed = true;
            m_Speed = 3f;
            m_Acceleration = 1f;
            m_MaxSpeed = Random.Range(5, 8);
        }
        // The target is recomputed each frame from the camera, so it keeps moving along with the
        // view.
        m_MovingTargetPos = _pos + m_AppearingOffsetPos;
        m_MovingTargetPos.z = 0;
        Vector3 _move = moveToTarget(m_MovingTargetPos);
        transform.position += _move;
        // On arrival the base speeds are restored and firing is allowed before the path state
        // takes over.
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
        if (IsHoldingFire)
            return;
        Transform target = GameManager.Instance.GetPlayer().m_Fighter.transform;
        float distant = (transform.position - target.position).magnitude;
        // Volleys start only while the player's fighter is within 19 units.
        if (distant > 19f)
            return;
        if (_enableShot)
        {
            StartCoroutine(ShotBehaviour());
        }
    }
    
    /// <summary>
    /// Example with attack speeds 3, 5 and 5: wait 1 s, fire parts 0 and 1, wait 3, fire 2, wait 5,
    /// fire 3 and 4, wait 5 plus 2. The next volley can start 16 s after this one began.
    /// </summary>
    IEnumerator ShotBehaviour()
    {
        _enableShot = false;
        yield return Yielders.Get(_delay);
        m_MainParts[0].Fire();
        m_MainParts[1].Fire();
        yield return Yielders.Get(_TimeAttack1);
        m_MainParts[2].Fire();
        yield return Yielders.Get(_TimeAttack2);
        m_MainParts[3].Fire();
        m_MainParts[4].Fire();
        yield return Yielders.Get(_TimeAttack3 + _FireRate);
        _enableShot = true;
    }
    public override void Dead()
    {
        base.Dead();
        StopCoroutine(ShotBehaviour());
    }
}
