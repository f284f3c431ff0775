/*
 * Runs a boss that flies in, follows a randomly chosen path and fights through eight weapon parts
 * in stages. Battlecry resets its state and enters the appear state. OnAppearing moves the boss to
 * a point above the camera, then opens part 0 and the pair at 6 and 7. Each frame OnWeaponRunning
 * drives AttackBehavior, which fires every opened group on its own timer. Destroy callbacks chain
 * the stages: losing part 0 opens part 1, losing part 1 opens parts 2 to 5, and the eighth
 * destroyed part moves the boss to the dead state.
 */
using UnityEngine;

public class Boss11 : Boss {
    /// <summary>
    /// Parts are used by fixed index, so the array needs at least eight entries: 0 and 1 fire
    /// alone, while 2–3, 4–5 and 6–7 fire as pairs.
    /// </summary>
    public Boss11Weapon[] _Boss11Weapons;
    public DG.Tweening.DOTweenPath[] paths;

    /// <summary>
    /// Delay between shots for each group, read in Battlecry from the first part of the group;
    /// destroying a part of a pair shortens its group's delay.
    /// </summary>
    private float _TimeAttack3;
    private float _TimeAttack2;
    private float _TimeAttack1_1;
    private float _TimeAttack1_2;
    /// <summary>
    /// The 3 second start value is replaced in Battlecry by part 6's attack speed.
    /// </summary>
    private float _TimeAttack4 = 3f;

    /// <summary>
    /// Seconds gathered toward each group's next shot; a timer goes back to zero when its group
    /// fires.
    /// </summary>
    private float _CountDownTime1_1;
    private float _CountDownTime1_2;
    private float _CountDownTime2;
    private float _CountDownTime3;
    private float _CountDownTime4;

    /// <summary>
    /// Each flag is set by a part's open-done callback, and until it is set the group's timer does
    /// not advance.
    /// </summary>
    private bool _IsOpenWeapon1_1;
    private bool _IsOpenWeapon1_2;
    private bool _IsOpenWeapon2;
    private bool _IsOpenWeapon3;
    private bool _IsOpenWeapon4;
    /// <summary>
    /// Counts destroy callbacks across all parts; reaching 8 ends the fight.
    /// </summary>
    private int _CountWeaponDestroy;

    void Awake() {
        Init();

        // The boss waits idle until Battlecry moves it into the appear state.
        GetFSM().ChangeState(CharacterWaitState.Instance);
        GameManager.Instance.SetActiveWinDetectingCollider(false);
    }

    public override void Battlecry() {
        base.Battlecry();

        _IsOpenWeapon1_1 = false;
        _IsOpenWeapon1_2 = false;
        _IsOpenWeapon2 = false;
        _IsOpenWeapon3 = false;
        _IsOpenWeapon4 = false;
        _CountWeaponDestroy = 0;

        // Both stage-one guns use part 0's speed, so part 1's own attack speed is not read here.
        _TimeAttack1_1 = _Boss11Weapons[0].GetAttackSpeed();
        _TimeAttack1_2 = _Boss11Weapons[0].GetAttackSpeed();
        _TimeAttack2 = _Boss11Weapons[2].GetAttackSpeed();
        _TimeAttack3 = _Boss11Weapons[4].GetAttackSpeed();
        _TimeAttack4 = _Boss11Weapons[6].GetAttackSpeed();

        // IsHoldingFire blocks attacks until the boss reaches its appear target, and OnAppearing
        // also uses it so that its arrival step runs only once.
        IsHoldingFire = true;
        SetMovePath(true);
        transform.localScale = new Vector3(1f, 1f, 1f);

        float mainCameraY = GameManager.Instance.GetMainCamera().transform.position.y;
        Vector3[] drawPathPoint;

        // With int arguments Random.Range excludes the upper bound, so any index from 0 to
        // Length-1 can be picked.
        int pathIndex = Random.Range(0, paths.Length);

        // A temporary copy of the path is built to read its tween's draw points at resolution 10
        // and is then destroyed. Only the point array goes on, together with the camera height.
        Transform instantiatePath = (Transform)Instantiate(paths[pathIndex].transform, Vector3.zero + paths[pathIndex].transform.localPosition, Quaternion.identity);
        drawPathPoint = DG.Tweening.TweenExtensions.PathGetDrawPoints(instantiatePath.GetComponent<DG.Tweening.DOTweenPath>().GetTween(), 10);
        Destroy(instantiatePath.gameObject);

        OnMovePathSetup(mainCameraY, drawPathPoint);

        // The body collider stays off while the boss enters; each part enables its own collider
        // when its open animation finishes.
        m_Collider.enabled = false;
        GetFSM().ChangeState(CharacterAppearState.Instance);
    }

