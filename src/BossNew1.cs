/*
 * Runs a two-phase boss built from six weapon parts. Battlecry resets state and starts the entry
 * path. OnAppearing moves the boss to 6 units above the camera and opens phase one: weapon 1 and
 * the pair of weapon 2s. Each opened part gets its own HP and HP bar and reports back through
 * open-done and destroy callbacks, which set the per-weapon flags that AttackBehavior reads. When
 * weapon 1 and both weapon 2s are gone, weapon 3 and the two weapon 4s open, and the boss enters
 * its dead state once six destructions are counted.
 */
using DG.Tweening;
using UnityEngine;

public class BossNew1 : Boss
{
    public BossNew1Weapon1 _BossNew1Weapon1;

    public BossNew1Weapon2 _BossNew1Weapon2_1;
    public BossNew1Weapon2 _BossNew1Weapon2_2;

    public BossNew1Weapon3 _BossNew1Weapon3;

    public BossNew1Weapon4 _BossNew1Weapon4_1;
    public BossNew1Weapon4 _BossNew1Weapon4_2;

    public DOTweenPath[] paths;

    /// <summary>
    /// Per-weapon fire intervals are read from each part's attack speed in Battlecry. Those for
    /// weapon 2 and the weapon 4s are shortened as parts are destroyed.
    /// </summary>
    private float _TimeAttack4_1;
    private float _TimeAttack4_2;
    private float _TimeAttack3;
    private float _TimeAttack2;
    private float _TimeAttack1;

    /// <summary>
    /// Seconds accumulated toward each weapon's next shot, reset to 0 after each shot.
    /// </summary>
    private float _CountDownTime1;
    private float _CountDownTime2;
    private float _CountDownTime3;
    private float _CountDownTime4_1;
    private float _CountDownTime4_2;

    /// <summary>
    /// Set only by a part's open-done callback and cleared by its destroy handler. AttackBehavior
    /// ticks a weapon only while its flag is set.
    /// </summary>
    private bool _IsOpenWeapon1;
    private bool _IsOpenWeapon2;
    private bool _IsOpenWeapon3;
    private bool _IsOpenWeapon4_1;
    private bool _IsOpenWeapon4_2;

    /// <summary>
    /// Incremented once per destroy event, and CheckBossDead ends the fight at six.
    /// </summary>
    private int _CountWeaponDestroy;

    void Awake()
    {
        Init();

        GetFSM().ChangeState(CharacterWaitState.Instance);
        GameManager.Instance.SetActiveWinDetectingCollider(false);
    }

    public override void Battlecry()
    {
        base.Battlecry();

        // All flags and the destroy count start cleared, and parts start firing only after their
        // open callbacks run.
        _CountWeaponDestroy = 0;
        _IsOpenWeapon1 = false;
        _IsOpenWeapon2 = false;
        _IsOpenWeapon3 = false;
        _IsOpenWeapon4_1 = false;
        _IsOpenWeapon4_2 = false;

        _TimeAttack1 = _BossNew1Weapon1.GetAttackSpeed();
        // Both weapon 2 parts share one interval, taken from the first part of the pair.
        _TimeAttack2 = _BossNew1Weapon2_1.GetAttackSpeed();
        _TimeAttack3 = _BossNew1Weapon3.GetAttackSpeed();
        _TimeAttack4_1 = _BossNew1Weapon4_1.GetAttackSpeed();
        _TimeAttack4_2 = _BossNew1Weapon4_2.GetAttackSpeed();

        IsHoldingFire = true;
        SetMovePath(true);
        transform.localScale = new Vector3(1, 1, 1);

        float camTop = Camera.main.transform.position.y;

        int indexPath = Random.Range(0, paths.Length);
        // A temporary copy of a random path is instantiated only to sample its tween points and is
        // destroyed straight after. The points and the camera's y go to OnMovePathSetup.
        Transform path2d = GameObject.Instantiate<Transform>(paths[indexPath].transform, Vector3.zero + paths[indexPath].transform.localPosition, Quaternion.identity);

        Vector3[] pp = path2d.GetComponent<DOTweenPath>().GetTween().PathGetDrawPoints(10);
        UnityEngine.Object.Destroy(path2d.gameObject);

        OnMovePathSetup(camTop, pp, false);

        m_Collider.enabled = false;

        GetFSM().ChangeState(CharacterAppearState.Instance);
    }

    public override void OnAppearing()
    {
        IngameEntityManager.Instance.SendMessageToAllEnemy(new Telegram(0f, -1, -1, MessageTypes.Msg_MoveOut, null, Vector3.zero));

        Vector3 camPosition = Camera.main.transform.position;
        m_MovingTargetPos = camPosition + new Vector3(0, 6f, 0);
        m_MovingTargetPos.z = 0;

        var deltaPos = moveToTarget(m_MovingTargetPos);
        transform.position += deltaPos;

        // Exact arrival plus the IsHoldingFire check makes phase one open only once.
        if (m_MovingTargetPos == transform.position && IsHoldingFire)
        {
            IsHoldingFire = false;
            Weapon1Open();
            Weapon2Open();

            GetFSM().ChangeState(CharacterMovePathState.Instance);
        }
    }

