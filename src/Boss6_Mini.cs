/*
 * Runs a mini boss that flies in from a randomly chosen path and then cycles through three pairs
 * of weapons. Battlecry resets the attack cycle, samples the chosen path and enters the appear
 * state. OnAppearing then moves the boss toward a point above the camera centre once per call, and
 * on arrival it enables the collider and HP bar and switches to path movement. From then on
 * OnWeaponRunning drives AttackBehavior, which fires one weapon pair per interval in the order
 * 0/1, 2/3, 4/5, so _Weapons needs at least six entries.
 */
using DG.Tweening;
using System;
using UnityEngine;
using DG.Tweening;

public class Boss6_Mini : MiniBoss
{
    public BossMini6Weapon[] _Weapons;

    /// <summary>
    /// Which weapon pair fires next: 0, 1 or 2, wrapping back to 0 after 2.
    /// </summary>
    private int _IndexAttack;
    /// <summary>
    /// Seconds to wait before the next volley, taken from the first weapon of the pair that just
    /// fired.
    /// </summary>
    private float _TimeAttack;
    private float _CountDownTime;
    public DOTweenPath[] paths;

    private void Awake()
    {
        Init();
        GetFSM().ChangeState(CharacterWaitState.Instance);
        // Turned off as soon as this boss wakes.
        GameManager.Instance.SetActiveWinDetectingCollider(false);
    }

    public override void Battlecry()
    {
        base.Battlecry();
        _IndexAttack = 0;
        _TimeAttack = _Weapons[0].GetAttackSpeed();
        // Keeps OnWeaponRunning from firing until the arrival branch of OnAppearing clears this
        // flag.
        IsHoldingFire = true;
        SetMovePath(true);
        transform.localScale = new Vector3(1, 1, 1);
        var hyp_Y = Camera.main.transform.position.y;
        int index = UnityEngine.Random.Range(0, paths.Length);
        // A temporary copy of the path is made at the prefab's local position so its tween can be
        // sampled; the copy is destroyed right after its points are read.
        var abc = Instantiate(paths[index].transform, Vector3.zero + paths[index].transform.localPosition, Quaternion.identity);
        var p = abc.GetComponent<DOTweenPath>().GetTween().PathGetDrawPoints(10);
        Destroy(abc.gameObject);
        OnMovePathSetup(hyp_Y, p, false);
        // The boss cannot be hit while it flies in; OnAppearing turns the collider back on once
        // the boss arrives.
        m_Collider.enabled = false;
        GetFSM().ChangeState(CharacterAppearState.Instance);
    }

    public override void OnAppearing()
    {
        
        IngameEntityManager.Instance.SendMessageToAllEnemy(new Telegram(0, -1, -1, MessageTypes.Msg_MoveOut, null, Vector3.zero));
        Vector2 sceneCenter = Camera.main.transform.position;

        // The arrival point is 5.5 units above the camera centre.
        m_MovingTargetPos = sceneCenter + new Vector2(0f, 5.5f);
        m_MovingTargetPos.z = 0;
        var velocity = moveToTarget(m_MovingTargetPos);
        transform.position += velocity;

        

        // The comparison is exact, so arrival depends on moveToTarget's last step landing on the
        // target. IsHoldingFire makes this branch run only once.
        if (m_MovingTargetPos == transform.position
            && IsHoldingFire)
        {
            IsInSideCamera = true;
            // Starting at 80% of the interval makes the first volley come after 20% of it; with a
            // 2 s interval it fires 0.4 s after arrival.
            _CountDownTime = _TimeAttack * 0.8f;
            ActiveHpBar(true);
            IsHoldingFire = false;
            m_Collider.enabled = true;
            _TimeAttack = _Weapons[0].GetAttackSpeed();
            GetFSM().ChangeState(CharacterMovePathState.Instance);
        }
    }

    public override void OnWeaponRunning()
    {
        if (IsHoldingFire)
        {
            return;
        }
        var cameraTransform = Camera.main.transform;
        // No attacks while the boss is more than 7.5 units above the camera centre.
        if (transform.position.y > cameraTransform.position.y + 7.5F)
        {
            return;
        }
        AttackBehavior();
    }

    private void AttackBehavior()
    {
        if (IsDead())
        {
            return;
        }
        _CountDownTime += Time.deltaTime;

        if (_CountDownTime >= _TimeAttack)
        {
            _CountDownTime = 0;
            if (_IndexAttack == 0)
            {
                _Weapons[0].Fire();
                _Weapons[1].Fire();
                // Example: if weapon 0 reports 2 s, pair 2/3 fires 2 s after pair 0/1.
                _TimeAttack = _Weapons[0].GetAttackSpeed();
            }
            else if (_IndexAttack == 1)
            {
                _Weapons[2].Fire();
                _Weapons[3].Fire();
                _TimeAttack = _Weapons[2].GetAttackSpeed();
            }
            else if (_IndexAttack == 2)
            {
                _Weapons[4].Fire();
                _Weapons[5].Fire();
                _TimeAttack = _Weapons[4].GetAttackSpeed();
            }
            _IndexAttack++;
            if (_IndexAttack >= 3)
            {
                _IndexAttack = 0;
            }
        }
    }

    /// <summary>
    /// hitPos is ignored, and a dead boss takes no more damage.
    /// </summary>
    public override void OnHit(int damage, Vector3 hitPos)
    {
        if (IsDead())
        {
            return;
        }
        Damaged(damage);
    }
}