    public override void OnAppearing() {
        IngameEntityManager.Instance.SendMessageToAllEnemy(new Telegram(0f, -1, -1, MessageTypes.Msg_MoveOut, null, Vector3.zero));
        Vector3 mainCameraTransform = GameManager.Instance.GetMainCamera().transform.position;
        // The target is 5.8 units above the camera and is flattened to z 0, so the equality check
        // below can match the boss position.
        m_MovingTargetPos = (mainCameraTransform + new Vector3(0f, 5.8f, 0f));
        m_MovingTargetPos.z = 0;
        Vector3 velocity = moveToTarget(m_MovingTargetPos);
        transform.position += velocity;

        // This block runs when the position exactly equals the target, and the IsHoldingFire check
        // lets it run only once per appearance.
        if (m_MovingTargetPos == transform.position && IsHoldingFire) {
            IsHoldingFire = false;
            GetFSM().ChangeState(CharacterMovePathState.Instance);
            // Part 0 and the pair at 6 and 7 open together; parts 1 to 5 wait for destroy
            // callbacks.
            Weapon1_1Open();          
            Weapon4Open();
        }
    }

    public override void OnWeaponRunning() {
        if (IsHoldingFire)
            return;

        Transform mainCamera = GameManager.Instance.GetMainCamera().transform;
        // The boss does not attack while it is more than 8 units above the camera, for example
        // with the camera at y 0 and the boss at y 8.5.
        if (transform.position.y > mainCamera.position.y + 8f)
            return;

        AttackBehavior();
    }

    private void AttackBehavior() {
        // Timers advance only for opened groups, but every check below still runs, so a group
        // fires whenever its timer reaches its delay.
        if (_IsOpenWeapon1_1)
            _CountDownTime1_1 += Time.deltaTime;
        if (_IsOpenWeapon1_2)
            _CountDownTime1_2 += Time.deltaTime;
        if (_IsOpenWeapon2)
            _CountDownTime2 += Time.deltaTime;
        if (_IsOpenWeapon3)
            _CountDownTime3 += Time.deltaTime;
        if (_IsOpenWeapon4)
            _CountDownTime4 += Time.deltaTime;

        // Example: a 2 s delay and a 1.9 s timer; a 0.1 s frame brings the timer to 2.0, so the
        // group fires and the timer restarts at 0, which drops any overshoot.
        if (_CountDownTime1_1 >= _TimeAttack1_1) {
            _CountDownTime1_1 = 0f;
            Weapon1_1Attack();
        }
        if (_CountDownTime1_2 >= _TimeAttack1_2) {
            _CountDownTime1_2 = 0f;
            Weapon1_2Attack();
        }
        if (_CountDownTime2 >= _TimeAttack2) {
            _CountDownTime2 = 0f;
            Weapon2Attack();
        }
        if (_CountDownTime3 >= _TimeAttack3) {
            _CountDownTime3 = 0f;
            Weapon3Attack();
        }
        if (_CountDownTime4 >= _TimeAttack4) {
            _CountDownTime4 = 0f;
            Weapon4Attack();
        }
    }

