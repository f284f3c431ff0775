/*
 * Runs a boss with four weapon pairs and a fifth animated gun, opened in stages. The boss flies in
 * to 8 units above the camera centre and opens weapons 1 and 3. When a weapon 1 part is destroyed,
 * weapons 2 and 4 open. Each open pair fires on its own timer in AttackBehavior. Once both parts
 * of weapons 1, 2 and 4 are destroyed, CheckBossDead sets _IsMoveOut. OnRunning then moves the
 * boss to just above the camera centre and opens weapon 5, whose animation spawns a separate
 * enemy. After that the boss leaves downward and goes back to the pool. Each weapon part has its
 * own HP, taken as a share of the boss's max HP.
 */
using Spine.Unity;
using System.Collections;
using UnityEngine;

public class Boss7 : Boss
{
    public Boss7_Weapon1[] _Weapon1;
    public Boss7_Weapon2[] _Weapon2;
    public Boss7_Weapon3[] _Weapon3;
    public Boss7_Weapon4[] _Weapon4;
    public SkeletonAnimation _Weapon5SkeletonAnimation;

    /// <summary>
    /// Firing intervals, one per pair, each read from the pair's first weapon in InitWeaponPart.
    /// </summary>
    private float _TimeAttack1;
    private float _TimeAttack2;
    private float _TimeAttack3;
    private float _TimeAttack4;

    /// <summary>
    /// Seconds gathered toward each interval. They only grow while the matching _IsOpenWeapon flag
    /// is set.
    /// </summary>
    private float _CountDownTime1;
    private float _CountDownTime2;
    private float _CountDownTime3;
    private float _CountDownTime4;

    /// <summary>
    /// Set by the weapons' _OpenWeaponDone callbacks. These flags gate the timers and stop weapons
    /// 2 and 4 from being opened twice.
    /// </summary>
    public bool _IsOpenWeapon1;
    public bool _IsOpenWeapon2;
    public bool _IsOpenWeapon3;
    public bool _IsOpenWeapon4;
    public bool _IsOpenWeapon5;
    /// <summary>
    /// Once true, the boss stops attacking and OnRunning takes over movement.
    /// </summary>
    private bool _IsMoveOut;

    private void Awake()
    {
        Init();
        GetFSM().ChangeState(CharacterWaitState.Instance);
        IsHideOnRadar = true;
    }

    public override void Battlecry()
    {
        base.Battlecry();
        _IsMoveOut = false;
        m_Collider.enabled = false;
        GetFSM().ChangeState(CharacterAppearState.Instance);
    }

    public override void InitWeaponPart(PartInfo[] partInfos, int level)
    {
        base.InitWeaponPart(partInfos, level);
        // Each array needs at least one entry here, and the Open and Attack loops below use
        // exactly two per pair.
        _TimeAttack1 = _Weapon1[0].GetAttackSpeed();
        _TimeAttack2 = _Weapon2[0].GetAttackSpeed();
        _TimeAttack3 = _Weapon3[0].GetAttackSpeed();
        _TimeAttack4 = _Weapon4[0].GetAttackSpeed();
    }

    public override void OnStartAppear()
    {
        base.OnStartAppear();
        // Set after the base call, so this 20-unit upward offset is the value left in place.
        m_AppearingOffsetPos = new Vector3(0f, 20f, 0f);
    }

    private IEnumerator OnShakingCam()
    {
        yield return Yielders.Get(1f);
        GameManager.Instance.ShakeCamera(0.2f);
    }

    public override void OnAppearing()
    {
        IngameEntityManager.Instance.SendMessageToAllEnemy(new Telegram(0, -1, -1, MessageTypes.Msg_MoveOut, null, Vector3.zero));
        transform.localScale = new Vector3(1, 1, 1);
        // The camera position carries its own z, so z is reset below to keep the target on the
        // play plane.
        Vector3 sceneCenter = GameManager.Instance.GetMainCamera().transform.position;

        m_MovingTargetPos = sceneCenter + new Vector3(0f, 8f, 0);
        m_MovingTargetPos.z = 0;
        var velocity = moveToTarget(m_MovingTargetPos);
        transform.position += velocity;

        
        // Arrival needs an exact match with the target. Weapons 1 and 3 open only at this point,
        // and the boss leaves the appear state.
        if (m_MovingTargetPos == transform.position)
        {
            IsHoldingFire = false;
            GetFSM().ChangeState(CharacterWaitState.Instance);
            OpenWeapon1();
            OpenWeapon3();
        }
    }

