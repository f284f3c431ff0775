/*
 * Controls a medium enemy that flies to a fixed point 6.2 units above the camera, then switches to
 * horizontal movement and starts firing. Until it arrives, _enableShot stays false, so
 * OnWeaponRunning, which also needs IsReadyToShoot, cannot start a volley. Each volley fires parts
 * 0 and 1 together, then part 2, with waits taken from the parts' attack speeds.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;

public class Enemy136 : Enemy {
    
    /// <summary>
    /// Left false until OnAppearing reaches its target, so no volley can start during the entry.
    /// </summary>
    bool _enableShot;
    [SerializeField]
    float _TimeAttack1 = 3f;
    [SerializeField]
    float _TimeAttack2 = 5f;
   
    [SerializeField]
    float _FireRate = 2f;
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
        // Parts 0 and 2 provide the waits. ShotBehaviour uses parts 0 to 2, so at least three are
        // needed.
        _TimeAttack1 = m_MainParts[0].GetAttackSpeed();
        _TimeAttack2 = m_MainParts[2].GetAttackSpeed();
    }
    public override void Battlecry()
    {
        base.Battlecry();
        GetFSM().ChangeState(CharacterAppearState.Instance);
        FollowCamera(true);
    }
    public override void OnStartAppear()
    {
        base.OnStartAppear();
        // Centered on the camera horizontally, 6.2 units above it.
        m_AppearingOffsetPos = new Vector3(0,6.2f,0);

    }
    public override void OnAppearing()
    {
        Vector3 _pos = GameManager.Instance.GetMainCamera().transform.position;

        // The target moves with the camera, and z is kept at 0.
        m_MovingTargetPos = _pos + m_AppearingOffsetPos;
        m_MovingTargetPos.z = 0;
        Vector3 _move = moveToTarget(m_MovingTargetPos);
        transform.position += _move;
        if (m_MovingTargetPos == transform.position)
        {
            _enableShot = true;
            IsHoldingFire = false;
            GetFSM().ChangeState(CharacterHorizontalState.Instance);
            // Horizontal movement is set up through the Character component right after the state
            // changes.
            GetComponent<Character>().OnSetupHoziontalMove(-3.3f, 3.3f, 4f, 6f);
        }
    }
  
    /// <summary>
    /// Calls to Fire on this enemy do nothing. Its parts are fired from ShotBehaviour.
    /// </summary>
    public override void Fire()
    {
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

    /// <summary>
    /// Example with attack speeds 3 and 5: wait 1 s, fire parts 0 and 1, wait 3, fire part 2, wait
    /// 5 plus 2. That makes an 11 s cycle.
    /// </summary>
    IEnumerator ShotBehaviour()
    {
        _enableShot = false;
        yield return Yielders.Get(_delay);
        m_MainParts[0].Fire();
        m_MainParts[1].Fire();
        yield return Yielders.Get(_TimeAttack1);
        m_MainParts[2].Fire();
        yield return Yielders.Get(_TimeAttack2 + _FireRate);
        _enableShot = true;
    }
    public override void Dead()
    {
        base.Dead();
        StopCoroutine(ShotBehaviour());
    }
}