    private void Weapon1_1Open() {
        // Preloading to 80% brings the first shot sooner: with a 2 s delay the timer starts at
        // 1.6, so the gun fires about 0.4 s after it finishes opening.
        _CountDownTime1_1 = _TimeAttack1_1 * 0.8f;

        _Boss11Weapons[0]._OpenWeaponDone += () => {
            _IsOpenWeapon1_1 = true;
        };
        _Boss11Weapons[0].Open();
        // The part gets 20% of the boss's max HP, truncated by the int cast: 1000 gives 200 and
        // 999 gives 199.
        float hp = m_MaxHp * 20f / 100f;
        _Boss11Weapons[0].ActiveStandalone((int)hp);
        GameObject hpBarObj = GameManager.Instance.m_HpBarManager.PullHpBar(CharacterSize.MEDIUM);
        _Boss11Weapons[0].m_HpBar = hpBarObj.GetComponent<HPBar>();
        // Destroying part 0 opens part 1 and counts toward the 8 destroys needed.
        _Boss11Weapons[0].onDestroyEvent += () => {
            Weapon1_2Open();
            Weapon1Destroyed();
        };
    }

    private void Weapon1_1Attack() {
        if (!_Boss11Weapons[0].IsDestroyed())
            _Boss11Weapons[0].Fire();
    }

    private void Weapon1_2Open() {
        // The timer starts at half the delay, so a 2 s delay starts it at 1.0 s and the first shot
        // comes about 1 s after opening.
        _CountDownTime1_2 = _TimeAttack1_2 * 0.5f;

        _Boss11Weapons[1]._OpenWeaponDone += () => {
            _IsOpenWeapon1_2 = true;
        };
        _Boss11Weapons[1].Open();
        float hp = m_MaxHp * 15f / 100f;
        _Boss11Weapons[1].ActiveStandalone((int)hp);
        GameObject hpBarObj = GameManager.Instance.m_HpBarManager.PullHpBar(CharacterSize.MEDIUM);
        _Boss11Weapons[1].m_HpBar = hpBarObj.GetComponent<HPBar>();
        _Boss11Weapons[1].onDestroyEvent += () => {
            Weapon1Destroyed();
        };
    }

    private void Weapon1_2Attack() {
        if (!_Boss11Weapons[1].IsDestroyed())
            _Boss11Weapons[1].Fire();
    }

    /// <summary>
    /// Runs for both part 0 and part 1. Stages two and three open only when this check finds part 1
    /// destroyed, which happens once part 1 itself has died.
    /// </summary>
    private void Weapon1Destroyed() {
        if (_Boss11Weapons[1].IsDestroyed()) {
            Weapon2Open();
            Weapon3Open();
        }

        _CountWeaponDestroy++;

        CheckBossDead();
    }

    private void Weapon2Open() {
        // A 70% preload means a 2 s delay starts the timer at 1.4 s.
        _CountDownTime2 = _TimeAttack2 * 0.7f;

        _Boss11Weapons[2]._OpenWeaponDone += () => {
            _IsOpenWeapon2 = true;
        };
        _Boss11Weapons[2].Open();
        float hp = m_MaxHp * 15f / 100f;
        _Boss11Weapons[2].ActiveStandalone((int)hp);
        GameObject hpBarObj = GameManager.Instance.m_HpBarManager.PullHpBar(CharacterSize.MEDIUM);
        _Boss11Weapons[2].m_HpBar = hpBarObj.GetComponent<HPBar>();
        _Boss11Weapons[2].onDestroyEvent += () => {
            Weapon2Destroyed();
        };

        // Both parts of the pair set the same flag, so the group starts timing as soon as either
        // part finishes opening.
        _Boss11Weapons[3]._OpenWeaponDone += () => {
            _IsOpenWeapon2 = true;
        };
        _Boss11Weapons[3].Open();
        float hp1 = m_MaxHp * 15f / 100f;
        _Boss11Weapons[3].ActiveStandalone((int)hp1);
        GameObject hpBarObj1 = GameManager.Instance.m_HpBarManager.PullHpBar(CharacterSize.MEDIUM);
        _Boss11Weapons[3].m_HpBar = hpBarObj1.GetComponent<HPBar>();
        _Boss11Weapons[3].onDestroyEvent += () => {
            Weapon2Destroyed();
        };
    }

    private void Weapon2Attack() {
        if (!_Boss11Weapons[2].IsDestroyed())
            _Boss11Weapons[2].Fire();
        if (!_Boss11Weapons[3].IsDestroyed())
            _Boss11Weapons[3].Fire();
    }