    public override void OnWeaponRunning()
    {
        if (IsHoldingFire)
        {
            return;
        }

        Transform camPosition = Camera.main.transform;

        // Weapons hold fire while the boss is more than 8.5 units above the camera.
        if (transform.position.y > camPosition.position.y + 8.5f)
        {
            return;
        }

        AttackBehavior();
    }

    /// <summary>
    /// Each open weapon has its own timer. The timers run independently, so several weapons can
    /// fire on the same frame.
    /// </summary>
    void AttackBehavior()
    {
        if (_IsOpenWeapon1)
        {
            _CountDownTime1 += Time.deltaTime;
            if (_CountDownTime1 >= _TimeAttack1)
            {
                _CountDownTime1 = 0f;
                Weapon1Attack();
            }
        }

        if (_IsOpenWeapon2)
        {
            _CountDownTime2 += Time.deltaTime;
            if (_CountDownTime2 >= _TimeAttack2)
            {
                _CountDownTime2 = 0f;
                Weapon2Attack();
            }
        }

        if (_IsOpenWeapon3)
        {
            _CountDownTime3 += Time.deltaTime;
            if (_CountDownTime3 >= _TimeAttack3)
            {
                _CountDownTime3 = 0f;
                Weapon3Attack();
            }
        }

        if (_IsOpenWeapon4_1)
        {
            _CountDownTime4_1 += Time.deltaTime;
            if (_CountDownTime4_1 >= _TimeAttack4_1)
            {
                _CountDownTime4_1 = 0f;
                Weapon4_1Attack();
            }
        }

        if (_IsOpenWeapon4_2)
        {
            _CountDownTime4_2 += Time.deltaTime;
            if (_CountDownTime4_2 >= _TimeAttack4_2)
            {
                _CountDownTime4_2 = 0f;
                Weapon4_2Attack();
            }
        }
    }

    void Weapon1Open()
    {
        // The first shot comes after one fifth of the interval. For example, a 2.5 s interval
        // starts at 2.0 and fires 0.5 s after the flag is set.
        _CountDownTime1 = _TimeAttack1 * (4f / 5);
        // Weapon 1's Open calls this callback at once, so it can attack as soon as it opens.
        _BossNew1Weapon1._OpenWeaponDone += () => { _IsOpenWeapon1 = true; };
        _BossNew1Weapon1.Open();

        // Each part gets 20% of the boss's max HP, truncated. A max HP of 1234 gives 246.8, which
        // becomes 246.
        float hp = (m_MaxHp * 20) / 100f;
        _BossNew1Weapon1.ActiveStandalone((int)hp);
        var hpBar = GameManager.Instance.m_HpBarManager.PullHpBar(CharacterSize.MEDIUM);
        _BossNew1Weapon1.m_HpBar = hpBar.GetComponent<HPBar>();
        _BossNew1Weapon1.onDestroyEvent += () => { Weapon1Destroyed(); };
    }

    void Weapon1Attack()
    {
        if (!_BossNew1Weapon1.IsDestroyed())
            _BossNew1Weapon1.Fire();
    }

    void Weapon1Destroyed()
    {
        _CountWeaponDestroy++;
        _IsOpenWeapon1 = false;
        CheckOpenWeapon3();
        CheckBossDead();
    }

    void Weapon2Open()
    {
        // The countdown starts halfway, so the pair's first volley comes after half an interval.
        _CountDownTime2 = _TimeAttack2 * 0.5f;
        {
            // Either part of the pair opening sets the shared flag. Weapon 2's Open calls the
            // callback directly, so both parts are ready at once.
            _BossNew1Weapon2_1._OpenWeaponDone += () => { _IsOpenWeapon2 = true; };
            _BossNew1Weapon2_1.Open();

            float hp = (m_MaxHp * 20) / 100f;
            _BossNew1Weapon2_1.ActiveStandalone((int)hp);
            var hpBar = GameManager.Instance.m_HpBarManager.PullHpBar(CharacterSize.MEDIUM);
            _BossNew1Weapon2_1.m_HpBar = hpBar.GetComponent<HPBar>();
            _BossNew1Weapon2_1.onDestroyEvent += () => { Weapon2Destroyed(); };
        }

        {
            _BossNew1Weapon2_2._OpenWeaponDone += () => { _IsOpenWeapon2 = true; };
            _BossNew1Weapon2_2.Open();

            float hp = (m_MaxHp * 20) / 100f;
            _BossNew1Weapon2_2.ActiveStandalone((int)hp);
            var hpBar = GameManager.Instance.m_HpBarManager.PullHpBar(CharacterSize.MEDIUM);
            _BossNew1Weapon2_2.m_HpBar = hpBar.GetComponent<HPBar>();
            _BossNew1Weapon2_2.onDestroyEvent += () => { Weapon2Destroyed(); };
        }
    }

    void Weapon2Attack()
    {
        if (!_BossNew1Weapon2_1.IsDestroyed())
            _BossNew1Weapon2_1.Fire();

        if (!_BossNew1Weapon2_2.IsDestroyed())
            _BossNew1Weapon2_2.Fire();
    }

