/*
 * Runs a multi-part boss fight in which the boss body only moves and separate weapon parts, each
 * with its own HP bar, do the shooting and take the damage. Battlecry picks a movement path and
 * enters the appear state. OnAppearing then brings the boss to its spot and opens weapons 1, 2 and
 * 3. AttackBehavior fires each weapon group on its own timer. Destroying weapon 1, or both weapon
 * 3 parts, opens the cover, which starts the weapon 4 parts one after another. Destruction
 * callbacks count parts, and the boss switches to its dead state when the count reaches 11.
 */
using UnityEngine;
using DG.Tweening;


public class Boss9 : Boss
{
    public Boss9Weapon1 _Boss9Weapon1;
    /// <summary>
    /// The weapon 2 parts are opened, fired and timed as one group that shares one interval and one
    /// countdown.
    /// </summary>
    public Boss9Weapon2[] _Boss9Weapons2;
    public Boss9Weapon3 _Boss9Weapon3_1;
    public Boss9Weapon3_2 _Boss9Weapon3_2;
    /// <summary>
    /// The weapon 4 parts are used one at a time in array order, starting with the one at
    /// _IndexWeapon4.
    /// </summary>
    public Boss9Weapon4[] _Boss9Weapons4;

    public Spine.Unity.SkeletonAnimation _Cover1;
    public Spine.Unity.SkeletonAnimation _Cover2;

    public DOTweenPath[] paths;

    /// <summary>
    /// Attack intervals in seconds, read from each weapon's GetAttackSpeed once the boss arrives,
    /// and shortened later when parts are destroyed.
    /// </summary>
    float _TimeAttack3_1;
    float _TimeAttack3_2;
    float _TimeAttack2;
    float _TimeAttack1;
    float _TimeAttack4 = 3f;

    /// <summary>
    /// Seconds since each group last fired. A countdown only grows while its _IsOpenWeapon flag is
    /// set.
    /// </summary>
    float _CountDownTime1;
    float _CountDownTime2;
    float _CountDownTime3_1;
    float _CountDownTime3_2;
    float _CountDownTime4;

    bool _EnableAttack = true;
    bool _IsOpenWeapon1;
    bool _IsOpenWeapon2;
    bool _IsOpenWeapon3_1;
    bool _IsOpenWeapon3_2;
    bool _IsOpenWeapon4;
    /// <summary>
    /// Makes sure the cover opens only once, since either weapon 1 or the weapon 3 pair can open
    /// it.
    /// </summary>
    bool _IsCoverOpened;

    /// <summary>
    /// Counts destroyed weapon parts and is compared with the death threshold in CheckBossDead.
    /// </summary>
    int _CountWeaponDestroy;
    int _IndexWeapon4;

    public void UpdateBoss()
    {
        if (ProfileManager.Instance.GetMyProfile().GetCurrentPlayMode() == PlayMode.PM_BOSS_EVENT)
        {
            PhotonBossEventManager.Instance.SetBossInfo(this);
        }
    }

    void Awake()
    {
        Init();
        GetFSM().ChangeState(CharacterWaitState.Instance);
        GameManager.Instance.SetActiveWinDetectingCollider(false);

        // Start raises this event in boss event mode, so in that mode the boss registers itself
        // with PhotonBossEventManager.
        EventManager.StartListening("UpdateBoss", delegate ()
        {
            this.UpdateBoss();
        });
    }

    void Start()
    {
        if (ProfileManager.Instance.GetMyProfile().GetCurrentPlayMode() == PlayMode.PM_BOSS_EVENT)
        {
            EventManager.TriggerEvent("UpdateBoss");
        }
    }