    private void Weapon2Destroyed() {
        // Each lost part speeds up the one that remains: a 2 s delay becomes 1.4 s, and then 0.98
        // s after the second loss.
        _TimeAttack2 *= 0.7f;
        _CountWeaponDestroy++;
        CheckBossDead();
    }

    private void Weapon3Open() {
        // No preload is set here, so this group's timer starts from its current value.
        _Boss11Weapons[4]._OpenWeaponDone += () => {
            _IsOpenWeapon3 = true;
        };
        _Boss11Weapons[4].Open();
        float hp = m_MaxHp * 20f / 100f;
        _Boss11Weapons[4].ActiveStandalone((int)hp);
        GameObject hpBarObj = GameManager.Instance.m_HpBarManager.PullHpBar(CharacterSize.MEDIUM);
        _Boss11Weapons[4].m_HpBar = hpBarObj.GetComponent<HPBar>();
        _Boss11Weapons[4].onDestroyEvent += () => {
            Weapon3Destroyed();
        };

        _Boss11Weapons[5]._OpenWeaponDone += () => {
            _IsOpenWeapon3 = true;
        };
        _Boss11Weapons[5].Open();
        float hp1 = m_MaxHp * 20f / 100f;
        _Boss11Weapons[5].ActiveStandalone((int)hp1);
        GameObject hpBarObj1 = GameManager.Instance.m_HpBarManager.PullHpBar(CharacterSize.MEDIUM);
        _Boss11Weapons[5].m_HpBar = hpBarObj1.GetComponent<HPBar>();
        _Boss11Weapons[5].onDestroyEvent += () => {
            Weapon3Destroyed();
        };
    }

    private void Weapon3Attack() {
        if (!_Boss11Weapons[4].IsDestroyed())
            _Boss11Weapons[4].Fire();
        if (!_Boss11Weapons[5].IsDestroyed())
            _Boss11Weapons[5].Fire();
    }

    private void Weapon3Destroyed() {
        // Each loss multiplies the delay by 0.8, so 2 s becomes 1.6 s and then 1.28 s.
        _TimeAttack3 *= 0.8f;
        _CountWeaponDestroy++;
        CheckBossDead();
    }

    private void Weapon4Open() {
        _Boss11Weapons[6]._OpenWeaponDone += () => {
            _IsOpenWeapon4 = true;
        };
        _Boss11Weapons[6].Open();
        float hp = m_MaxHp * 20f / 100f;
        _Boss11Weapons[6].ActiveStandalone((int)hp);
        GameObject hpBarObj = GameManager.Instance.m_HpBarManager.PullHpBar(CharacterSize.MEDIUM);
        _Boss11Weapons[6].m_HpBar = hpBarObj.GetComponent<HPBar>();
        _Boss11Weapons[6].onDestroyEvent += () => {
            Weapon4Destroyed();
        };

        _Boss11Weapons[7]._OpenWeaponDone += () => {
            _IsOpenWeapon4 = true;
        };
        _Boss11Weapons[7].Open();
        float hp1 = m_MaxHp * 20f / 100f;
        _Boss11Weapons[7].ActiveStandalone((int)hp1);
        GameObject hpBarObj1 = GameManager.Instance.m_HpBarManager.PullHpBar(CharacterSize.MEDIUM);
        _Boss11Weapons[7].m_HpBar = hpBarObj1.GetComponent<HPBar>();
        _Boss11Weapons[7].onDestroyEvent += () => {
            Weapon4Destroyed();
        };
    }

    private void Weapon4Attack() {
        if (!_Boss11Weapons[6].IsDestroyed())
            _Boss11Weapons[6].Fire();
        if (!_Boss11Weapons[7].IsDestroyed())
            _Boss11Weapons[7].Fire();
    }

    private void Weapon4Destroyed() {
        // Each loss multiplies the delay by 0.8, the same as for the pair at 4 and 5.
        _TimeAttack4 *= 0.8f;
        _CountWeaponDestroy++;
        CheckBossDead();
    }

    private void CheckBossDead() {
        // Eight callbacks add up to this: one each from parts 0 and 1 through Weapon1Destroyed,
        // and two from each pair.
        if (_CountWeaponDestroy == 8)
            GetFSM().ChangeState(CharacterDeadState.Instance);
    }
}
