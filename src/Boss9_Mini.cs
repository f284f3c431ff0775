/*
 * Drives a mini boss that enters along a random path, slides to a point above the camera and then
 * cycles through four attacks. Battlecry builds the path and starts the appear state. OnAppearing
 * runs repeatedly until the boss reaches its spot, then unlocks firing and hands over to the
 * move-path state. OnWeaponRunning gates AttackBehavior, which steps a shared countdown and attack
 * index.
 */
using DG.Tweening;
using System;
using UnityEngine;

public class Boss9_Mini : MiniBoss
{
    public BossMini9Weapon[] _Weapons;
    public DOTweenPath[] paths;

    private int _IndexAttack;
    private float _TimeAttack;
    private float _CountDownTime;

    void Awake()
    {
        Init();

        GetFSM().ChangeState(CharacterWaitState.Instance);
        GameManager.Instance.SetActiveWinDetectingCollider(false);
    }

    public override void Battlecry()
    {
        base.Battlecry();

        _IndexAttack = 0;
        _TimeAttack = _Weapons[0].GetAttackSpeed();

        IsHoldingFire = true;
        SetMovePath(true);
        transform.localScale = new Vector3(1, 1, 1);

        float camTop = Camera.main.transform.position.y;

        var localPathIndex = UnityEngine.Random.Range(0, paths.Length);
        // A temporary copy of a randomly picked path is made only to read its tween points, and it
        // is destroyed right after.
        var path2d = GameObject.Instantiate<Transform>(paths[localPathIndex].transform, Vector3.zero + paths[localPathIndex].transform.localPosition, Quaternion.identity);

        Vector3[] pp = path2d.GetComponent<DOTweenPath>().GetTween().PathGetDrawPoints(10);
        UnityEngine.Object.Destroy(path2d.gameObject);
        
        OnMovePathSetup(camTop, pp, false);

        // The collider stays off while the boss is entering, so it cannot be hit until OnAppearing
        // reaches the target.
        m_Collider.enabled = false;

        GetFSM().ChangeState(CharacterAppearState.Instance);
    }

    public override void OnAppearing()
    {
        IngameEntityManager.Instance.SendMessageToAllEnemy(new Telegram(0f, -1, -1, MessageTypes.Msg_MoveOut, null, Vector3.zero));

        Vector3 camPosition = Camera.main.transform.position;
        m_MovingTargetPos = camPosition + new Vector3(0, 6.3f, 0);
        m_MovingTargetPos.z = 0;

        var deltaPos = moveToTarget(m_MovingTargetPos);
        transform.position += deltaPos;

        // Arrival needs exact equality with the target. Because IsHoldingFire is cleared inside,
        // this block runs once.
        if (m_MovingTargetPos == transform.position && IsHoldingFire)
        {
            IsInSideCamera = true;
            // The first attack comes after one fifth of the interval. With an attack speed of 2 s
            // the countdown starts at 1.6 and fires 0.4 s later.
            _CountDownTime = _TimeAttack * (4f / 5);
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

        Transform camPosition = Camera.main.transform;

        // No attacks happen while the boss is more than 7.5 units above the camera's y.
        if (transform.position.y > camPosition.position.y + 7.5f)
        {
            return;
        }

        AttackBehavior();
    }

    void AttackBehavior()
    {
        if (IsDead())
        {
            return;
        }

        _CountDownTime += Time.deltaTime;
        if (_CountDownTime >= _TimeAttack)
        {
            _CountDownTime = 0f;

            // Index 0 fires weapons 0 and 1, index 1 fires weapon 5, index 2 fires weapons 2 and
            // 3, and index 3 fires weapon 4, so the array needs at least six entries. The next
            // wait is the attack speed of the first weapon just fired.
            if (_IndexAttack == 0)
            {
                _Weapons[0].Fire();
                _Weapons[1].Fire();
                _TimeAttack = _Weapons[0].GetAttackSpeed();
            }
            else if (_IndexAttack == 1)
            {
                _Weapons[5].Fire();
                _TimeAttack = _Weapons[5].GetAttackSpeed();
            }
            else if (_IndexAttack == 2)
            {
                _Weapons[2].Fire();
                _Weapons[3].Fire();
                _TimeAttack = _Weapons[2].GetAttackSpeed();
            }
            else if (_IndexAttack == 3)
            {
                _Weapons[4].Fire();
                _TimeAttack = _Weapons[4].GetAttackSpeed();
            }

            _IndexAttack++;

            if (_IndexAttack >= 4)
            {
                _IndexAttack = 0;
            }
        }
    }

    public override void OnHit(int damage, Vector3 hitPos)
    {
        if (IsDead())
        {
            return;
        }

        Damaged(damage);
    }
}