    public override void Battlecry()
    {
        base.Battlecry();
        _CountWeaponDestroy = 0;
        IsHoldingFire = true;
        _EnableAttack = true;
        SetMovePath(true);

        float mCurPosY = GameManager.Instance.GetMainCamera().transform.position.y;
        // The path prefab is copied to the origin offset by its local position, so that its tween
        // can be sampled into 10-subdivision draw points. The copy is destroyed at once, and only
        // the sampled points are passed on.
        int indexRand = Random.Range(0, paths.Length);
        Transform mPath = Instantiate(paths[indexRand].transform, Vector3.zero + paths[indexRand].transform.localPosition, Quaternion.identity) as Transform;
        Vector3[] mMovePath = mPath.GetComponent<DOTweenPath>().GetTween().PathGetDrawPoints(10);
        Destroy(mPath.gameObject);
        OnMovePathSetup(mCurPosY, mMovePath, false);
        // The body collider stays off, and damage goes to the weapon parts instead.
        m_Collider.enabled = false;
        GetFSM().ChangeState(CharacterAppearState.Instance);
    }

    public override void OnAppearing()
    {
        //To make sure all the enemies still in the scene remove theme.
        IngameEntityManager.Instance.SendMessageToAllEnemy(new Telegram(0.0f, -1, -1, MessageTypes.Msg_MoveOut, null, Vector3.zero));
        transform.localScale = new Vector3(1f, 1f, 1f);
        Vector3 camPos = GameManager.Instance.GetMainCamera().transform.position;
        m_MovingTargetPos = camPos + new Vector3(0f, 5f, 0f);
        m_MovingTargetPos.z = 0f;
        // The boss moves toward a point 5 units above the camera, at z 0. Until it arrives, each
        // call moves it one step.
        Vector3 movingSpeed = moveToTarget(m_MovingTargetPos);
        transform.position += movingSpeed;

        // Fighting starts only once the boss has reached the target. Switching to the move-path
        // state stops this method from being called again, so the weapons are not opened twice.
        if (m_MovingTargetPos == transform.position)
        {
            IsHoldingFire = false;
            _IndexWeapon4 = 0;
            GetFSM().ChangeState(CharacterMovePathState.Instance);
            _TimeAttack1 = _Boss9Weapon1.GetAttackSpeed();
            _TimeAttack2 = _Boss9Weapons2[0].GetAttackSpeed();
            _TimeAttack3_1 = _Boss9Weapon3_1.GetAttackSpeed();
            _TimeAttack3_2 = _Boss9Weapon3_2.GetAttackSpeed();
            _TimeAttack4 = _Boss9Weapons4[_IndexWeapon4].GetAttackSpeed();

            Weapon1Open();
            Weapon2Open();
            Weapon3Open();
        }
    }

    public override void OnWeaponRunning()
    {
        if (IsHoldingFire)
        {
            return;
        }

        Transform mCam = GameManager.Instance.GetMainCamera().transform;
        // The boss holds fire while it is more than 6 units above the camera.
        if (transform.position.y > (mCam.position.y + 6.0f))
        {
            return;
        }

        AttackBehavior();
    }

    private void AttackBehavior()
    {
        if (_IsOpenWeapon1) _CountDownTime1 += Time.deltaTime;
        if (_IsOpenWeapon2) _CountDownTime2 += Time.deltaTime;
        if (_IsOpenWeapon3_1) _CountDownTime3_1 += Time.deltaTime;
        if (_IsOpenWeapon3_2) _CountDownTime3_2 += Time.deltaTime;
        if (_IsOpenWeapon4) _CountDownTime4 += Time.deltaTime;

        // A countdown can reach its interval in the same frame a flag is set. When a timer fires,
        // it restarts from zero rather than keeping any overshoot.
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

        if (_CountDownTime3_1 >= _TimeAttack3_1)
        {
            _CountDownTime3_1 = 0;
            Weapon3_1Attack();
        }

        if (_CountDownTime3_2 >= _TimeAttack3_2)
        {
            _CountDownTime3_2 = 0;
            Weapon3_2Attack();
        }

        if (_CountDownTime4 >= _TimeAttack4)
        {
            _CountDownTime4 = 0;
            Weapon4Attack();
        }
    }

