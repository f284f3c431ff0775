/*
 * Controls a mini boss that enters along one randomly chosen path, moves to a point six units
 * above the camera, and then cycles through its weapons. Battlecry reads the chosen DOTweenPath's
 * drawn points from a temporary copy and passes them to OnMovePathSetup. OnAppearing steps toward
 * the target on each call. On arrival it enables the collider and hp bar and switches to the
 * move-path state. From then on OnWeaponRunning fires the weapons in turn on a timer, but only
 * while the boss is no more than 7.5 units above the camera.
 */
using UnityEngine;
using DG.Tweening;

public class Boss8_Mini : MiniBoss
{
    public BossMini8Weapon[] _Weapons;

    private int _IndexAttack;
    private float _TimeAttack;
    private float _CountDownTime;

    public DOTweenPath[] paths;
    private void Awake()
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

        float topCam = Camera.main.transform.position.y;
        int index = Random.Range(0, paths.Length);

        // The copy, placed at the path's local position, exists only to sample its points and is
        // destroyed right after.
        Transform path = Instantiate(paths[index].transform, Vector3.zero + paths[index].transform.localPosition, Quaternion.identity);

        Vector3[] _linePoints = path.GetComponent<DOTweenPath>().GetTween().PathGetDrawPoints();

        Destroy(path.gameObject);

        OnMovePathSetup(topCam, _linePoints, false);

        m_Collider.enabled = false;
        GetFSM().ChangeState(CharacterAppearState.Instance);
    }

    public override void OnAppearing()
    {
        IngameEntityManager.Instance.SendMessageToAllEnemy(new Telegram(0, -1, -1, MessageTypes.Msg_MoveOut, null, Vector3.zero));

        Vector3 targetPos = Camera.main.transform.position;

        // The target is 6 units above the camera centre, with z zeroed so the target lies on the z
        // = 0 plane.
        m_MovingTargetPos = targetPos + new Vector3(0, 6, 0);
        m_MovingTargetPos.z = 0;

        Vector3 move = moveToTarget(m_MovingTargetPos);
        transform.position += move;

        // Unity's Vector3 == allows only a tiny tolerance, so this holds once moveToTarget reaches
        // the target. IsHoldingFire limits the block to one run per appearance.
        if (m_MovingTargetPos == transform.position && IsHoldingFire == true)
        {
            IsInSideCamera = true;
            // Starting the countdown at 80 percent makes the first shot come after a fifth of the
            // interval. For example, an attack speed of 2 s gives a first shot 0.4 s after
            // arrival.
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
        if (IsHoldingFire == true)
        {
            return;
        }

        Transform cam = Camera.main.transform;
        if (transform.position.y > cam.position.y + 7.5f)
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
            _Weapons[_IndexAttack].Fire();
            _TimeAttack = _Weapons[_IndexAttack].GetAttackSpeed();
            // The index wraps after 3, so only weapons 0, 1 and 2 fire, and _Weapons needs at
            // least three entries. The wait before each shot is the attack speed of the weapon
            // fired just before it.
            _IndexAttack++;

            if (_IndexAttack >= 3)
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
