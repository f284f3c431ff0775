/*
 * Controls a medium enemy that follows a randomly chosen DOTween path. Half the time it first
 * flies to a random point near the camera and then joins that path. Firing needs IsReadyToShoot
 * and no hold. Each cycle fires part 0, and the part's done event returns the sprite to "idle2".
 * The appear logic, which slows the enemy once it nears the view and restores base speeds on
 * arrival, uses the same steps as the other path enemies.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;

public class Enemy143 : Enemy {
    /// <summary>
    /// Needs at least one entry, because Battlecry picks an index at random from the whole array.
    /// </summary>
    public DOTweenPath[] paths;
    /// <summary>
    /// Keeps the approach-speed change to a single time per appearance. OnStartAppear resets it.
    /// </summary>
    bool _IsChangeSpeed;

    float _TimeAttack = 4f;
    float _FireRate = 1f;
    bool _enableShot = true;
    float _delay = 0.5f;
    void Awake()
    {
        Init();
        IsAI = true;
        m_EnemyType = EnemyType.MEDIUM;
        m_TargetType = IngameType.MAIN_FIGHTER;
    }
    void Start()
    {
        _TimeAttack = m_MainParts[0].GetAttackSpeed();
    }
    public override void InitWeaponPart(PartInfo[] partInfos, int level)
    {
        base.InitWeaponPart(partInfos, level);
        _TimeAttack = m_MainParts[0].GetAttackSpeed();
        m_MainParts[0].onShootDoneEvent += () => {
            // This is registered on every InitWeaponPart call and resets the sprite after each
            // shot of part 0.
            GetImageController().PlayAnimation("idle2", true, 0);
        };
    }
    public override void Battlecry()
    {
        base.Battlecry();
        _enableShot = true;
        FollowCamera(true);
        SetMovePath(true);
        float y = GameManager.Instance.GetMainCamera().transform.position.y;
        int index = Random.Range(0, paths.Length);
        // A copy of the chosen path is made only to read its drawn points and is destroyed right
        // after.
        Transform _obj = Instantiate(paths[index].transform, Vector3.zero + paths[index].transform.localPosition, Quaternion.identity);
        var temp = _obj.GetComponent<DOTweenPath>().GetTween().PathGetDrawPoints();
        Destroy(_obj.gameObject);
        OnMovePathSetup(y, temp, false);
        // A coin flip chooses between the appear-then-path entry and entering the path directly.
        if (Random.Range(0, 2) == 0)
            GetFSM().ChangeState(CharacterAppearState.Instance);
        else
            GetFSM().ChangeState(CharacterMovePathState.Instance);
    }
    public override void OnStartAppear()
    {
        base.OnStartAppear();
        // The integer ranges give x from -3 to 2 and y from 2 to 5 above the camera.
        m_AppearingOffsetPos = new Vector3(Random.Range(-3, 3), Random.Range(2, 6), 0f);
        _IsChangeSpeed = false;
    }
    public override void OnAppearing()
    {
        base.OnAppearing();
        Vector3 _pos = GameManager.Instance.GetMainCamera().transform.position;
        // Example: camera at y 20, the enemy passes below 31, speed becomes 3 with acceleration 1
        // and a maximum of 5 to 7.
        if (transform.position.y < _pos.y + 11f && !_IsChangeSpeed)
        {
            _IsChangeSpeed = true;
            m_Speed = 3f;
            m_Acceleration = 1f;
            m_MaxSpeed = Random.Range(5, 8);
        }
        m_MovingTargetPos = _pos + m_AppearingOffsetPos;
        m_MovingTargetPos.z = 0;
        Vector3 _move = moveToTarget(m_MovingTargetPos);
        transform.position += _move;
        // Vector3 equality here uses Unity's approximate comparison, so arrival counts once the
        // move lands on the target.
        if (m_MovingTargetPos == transform.position)
        {
            IsHoldingFire = false;
            m_Speed = m_BaseSpeed;
            m_MaxSpeed = m_BaseMaxSpeed;
            m_Acceleration = m_BaseAccelerationSpeed;
            GetFSM().ChangeState(CharacterMovePathState.Instance);
        }
    }
    public override void OnStartDead()
    {
        base.OnStartDead();
        GameManager.Instance.GetCameraController().Shake(0.075f);
    }
    public override void OnWeaponRunning()
    {
        if (IsHoldingFire)
            return;
        if (!IsReadyToShoot())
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
        // Part 0's attack speed sets the cycle, which runs for 0.5 s plus that value.
        yield return Yielders.Get(_TimeAttack);
        _enableShot = true;
    }
}
