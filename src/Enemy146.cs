/*
 * Controls a medium enemy that zooms in from half size and half transparency with its collider
 * off, and either flies to a random point near the camera or starts hovering straight away. It
 * stays silent while zooming. When ready, it fires part 0 and then parts 1 and 2 with waits from
 * the parts' attack speeds. On death it awards PvP match points and spawns two level-1 Enemy145
 * units, each fully set up, 2 units to either side.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;

public class Enemy146 : Enemy {
    /// <summary>
    /// Limits the approach-speed switch to once per appearance. OnStartAppear clears it.
    /// </summary>
    bool _IsChangeSpeed;

    float _TimeAttack1 = 4f;
    float _TimeAttack2 = 2f;
    float _FireRate = 1f;
    bool _enableShot = true;
    /// <summary>
    /// Used only before the first volley, after which ShotBehaviour sets it to zero.
    /// </summary>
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
        // Part 1's attack speed controls the second wait, and ShotBehaviour fires up to part 2, so
        // at least three parts are needed.
        _TimeAttack1 = m_MainParts[0].GetAttackSpeed();
        _TimeAttack2 = m_MainParts[1].GetAttackSpeed();
    }
    public override void InitWeaponPart(PartInfo[] partInfos, int level)
    {
        base.InitWeaponPart(partInfos, level);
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
        // The collider stays off and the enemy half-scaled and half-transparent while _IsZoom is
        // set, and OnWeaponRunning also refuses to fire then.
        transform.localScale = new Vector3(0.5f, 0.5f, 1f);
        m_Image.m_SpriteRenderer.color = new Color(1f, 1f, 1f, 0.5f);
        if (Random.Range(0, 2) == 0)
            GetFSM().ChangeState(CharacterAppearState.Instance);
        else
            GetFSM().ChangeState(CharacterHoverState.Instance);
    }
    public override void OnStartAppear()
    {
        base.OnStartAppear();
        // The integer ranges give x from -3 to 2 and y from 3 to 5.
        m_AppearingOffsetPos = new Vector3(Random.Range(-3, 3), Random.Range(3, 6), 0f);
        _IsChangeSpeed = false;
    }
    public override void OnAppearing()
    {
        base.OnAppearing();
        Vector3 _pos = GameManager.Instance.GetMainCamera().transform.position;
        if (transform.position.y < _pos.y + 11f && !_IsChangeSpeed)
        {
            _IsChangeSpeed = true;
            m_Speed = 3f;
            m_Acceleration = 1f;
            // The integer Random.Range with 5 and 9 gives a maximum speed of 5, 6, 7 or 8.
            m_MaxSpeed = Random.Range(5, 9);
        }
        m_MovingTargetPos = _pos + m_AppearingOffsetPos;
        m_MovingTargetPos.z = 0;
        Vector3 _move = moveToTarget(m_MovingTargetPos);
        transform.position += _move;
        if (m_MovingTargetPos == transform.position)
        {
            IsHoldingFire = false;
            m_Speed = m_BaseSpeed;
            m_MaxSpeed = m_BaseMaxSpeed;
            m_Acceleration = m_BaseAccelerationSpeed;
            // On arrival the base speeds are restored and hovering begins.
            GetFSM().ChangeState(CharacterHoverState.Instance);
        }
    }
    public override void OnStartDead()
    {
        // Points use the base maximum HP and are awarded before the children spawn and before base
        // death handling.
        PhotonEndlessPvPManager.Instance.UpdatePvpMatchPoint(m_BaseMaxHp);
        // The id 145 selects the enemy data for the spawned children, and "Enemy145" names the
        // pool to draw from.
        InstanceChil(transform.position + new Vector3(2,0,0), "Enemy145", 145, 1);
        InstanceChil(transform.position + new Vector3(-2,0,0), "Enemy145", 145, 1);
        base.OnStartDead();
        GameManager.Instance.GetCameraController().Shake(0.075f);
    }
    void InstanceChil(Vector3 pos, string name,int m_ID, int m_Level)
    {
        // Pooled objects may be reused, so position, scale and rotation are all reset here.
        GameObject enemy = SpriteManager.Instance.SpawnPool(name);
        enemy.transform.position = pos;
        enemy.transform.localScale = new Vector3(1f, 1f, 1f);
        enemy.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
        Character enemyController = enemy.GetComponent<Character>();
        enemyController.RegisterInScene();
        Enemy _enemy = (Enemy)enemyController;
        // Marked as not the last enemy, so these spawns are not counted as the wave's final enemy.
        _enemy.IsLastEnemy = false;
        CharacterInfo m_EnemyInfo = GameManager.Instance.GetGameData().GetEnemyInfo(m_ID);
        // One part per weapon id in the enemy data, all looked up as MAIN parts.
        PartInfo[] partInfos = new PartInfo[m_EnemyInfo.weapons.Count];
        for (int i = 0; i < m_EnemyInfo.weapons.Count; i++)
        {
            PartInfo partInfo = GameManager.Instance.GetGameData().GetPartInfo(m_EnemyInfo.weapons[i], PartType.MAIN);
            partInfos[i] = partInfo;
        }
        enemyController.InitCharacterInfo(m_EnemyInfo);
        enemyController.InitWeaponPart(partInfos, m_Level);
        int m_EnemyMaxHP = GameManager.Instance.GetGameData().GetEnemyHP(m_EnemyInfo, m_Level);
        // Spawned children start with no shield.
        int m_EnemyMaxShield = 0;
        enemyController.m_DropMatchID = m_ID;
        enemyController.InitSpecification(m_EnemyMaxHP, m_EnemyMaxShield,
            m_EnemyInfo.speed, m_EnemyInfo.maxSpeed, m_EnemyInfo.acceleration, m_Level);
        enemyController.InitWeaponBulletInfo();
        enemyController.InitDrop(m_EnemyInfo.deadDropRate, m_EnemyInfo.damagedDropRate,m_EnemyInfo.goldEarn);
        // Battlecry runs only after info, weapons, stats, bullets and drops are set, because
        // Enemy145's Battlecry starts it hovering right away.
        enemyController.Battlecry();
        enemyController.IsInSideCamera = true;
        if (GameManager.Instance.CheckInsideCamera((enemyController).transform))
        {
            enemyController.IsInSideCamera = true;
        }
    }
    public override void OnWeaponRunning()
    {
        if (IsHoldingFire)
            return;
        if (!IsReadyToShoot())
            return;
        // Holds fire for the whole zoom-in phase.
        if (_IsZoom)
            return;
        if (_enableShot)
        {
            StartCoroutine(ShotBehaviour());
        }
    }
    public override void OnRunning()
    {
        base.OnRunning();
        Zoom();
    }
    IEnumerator ShotBehaviour()
    {
        _enableShot = false;
        yield return Yielders.Get(_delay);
        // The lead-in applies only once, so later volleys fire part 0 as soon as the previous
        // cycle ends.
        _delay = 0f;
        m_MainParts[0].Fire();
        yield return Yielders.Get(_TimeAttack1);
        m_MainParts[1].Fire();
        m_MainParts[2].Fire();
        // Example with speeds 4 and 2: the first cycle takes 0.5 + 4 + 2 + 1 = 7.5 s, and later
        // cycles take 7 s.
        yield return Yielders.Get(_TimeAttack2 + _FireRate);
        _enableShot = true;
    }
}