    public override void OnWeaponRunning()
    {
        if (IsHoldingFire)
        {
            return;
        }
        if (_IsMoveOut)
        {
            return;
        }
        AttackBehavior();
    }

    public override void OnRunning()
    {
        base.OnRunning();
        if (!_IsMoveOut)
        {
            return;
        }
        if (!_IsOpenWeapon5)
        {
            // First phase of the exit: move to 1 unit above the camera centre, then open weapon 5
            // there.
            Vector2 sceneCenter = GameManager.Instance.GetMainCamera().transform.position;
            m_MovingTargetPos = sceneCenter + new Vector2(0f, 1f);
            m_MovingTargetPos.z = 0;
            var velocity = moveToTarget(m_MovingTargetPos);
            transform.position += velocity;

            if(m_MovingTargetPos == transform.position)
            {
                OpenWeapon5();
            }

        }
        else
        {
            Vector2 sceneCenter = GameManager.Instance.GetMainCamera().transform.position;
            // Second phase: head 20 units below the camera centre, then reset and return to the
            // pool.
            m_MovingTargetPos = sceneCenter - new Vector2(0f, 20f);
            m_MovingTargetPos.z = 0;
            var velocity = MoveOut(m_MovingTargetPos);
            transform.position += velocity;
            if (m_MovingTargetPos == transform.position)
            {
                Reset();
                SpriteManager.Instance.DespawnPool(gameObject);
                _IsMoveOut = false;
            }
        }
    }

    /// <summary>
    /// Like a move step, but at m_MaxSpeed + 1 and with no acceleration. The step is clamped to the
    /// remaining distance so the boss lands exactly on the target and the equality checks in
    /// OnRunning can succeed. Example: speed 5 and dt 0.02 give a step of 0.1; with 0.05 left, the
    /// step becomes 0.05.
    /// </summary>
    public Vector3 MoveOut(Vector3 target)
    {
        float time = Time.deltaTime;
        Vector3 pos = transform.position;
        Vector3 direction = target - transform.position;
        // m_Direction and m_Speed are also stored on the boss as a side effect.
        m_Direction = direction.normalized;
        m_Speed = m_MaxSpeed + 1f;

        float distanceChange = m_Speed * time;
        float distanceToTarget = direction.magnitude;
        if (distanceChange > distanceToTarget)
        {
            distanceChange = distanceToTarget;
        }
        Vector3 velocity = direction.normalized * distanceChange;
        return velocity;
    }

    /// <summary>
    /// A timer only gathers time while its weapon is open, but every timer is tested on each call.
    /// A pair that has not opened stays below its interval because it starts from 0 or from a
    /// preset fraction of it.
    /// </summary>
    private void AttackBehavior()
    {
        if (_IsOpenWeapon1)
        {
            _CountDownTime1 += Time.deltaTime;
        }
        if (_IsOpenWeapon2)
        {
            _CountDownTime2 += Time.deltaTime;
        }
        if (_IsOpenWeapon3)
        {
            _CountDownTime3 += Time.deltaTime;
        }
        if (_IsOpenWeapon4)
        {
            _CountDownTime4 += Time.deltaTime;
        }
        if (_CountDownTime1 >= _TimeAttack1)
        {
            _CountDownTime1 = 0;
            Weapon1Attack();
        }
        if (_CountDownTime2 >= _TimeAttack2)
        {
            _CountDownTime2 = 0;
            Weapon2Attack();
        }
        if (_CountDownTime3 >= _TimeAttack3)
        {
            _CountDownTime3 = 0;
            Weapon3Attack();
        }
        if (_CountDownTime4 >= _TimeAttack4)
        {
            _CountDownTime4 = 0;
            Weapon4Attack();
        }
    }