    void Weapon2Destroyed()
    {
        // The shared flag drops only when both parts are gone, but each loss shortens the pair's
        // interval by 20%: 2 s becomes 1.6 s after the first loss.
        if (_BossNew1Weapon2_1.IsDestroyed()
            && _BossNew1Weapon2_2.IsDestroyed())
        {
            _IsOpenWeapon2 = false;
        }

        _TimeAttack2 *= 0.8f;
        _CountWeaponDestroy++;
        CheckOpenWeapon3();
        CheckBossDead();
    }

    /// <summary>
    /// This is called from both phase-one destroy handlers, so whichever of the three parts dies
    /// last opens phase two.
    /// </summary>
    void CheckOpenWeapon3()
    {
        if (_BossNew1Weapon1.IsDestroyed()
           && _BossNew1Weapon2_1.IsDestroyed()
            && _BossNew1Weapon2_2.IsDestroyed())
        {
            Weapon3Open();
            Weapon4_1Open();
            Weapon4_2Open();
        }
    }

    void Weapon3Open()
    {
        // Weapon 3's timer starts at a fixed 0.4 s rather than at a fraction of its interval.
        _CountDownTime3 = 0.4f;

        // Weapon 3 becomes ready to attack only after its open animation raises a Complete event.
        _BossNew1Weapon3._OpenWeaponDone += () => { _IsOpenWeapon3 = true; };
        _BossNew1Weapon3.Open();

        float hp = (m_MaxHp * 20) / 100f;
        _BossNew1Weapon3.ActiveStandalone((int)hp);
        var hpBar = GameManager.Instance.m_HpBarManager.PullHpBar(CharacterSize.MEDIUM);
        _BossNew1Weapon3.m_HpBar = hpBar.GetComponent<HPBar>();
        _BossNew1Weapon3.onDestroyEvent += () => { Weapon3Destroyed(); };
    }

    void Weapon3Attack()
    {
        if (!_BossNew1Weapon3.IsDestroyed())
            _BossNew1Weapon3.Fire();
    }

    void Weapon3Destroyed()
    {
        _IsOpenWeapon3 = false;
        _CountWeaponDestroy++;

        CheckBossDead();
    }

    void Weapon4_1Open()
    {
        // The countdown starts at four fifths of the interval. A 1.5 s interval starts at 1.2 and
        // fires 0.3 s after the flag is set.
        _CountDownTime4_1 = _TimeAttack4_1 * 0.8f;
        _BossNew1Weapon4_1._OpenWeaponDone += () => { _IsOpenWeapon4_1 = true; };
        _BossNew1Weapon4_1.Open();

        float hp = (m_MaxHp * 20) / 100f;
        _BossNew1Weapon4_1.ActiveStandalone((int)hp);
        var hpBar = GameManager.Instance.m_HpBarManager.PullHpBar(CharacterSize.MEDIUM);
        _BossNew1Weapon4_1.m_HpBar = hpBar.GetComponent<HPBar>();
        _BossNew1Weapon4_1.onDestroyEvent += () => { Weapon4_1Destroyed(); };
    }

    void Weapon4_1Attack()
    {
        if (!_BossNew1Weapon4_1.IsDestroyed())
            _BossNew1Weapon4_1.Fire();
    }

    void Weapon4_1Destroyed()
    {
        _IsOpenWeapon4_1 = false;
        // Losing one weapon 4 makes the other fire 20% faster. Weapon4_2Destroyed does the same in
        // reverse.
        _TimeAttack4_2 *= 0.8f;
        _CountWeaponDestroy++;

        CheckBossDead();
    }

    void Weapon4_2Open()
    {
        _CountDownTime4_2 = _TimeAttack4_2 * 0.8f;
        _BossNew1Weapon4_2._OpenWeaponDone += () => { _IsOpenWeapon4_2 = true; };
        _BossNew1Weapon4_2.Open();

        float hp = (m_MaxHp * 20) / 100f;
        _BossNew1Weapon4_2.ActiveStandalone((int)hp);
        var hpBar = GameManager.Instance.m_HpBarManager.PullHpBar(CharacterSize.MEDIUM);
        _BossNew1Weapon4_2.m_HpBar = hpBar.GetComponent<HPBar>();
        _BossNew1Weapon4_2.onDestroyEvent += () => { Weapon4_2Destroyed(); };
    }

    void Weapon4_2Attack()
    {
        if (!_BossNew1Weapon4_2.IsDestroyed())
            _BossNew1Weapon4_2.Fire();
    }

    void Weapon4_2Destroyed()
    {
        _IsOpenWeapon4_2 = false;
        _TimeAttack4_1 *= 0.8f;
        _CountWeaponDestroy++;

        CheckBossDead();
    }

    void CheckBossDead()
    {
        // The six destroy events come from weapon 1, both weapon 2s, weapon 3 and both weapon 4s.
        if (_CountWeaponDestroy == 6)
        {
            GetFSM().ChangeState(CharacterDeadState.Instance);
        }
    }
}
