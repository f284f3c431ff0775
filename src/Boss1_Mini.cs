/*
 * Drives a mini-boss made of six detachable weapons in three pairs. Battlecry picks a random
 * DOTween path, holds fire and enters the appear state. OnAppearing slides the boss to a point
 * above the camera, then opens the first and second pairs and switches to path movement. Each
 * frame, OnWeaponRunning passes to AttackBehavior, which advances a countdown for each opened
 * group and fires that group when the countdown reaches its interval. Destroying a second-pair
 * weapon opens the matching third-pair weapon, and the boss dies once a shared counter of
 * destroyed weapons reaches six.
 */
using DG.Tweening;
using UnityEngine;

public class Boss1_Mini : MiniBoss {
    public BossMini1Weapon1 _BossMini1Weapon1_1;
    public BossMini1Weapon1 _BossMini1Weapon1_2;

    public BossMini1Weapon2 _BossMini1Weapon2_1;
    public BossMini1Weapon2 _BossMini1Weapon2_2;

    public BossMini1Weapon3 _BossMini1Weapon3_1;
    public BossMini1Weapon3 _BossMini1Weapon3_2;

    /// <summary>
    /// Fire intervals for each group are read from the first weapon of each pair in Battlecry, and
    /// both third-group weapons share _TimeAttack3.
    /// </summary>
    private float _TimeAttack3;
    private float _TimeAttack2;
    private float _TimeAttack1;

    /// <summary>
    /// Seconds built up since each group last fired; the two third-group weapons keep separate
    /// times so each can start on its own when opened.
    /// </summary>
    private float _CountDownTime1;
    private float _CountDownTime2;
    private float _CountDownTime3_1;
    private float _CountDownTime3_2;

    /// <summary>
    /// These flags are set by the weapons' _OpenWeaponDone callbacks, and a group's countdown only
    /// advances once its flag is true.
    /// </summary>
    private bool _IsOpenWeapon1;
    private bool _IsOpenWeapon2;
    private bool _IsOpenWeapon3_1;
    private bool _IsOpenWeapon3_2;

    /// <summary>
    /// Number of destroyed weapons so far; CheckBossDead compares it with six, the total of all
    /// three pairs.
    /// </summary>
    private int _CountWeaponDestroy;

    public DOTweenPath[] paths;

    // Use this for initialization
    void Awake () {

        // The boss waits in CharacterWaitState until Battlecry starts the fight, and the
        // win-detecting collider is switched off here.
        Init();
        GetFSM().ChangeState(CharacterWaitState.Instance);
        GameManager.Instance.SetActiveWinDetectingCollider(false);
    }

    public override void Battlecry()
    {
        base.Battlecry();

        _CountWeaponDestroy = 0;

        _IsOpenWeapon1 = false;
        _IsOpenWeapon2 = false;
        _IsOpenWeapon3_1 = false;
        _IsOpenWeapon3_2 = false;

        // Only the first weapon of each pair is read, so the second weapon's own attack speed has
        // no effect on timing.
        _TimeAttack1 = _BossMini1Weapon1_1.GetAttackSpeed();
        _TimeAttack2 = _BossMini1Weapon2_1.GetAttackSpeed();
        _TimeAttack3 = _BossMini1Weapon3_1.GetAttackSpeed();

        // Fire stays held until OnAppearing reaches its target, so OnWeaponRunning does nothing
        // during the entrance.
        IsHoldingFire = true;
        SetMovePath(true);

        transform.localScale = new Vector3(1, 1, 1);

        float CameraHeight = Camera.main.transform.position.y;

        // A copy of a randomly chosen path is instantiated just long enough to read the points its
        // tween draws, then destroyed, and the points go to OnMovePathSetup along with the camera
        // height.
        int randomPath = Random.Range(0, paths.Length);

        Transform temp = Instantiate(paths[randomPath].transform, Vector3.zero + paths[randomPath].transform.localPosition, Quaternion.identity);
        Vector3[] pathPoints = temp.GetComponent<DOTweenPath>().GetTween().PathGetDrawPoints(10);
        Destroy(temp.gameObject);

        OnMovePathSetup(CameraHeight, pathPoints, false);

        // The body collider is off; damage comes in through the weapons, whose colliders are
        // enabled as they open.
        m_Collider.enabled = false;

        GetFSM().ChangeState(CharacterAppearState.Instance);
    }