    private void Weapon1Open()
    {
        // The countdown starts half full, so the first shot comes sooner. For example, an interval
        // of 2 seconds gives a first shot 1 second after the weapon finishes opening.
        _CountDownTime1 = _TimeAttack1 * 0.5f;
        _Boss9Weapon1._OpenWeaponDone += delegate ()
        {
            _IsOpenWeapon1 = true;
        };

        _Boss9Weapon1.Open();
        // The HP is a share of the boss's max HP, cut down to an int. With m_MaxHp 1000, weapon 1
        // gets 400, each weapon 2 and weapon 3 part gets 150, and each weapon 4 part gets 70.
        float hp = m_MaxHp * 40f / 100f;
        _Boss9Weapon1.ActiveStandalone((int)hp);
        GameObject bar = GameManager.Instance.m_HpBarManager.PullHpBar(CharacterSize.MEDIUM);
        _Boss9Weapon1.m_HpBar = bar.GetComponent<HPBar>();
        _Boss9Weapon1.onDestroyEvent += delegate ()
        {
            Weapon1Destroyed();
        };
    }

    private void Weapon1Attack()
    {
        if (!_Boss9Weapon1.IsDestroyed())
        {
            _Boss9Weapon1.Fire();
        }
    }

    private void Weapon1Destroyed()
    {
        // Losing weapon1 opens the cover unless it is already opened.
        if (!_IsCoverOpened)
        {
            OpenCover();
        }
        _CountWeaponDestroy++;
        CheckBossDead();
    }

    private void Weapon2Open()
    {
        for (int i = 0; i < _Boss9Weapons2.Length; i++)
        {
            _Boss9Weapons2[i]._OpenWeaponDone += delegate ()
            {
                _IsOpenWeapon2 = true;
            };

            _Boss9Weapons2[i].Open();
            float hp = m_MaxHp * 15f / 100f;
            _Boss9Weapons2[i].ActiveStandalone((int)hp);
            GameObject bar = GameManager.Instance.m_HpBarManager.PullHpBar(CharacterSize.MEDIUM);
            _Boss9Weapons2[i].m_HpBar = bar.GetComponent<HPBar>();
            _Boss9Weapons2[i].onDestroyEvent += delegate ()
            {
                Weapon2Destroyed();
            };
        }
    }

    private void Weapon2Attack()
    {
        for (int i = 0; i < _Boss9Weapons2.Length; i++)
        {
            if (!_Boss9Weapons2[i].IsDestroyed())
            {
                _Boss9Weapons2[i].Fire();
            }
        }
    }

    private void Weapon2Destroyed()
    {
        // Each destroyed weapon 2 part speeds up the surviving group. For example, an interval of
        // 2 seconds becomes 1.6, then 1.28.
        _TimeAttack2 *= 0.8f;
        _CountWeaponDestroy++;
        CheckBossDead();
    }

    private void Weapon3Open()
    {
        _CountDownTime3_1 = _TimeAttack3_1 * 0.8f;
        _Boss9Weapon3_1._OpenWeaponDone += delegate ()
        {
            _IsOpenWeapon3_1 = true;
        };

        _Boss9Weapon3_1.Open();
        float hp = m_MaxHp * 15f / 100f;
        _Boss9Weapon3_1.ActiveStandalone((int)hp);
        GameObject bar = GameManager.Instance.m_HpBarManager.PullHpBar(CharacterSize.MEDIUM);
        _Boss9Weapon3_1.m_HpBar = bar.GetComponent<HPBar>();
        _Boss9Weapon3_1.onDestroyEvent += delegate ()
        {
            // Losing part 3_1 makes part 3_2 fire faster, before the shared weapon 3 handling
            // runs.
            _TimeAttack3_2 *= 0.8f;
            Weapon3Destroyed();
        };

        _Boss9Weapon3_2._OpenWeaponDone += delegate ()
        {
            _IsOpenWeapon3_2 = true;
        };

        _Boss9Weapon3_2.Open();
        float hp1 = m_MaxHp * 15f / 100f;
        _Boss9Weapon3_2.ActiveStandalone((int)hp1);
        GameObject bar1 = GameManager.Instance.m_HpBarManager.PullHpBar(CharacterSize.MEDIUM);
        _Boss9Weapon3_2.m_HpBar = bar1.GetComponent<HPBar>();
        _Boss9Weapon3_2.onDestroyEvent += delegate ()
        {
            Weapon3Destroyed();
        };
    }