    private void OpenWeapon1()
    {
        // Starting at 80% makes the first weapon 1 volley come after 20% of the interval.
        _CountDownTime1 = _TimeAttack1 * 0.8f;
        for (int i = 0; i < 2; i++)
        {
            // The handlers are attached before Open because Open raises _OpenWeaponDone straight
            // away. Attached later, the flag would never be set.
            _Weapon1[i]._OpenWeaponDone += () =>
            {
                _IsOpenWeapon1 = true;
            };
            _Weapon1[i].Open();
            // Each weapon 1 part gets 15% of the boss HP; with 1000 max HP that is 150. The cast
            // drops any fraction.
            float ratio = m_MaxHp * 15f / 100f;
            _Weapon1[i].ActiveStandalone((int)ratio);
            GameObject hpObj = GameManager.Instance.m_HpBarManager.PullHpBar(CharacterSize.MEDIUM);
            _Weapon1[i].m_HpBar = hpObj.GetComponent<HPBar>();
            // Each weapon 1 part that falls runs this handler. Boss7_Weapon2.Open raises its
            // callback straight away, so _IsOpenWeapon2 is already true when the second part falls
            // and OpenWeapon2 does not run again. _IsOpenWeapon4 likewise depends on when
            // Boss7_Weapon4 raises its callback.
            _Weapon1[i].onDestroyEvent += () =>
            {
                Weapon1Destroyed();
                if (!_IsOpenWeapon2)
                {
                    OpenWeapon2();
                }
                if (!_IsOpenWeapon4)
                {
                    OpenWeapon4();
                }
            };
        }
    }

    private void Weapon1Destroyed()
    {
        CheckBossDead();
    }

    private void Weapon1Attack()
    {
        for (int i = 0; i < 2; i++)
        {
            // A destroyed part is skipped, and the other one keeps firing.
            if (!_Weapon1[i].IsDestroyed())
            {
                _Weapon1[i].Fire();
            }
        }
    }

    public void OpenWeapon2()
    {
        // Starting at half the interval makes the first volley come halfway through it.
        _CountDownTime2 = _TimeAttack2 * 0.5f;
        for (int i = 0; i < 2; i++)
        {
            _Weapon2[i]._OpenWeaponDone += () =>
            {
                _IsOpenWeapon2 = true;
            };
            _Weapon2[i].Open();
            // Integer math truncates: with 1234 max HP each part gets 123.
            int ratio = m_MaxHp * 10 / 100;
            _Weapon2[i].ActiveStandalone(ratio);
            GameObject hpObj = GameManager.Instance.m_HpBarManager.PullHpBar(CharacterSize.MEDIUM);
            _Weapon2[i].m_HpBar = hpObj.GetComponent<HPBar>();
            _Weapon2[i].onDestroyEvent += () =>
            {
                Weapon2Destroyed();
            };
        }
    }

    private void Weapon2Attack()
    {
        for (int i = 0; i < 2; i++)
        {
            if (!_Weapon2[i].IsDestroyed())
            {
                _Weapon2[i].Fire();
            }
        }
    }

    private void Weapon2Destroyed()
    {
        // Each weapon 2 part lost makes the pair fire 10% faster: 2 s becomes 1.8 s.
        _TimeAttack2 *= 0.9f;
        CheckBossDead();
    }

    /// <summary>
    /// No countdown preset here, so the first weapon 3 volley waits the full interval from wherever
    /// _CountDownTime3 stands.
    /// </summary>
    public void OpenWeapon3()
    {
        for (int i = 0; i < 2; i++)
        {
            _Weapon3[i]._OpenWeaponDone += () =>
            {
                _IsOpenWeapon3 = true;
            };
            _Weapon3[i].Open();
            // Weapon 3 parts get 5% of the boss HP each.
            int ratio = m_MaxHp * 5 / 100;
            _Weapon3[i].ActiveStandalone(ratio);
            GameObject hpObj = GameManager.Instance.m_HpBarManager.PullHpBar(CharacterSize.MEDIUM);
            _Weapon3[i].m_HpBar = hpObj.GetComponent<HPBar>();
            _Weapon3[i].onDestroyEvent += () =>
            {
                Weapon3Destroyed();
            };
        }
    }

    private void Weapon3Attack()
    {
        for (int i = 0; i < 2; i++)
        {
            if (!_Weapon3[i].IsDestroyed())
            {
                _Weapon3[i].Fire();
            }
        }
    }

    private void Weapon3Destroyed()
    {
        // Weapon 3 is not part of the test in CheckBossDead, so losing it only re-runs that check.
        CheckBossDead();
    }

    public void OpenWeapon4()
    {
        _CountDownTime4 = _TimeAttack4 * 0.5f;
        for (int i = 0; i < 2; i++)
        {
            _Weapon4[i]._OpenWeaponDone += () =>
            {
                _IsOpenWeapon4 = true;
            };
            _Weapon4[i].Open();
            int ratio = m_MaxHp * 10 / 100;
            _Weapon4[i].ActiveStandalone(ratio);
            // The collider is turned off after Open, so this setting is the one left in place.
            _Weapon4[i].m_Collider.enabled = false;
            GameObject hpObj = GameManager.Instance.m_HpBarManager.PullHpBar(CharacterSize.MEDIUM);
            _Weapon4[i].m_HpBar = hpObj.GetComponent<HPBar>();
            _Weapon4[i].onDestroyEvent += () =>
            {
                Weapon4Destroyed();
            };
        }
    }