    public override void OnAppearing()
    {
        // This runs every frame of the appear state, so the move-out message is sent to all
        // enemies again on each frame.
        IngameEntityManager.Instance.SendMessageToAllEnemy(new Telegram(0.0f, -1, -1, MessageTypes.Msg_MoveOut));
        Vector3 CurrentPosistion = Camera.main.transform.position;

        // The target is 6.5 units above the camera on the z = 0 plane. The arrival test below
        // needs exact equality, so the weapons open only on the frame that moveToTarget puts the
        // boss exactly on this point.
        m_MovingTargetPos = (CurrentPosistion + new Vector3(0f, 6.5f, 0f));
        m_MovingTargetPos.z = 0;

        Vector3 moveVector = moveToTarget(m_MovingTargetPos);

        transform.position += moveVector;

        // IsHoldingFire makes this branch run once: it is cleared here, both first groups open and
        // the state changes to path movement.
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

        Transform target = Camera.main.transform;
        // No group fires while the boss is more than 8.5 units above the camera.
        if (transform.position.y > target.position.y + 8.5f)
        {
            return;
        }

        AttackBehavior();
    }

    private void AttackBehavior()
    {
        // A group's time only advances after its open flag is set, so an unopened third-pair
        // weapon builds up no time toward firing.
        if (_IsOpenWeapon1)
        {
            _CountDownTime1 += Time.deltaTime;
        }
        if (_IsOpenWeapon2)
        {
            _CountDownTime2 += Time.deltaTime;
        }
        if (_IsOpenWeapon3_1)
        {
            _CountDownTime3_1 += Time.deltaTime;
        }
        if (_IsOpenWeapon3_2)
        {
            _CountDownTime3_2 += Time.deltaTime;
        }

        // Each check fires at most once per frame and resets to zero, so any time beyond the
        // interval is dropped. With an interval of 2 s, a group fires about every 2 s.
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

        if (_CountDownTime3_1 >= _TimeAttack3)
        {
            _CountDownTime3_1 = 0;
            Weapon3_1Attack();
        }

        if (_CountDownTime3_2 >= _TimeAttack3)
        {
            _CountDownTime3_2 = 0;
            Weapon3_2Attack();
        }
    }

    private void Weapon1Open()
    {
        // Presetting the countdown to 80% of the interval brings the first volley after 20% of it:
        // with _TimeAttack1 = 2 s, that is 0.4 s after opening.
        _CountDownTime1 = _TimeAttack1 * 0.8f;

        _BossMini1Weapon1_1._OpenWeaponDone += (() => _IsOpenWeapon1 = true);
        _BossMini1Weapon1_1.Open();

        // Each weapon gets 20% of the boss's max HP, truncated to int; for example, m_MaxHp 1250
        // gives 250.
        float hpValue = m_MaxHp * 20f / 100f;
        _BossMini1Weapon1_1.ActiveStandalone((int)hpValue);

        GameObject hpBar = GameManager.Instance.m_HpBarManager.PullHpBar(CharacterSize.MEDIUM);
        _BossMini1Weapon1_1.m_HpBar = hpBar.GetComponent<HPBar>();

        _BossMini1Weapon1_1.onDestroyEvent += (() => Weapon1Destroyed());

        // Both weapons set the same flag, so the group starts counting as soon as either one
        // finishes opening.
        _BossMini1Weapon1_2._OpenWeaponDone += (() => _IsOpenWeapon1 = true);
        _BossMini1Weapon1_2.Open();

        float hpValue2 = m_MaxHp * 20f / 100f;
        _BossMini1Weapon1_2.ActiveStandalone((int)hpValue2);

        GameObject hpBar2 = GameManager.Instance.m_HpBarManager.PullHpBar(CharacterSize.MEDIUM);
        _BossMini1Weapon1_2.m_HpBar = hpBar2.GetComponent<HPBar>();

        _BossMini1Weapon1_2.onDestroyEvent += (() => Weapon1Destroyed());
    }

    private void Weapon1Attack()
    {
        // A destroyed weapon of the pair is skipped while its partner keeps firing on the shared
        // timer.
        if (!_BossMini1Weapon1_1.IsDestroyed())
        {
            _BossMini1Weapon1_1.Fire();
        }

        if (!_BossMini1Weapon1_2.IsDestroyed())
        {
            _BossMini1Weapon1_2.Fire();
        }
    }

    private void Weapon1Destroyed()
    {
        _CountWeaponDestroy++;
        CheckBossDead();
    }

