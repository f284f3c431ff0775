/*
 * Defines a medium enemy, turned to face down, that alternates two weapon pairs on a frame timer.
 * Parts 0 and 1 fire, and after part 0's attack speed elapses, parts 2 and 3 fire. After part 2's
 * attack speed, the cycle returns to the first pair. Battlecry keeps the enemy in the wait state,
 * and its own Update drives the state machine each frame.
 */
using UnityEngine;

public class Enemy122 : Enemy
{
    int _m_CurrentShootIndex;
    float _timeAttack1 = 3.0f;
    float _timeAttack2 = 2.0f;
    /// <summary>
    /// Because this starts at 3 rather than 0, the first phase only ends once the timer passes
    /// _timeAttack1. With _timeAttack1 = 2, the first frame resets the timer and switches to index
    /// 1, so the first volley comes from parts 2 and 3.
    /// </summary>
    float _timeCur = 3.0f;
    #region -------------- function of entity system --------------

    private void Awake()
    {
        Init();

        IsAI = true;

        m_EnemyType = EnemyType.MEDIUM;
        m_TargetType = IngameType.MAIN_FIGHTER;
        FollowCamera(true);

        this.GetFSM().ChangeState(CharacterWaitState.Instance);
    }

    private void Start()
    {
        _timeAttack1 = m_MainParts[0].GetAttackSpeed();
        _timeAttack2 = m_MainParts[2].GetAttackSpeed();

        // The body is turned 180 degrees, and InitWeaponPart separately sets every part's fire
        // direction to down.
        this.transform.localEulerAngles = new Vector3(0, 0, 180.0f);
    }

    public override void InitWeaponPart(PartInfo[] partInfos, int level)
    {
        base.InitWeaponPart(partInfos, level);

        for (int i = 0; i < m_MainParts.Count; i++)
        {
            m_MainParts[i].SetFireDirection(Vector2.down);
        }
    }

    #endregion


    #region -------------- methods of parent class --------------

    public override void Battlecry()
    {
        base.Battlecry();

        this.GetFSM().ChangeState(CharacterWaitState.Instance);
    }

    void Update()
    {
        m_StateMachine.Update();
    }

    public override void OnWeaponRunning()
    {
        if (IsHoldingFire)
            return;

        if (!this.IsReadyToShoot())
            return;

        // Only the frame after a phase reset sees exactly 0, so each phase fires once.
        if(_timeCur == 0)
        {
            this.Fire();
        }

        _timeCur += Time.deltaTime;

        
        if (_m_CurrentShootIndex == 0)
        {
            if (_timeCur >= _timeAttack1)
            {
                _timeCur = 0;
                _m_CurrentShootIndex = 1;
            }
        }
        else if (_m_CurrentShootIndex == 1)
        {
            if (_timeCur >= _timeAttack2)
            {
                _timeCur = 0;
                _m_CurrentShootIndex = 0;
            }
        }
    }

    public override void Fire()
    {
        // m_MainParts needs at least four entries for the second pair.
        if (_m_CurrentShootIndex == 0)
        {
            m_MainParts[0].Fire();
            m_MainParts[1].Fire();
        }
        else if (_m_CurrentShootIndex == 1)
        {
            m_MainParts[2].Fire();
            m_MainParts[3].Fire();
        }
    }

    public override void OnRunning()
    {
        base.OnRunning();
    }

    public override void OnStartDead()
    {
        base.OnStartDead();

        GameManager.Instance.GetCameraController().Shake(0.075f);
    }
    #endregion
}