    private void Weapon4Attack()
    {
        for (int i = 0; i < 2; i++)
        {
            if (!_Weapon4[i].IsDestroyed())
            {
                _Weapon4[i].Fire();
            }
        }
    }

    private void Weapon4Destroyed()
    {
        // Each weapon 4 part lost cuts its interval by 40%: 2 s becomes 1.2 s.
        _TimeAttack4 *= 0.6f;
        CheckBossDead();
    }

    public void OpenWeapon5()
    {
        // The flag is set first, so the next OnRunning call already takes the exit branch while
        // the animation plays.
        _IsOpenWeapon5 = true;
        _Weapon5SkeletonAnimation.state.SetAnimation(0, "1 to 2", false);
        // Complete fires when any entry on this state ends; OpenDone removes itself so it runs
        // only once.
        _Weapon5SkeletonAnimation.state.Complete += OpenDone;
    }

    private void OpenDone(Spine.TrackEntry trackEntry)
    {
        // The animated gun is hidden and replaced at the same spot by a pooled enemy, built from
        // enemy ID 154 at level 1.
        _Weapon5SkeletonAnimation.gameObject.SetActive(false);
        InstanceChil(_Weapon5SkeletonAnimation.transform.position, "Boss7_Gun5", 154, 1);
        _Weapon5SkeletonAnimation.state.Complete -= OpenDone;
    }

    /// <summary>
    /// Spawns a pooled enemy and sets it up in order: character info, weapon parts from the info's
    /// weapon IDs, specification, bullet info, drops, then Battlecry. The spawned object's
    /// Character must also be an Enemy for the cast.
    /// </summary>
    private void InstanceChil(Vector3 pos, string name, int m_ID, int m_Level)
    {
        GameObject go = SpriteManager.Instance.SpawnPool(name);
        go.transform.position = pos;
        go.transform.localScale = new Vector3(1, 1, 1);
        go.transform.localEulerAngles = new Vector3(0, 0, 0);
        Character ch = go.GetComponent<Character>();
        ch.RegisterInScene();
        Enemy en = (Enemy)ch;
        // Kept false so this spawned enemy is not treated as the last enemy.
        en.IsLastEnemy = false;
        CharacterInfo info = GameManager.Instance.GetGameData().GetEnemyInfo(m_ID);
        PartInfo[] partInfos = new PartInfo[info.weapons.Count];
        for (int i = 0, _size = info.weapons.Count; i < _size; i++)
        {
            PartInfo partInfo = GameManager.Instance.GetGameData().GetPartInfo(info.weapons[i], PartType.MAIN);
            partInfos[i] = partInfo;
        }
        ch.InitCharacterInfo(info);
        ch.InitWeaponPart(partInfos, m_Level);
        int _maxhp = GameManager.Instance.GetGameData().GetEnemyHP(info, m_Level);
        int _hp = 0;
        ch.m_DropMatchID = m_ID;
        ch.InitSpecification(_maxhp, _hp, info.speed, info.maxSpeed, info.acceleration, m_Level);
        //Set the bullet infomation
        ch.InitWeaponBulletInfo();
        //drop
        ch.InitDrop(info.deadDropRate, info.damagedDropRate, info.goldEarn);
        ch.Battlecry();
        ch.IsInSideCamera = true;
        if (GameManager.Instance.CheckInsideCamera(ch.transform))
        {
            ch.IsInSideCamera = true;
        }
    }

    private void CheckBossDead()
    {
        // Returns as soon as any part of weapon 1, 2 or 4 still stands. Only when all six are
        // destroyed does the boss switch to its exit.
        for (int i = 0; i < 2; i++)
        {
            if (!_Weapon1[i].IsDestroyed())
            {
                return;
            }
            if (!_Weapon2[i].IsDestroyed())
            {
                return;
            }
            if (!_Weapon4[i].IsDestroyed())
            {
                return;
            }
        }
        GetFSM().ChangeState(CharacterWaitState.Instance);
        _IsMoveOut = true;
    }

}