    private void Weapon2Open()
    {
        // Preset to 30%, so the first volley comes after 70% of the interval: 2 s gives 1.4 s.
        _CountDownTime2 = _TimeAttack2 * 0.3f;

        _BossMini1Weapon2_1._OpenWeaponDone += (() => _IsOpenWeapon2 = true);
        _BossMini1Weapon2_1.Open();

        float hpValue = m_MaxHp * 20f / 100f;
        _BossMini1Weapon2_1.ActiveStandalone((int)hpValue);

        GameObject hpBar = GameManager.Instance.m_HpBarManager.PullHpBar(CharacterSize.MEDIUM);
        _BossMini1Weapon2_1.m_HpBar = hpBar.GetComponent<HPBar>();

        // Destroying this weapon first opens the third-group weapon on the same side, then counts
        // the loss.
        _BossMini1Weapon2_1.onDestroyEvent += (() => Weapon3_1Open());
        _BossMini1Weapon2_1.onDestroyEvent += (() => Weapon2Destroyed());

        _BossMini1Weapon2_2._OpenWeaponDone += (() => _IsOpenWeapon2 = true);
        _BossMini1Weapon2_2.Open();

        float hpValue2 = m_MaxHp * 20f / 100f;
        _BossMini1Weapon2_2.ActiveStandalone((int)hpValue2);

        GameObject hpBar2 = GameManager.Instance.m_HpBarManager.PullHpBar(CharacterSize.MEDIUM);
        _BossMini1Weapon2_2.m_HpBar = hpBar2.GetComponent<HPBar>();

        _BossMini1Weapon2_2.onDestroyEvent += (() => Weapon3_2Open());
        _BossMini1Weapon2_2.onDestroyEvent += (() => Weapon2Destroyed());
    }

    private void Weapon2Attack()
    {
        if (!_BossMini1Weapon2_1.IsDestroyed())
        {
            _BossMini1Weapon2_1.Fire();
        }

        if (!_BossMini1Weapon2_2.IsDestroyed())
        {
            _BossMini1Weapon2_2.Fire();
        }

    }

    private void Weapon2Destroyed()
    {
        _CountWeaponDestroy++;
        CheckBossDead();
    }

    private void Weapon3_1Open()
    {
        // Opened only from a second-group weapon's destroy event; once its open animation
        // finishes, the first shot follows after 20% of _TimeAttack3.
        _CountDownTime3_1 = _TimeAttack3 * 0.8f;

        _BossMini1Weapon3_1._OpenWeaponDone += (() => _IsOpenWeapon3_1 = true);
        _BossMini1Weapon3_1.Open();

        float hpValue = m_MaxHp * 20f / 100f;
        _BossMini1Weapon3_1.ActiveStandalone((int)hpValue);

        GameObject hpBar = GameManager.Instance.m_HpBarManager.PullHpBar(CharacterSize.MEDIUM);
        _BossMini1Weapon3_1.m_HpBar = hpBar.GetComponent<HPBar>();

        _BossMini1Weapon3_1.onDestroyEvent += (() => Weapon3Destroyed());
    }

    private void Weapon3_2Open()
    {
        _CountDownTime3_2 = _TimeAttack3 * 0.8f;

        _BossMini1Weapon3_2._OpenWeaponDone += (() => _IsOpenWeapon3_2 = true);
        _BossMini1Weapon3_2.Open();

        float hpValue = m_MaxHp * 20f / 100f;
        _BossMini1Weapon3_2.ActiveStandalone((int)hpValue);

        GameObject hpBar = GameManager.Instance.m_HpBarManager.PullHpBar(CharacterSize.MEDIUM);
        _BossMini1Weapon3_2.m_HpBar = hpBar.GetComponent<HPBar>();

        _BossMini1Weapon3_2.onDestroyEvent += (() => Weapon3Destroyed());
    }

    private void Weapon3_1Attack()
    {
        if (!_BossMini1Weapon3_1.IsDestroyed())
        {
            _BossMini1Weapon3_1.Fire();
        }

    }

    private void Weapon3_2Attack()
    {
        if (!_BossMini1Weapon3_2.IsDestroyed())
        {
            _BossMini1Weapon3_2.Fire();
        }

    }

    private void Weapon3Destroyed()
    {
        _CountWeaponDestroy++;
        CheckBossDead();
    }

    private void CheckBossDead()
    {
        // Six is every weapon, two in each of the three groups, each adding one through its
        // destroy handler.
        if (_CountWeaponDestroy == 6)
        {
            GetFSM().ChangeState(CharacterDeadState.Instance);
        }
    }


}