    private void Weapon3_1Attack()
    {
        if (!_Boss9Weapon3_1.IsDestroyed())
        {
            _Boss9Weapon3_1.Fire();
        }
    }

    private void Weapon3_2Attack()
    {
        if (!_Boss9Weapon3_2.IsDestroyed())
        {
            _Boss9Weapon3_2.Fire();
        }
    }

    private void Weapon3Destroyed()
    {
        _CountWeaponDestroy++;
        // The extra weapon 2 speed-up and the cover opening happen only on a call that finds both
        // weapon 3 parts destroyed.
        if (_Boss9Weapon3_1.IsDestroyed() && _Boss9Weapon3_2.IsDestroyed())
        {
            _TimeAttack2 *= 0.7f;
        }
        // The cover is opened once, from here or from weapon1.
        if (_Boss9Weapon3_1.IsDestroyed() && _Boss9Weapon3_2.IsDestroyed() && !_IsCoverOpened)
        {
            OpenCover();
        }
        CheckBossDead();
    }

    public void OpenCover()
    {
        _IsCoverOpened = true;
        _Cover1.state.SetAnimation(0, "open", false);
        _Cover2.state.SetAnimation(0, "open", false);
        // The Complete handler removes itself in OpenCoverDone, so it runs once per opening.
        _Cover2.state.Complete += OpenCoverDone;
    }

    void OpenCoverDone(Spine.TrackEntry trackEntry)
    {
        _Cover1.state.SetAnimation(0, "idle2", true);
        _Cover2.state.SetAnimation(0, "idle2", true);
        _Cover2.state.Complete -= OpenCoverDone;
        Weapon4Open();
    }

    private void Weapon4Open()
    {      
        // Each weapon 4 part starts with its countdown at 80 percent of its own interval. This
        // restarts the shared countdown for every new part.
        _CountDownTime4 = _TimeAttack4 * 0.8f;
        _Boss9Weapons4[_IndexWeapon4]._OpenWeaponDone += delegate ()
        {
            _IsOpenWeapon4 = true;
        };

        _Boss9Weapons4[_IndexWeapon4].Open();
        float hp = m_MaxHp * 7f / 100f;
        _Boss9Weapons4[_IndexWeapon4].ActiveStandalone((int)hp);
        GameObject bar = GameManager.Instance.m_HpBarManager.PullHpBar(CharacterSize.MEDIUM);
        _Boss9Weapons4[_IndexWeapon4].m_HpBar = bar.GetComponent<HPBar>();
        _Boss9Weapons4[_IndexWeapon4].onDestroyEvent += delegate ()
        {
            Weapon4Destroyed();
        };
    }

    private void Weapon4Attack()
    {
        // After the last weapon 4 part is destroyed, the index runs past the array and firing
        // stops for this group.
        if (_IndexWeapon4 >= _Boss9Weapons4.Length)
        {
            return;
        }
        if (!_Boss9Weapons4[_IndexWeapon4].IsDestroyed())
        {
            _Boss9Weapons4[_IndexWeapon4].Fire();
        }
    }

    private void Weapon4Destroyed()
    {
        // Moving the index forward makes the next part the active one, which takes its own attack
        // speed and opens at once.
        _IndexWeapon4++;

        if (_IndexWeapon4 < _Boss9Weapons4.Length)
        {           
            _TimeAttack4 = _Boss9Weapons4[_IndexWeapon4].GetAttackSpeed();
            Weapon4Open();
        }

        _CountWeaponDestroy++;
        CheckBossDead();
    }

    private void CheckBossDead()
    {
        // The fight ends only when the count equals exactly 11 destroyed parts.
        if (_CountWeaponDestroy == 11)
        {
            _EnableAttack = false;
            GetFSM().ChangeState(CharacterDeadState.Instance);
        }
    }
}
