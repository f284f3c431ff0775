/*
 * Runs a mini boss that enters from above, follows a random path and cycles through three attacks
 * on a single timer. Battlecry picks and samples a path, then enters the appear state. OnAppearing
 * moves the boss 6 units above the camera, and on arrival it shows the HP bar, enables the
 * collider and starts the path. AttackBehavior then fires part 0, then parts 1 and 2 together,
 * then part 3, and starts over.
 */
using UnityEngine;

public class Boss11_Mini : MiniBoss {
    public DG.Tweening.DOTweenPath[] paths;

    private int _IndexAttack;
    private float _TimeAttack;
    private float _CountDownTime;

    void Awake() {
        Init();

        GetFSM().ChangeState(CharacterWaitState.Instance);
        GameManager.Instance.SetActiveWinDetectingCollider(false);
    }

    public override void Battlecry() {
        base.Battlecry();

        _IndexAttack = 0;

        _TimeAttack = m_MainParts[0].GetAttackSpeed();

        IsHoldingFire = true;
        SetMovePath(true);
        transform.localScale = new Vector3(1f, 1f, 1f);

        float mainCameraY = Camera.main.transform.position.y;

        Vector3[] drawPathPoint;

        int pathIndex = Random.Range(0, paths.Length);

        // A temporary copy of the chosen path is sampled at resolution 10 for its draw points and
        // then destroyed.
        Transform instantiatePath = (Transform)Instantiate(paths[pathIndex].transform, Vector3.zero + paths[pathIndex].transform.localPosition, Quaternion.identity);
        drawPathPoint = DG.Tweening.TweenExtensions.PathGetDrawPoints(instantiatePath.GetComponent<DG.Tweening.DOTweenPath>().GetTween(), 10);
        Destroy(instantiatePath.gameObject);

        OnMovePathSetup(mainCameraY, drawPathPoint);

        m_Collider.enabled = false;
        GetFSM().ChangeState(CharacterAppearState.Instance);
    }

    public override void OnAppearing() {
        IngameEntityManager.Instance.SendMessageToAllEnemy(new Telegram(0f, -1, -1, MessageTypes.Msg_MoveOut, null, Vector3.zero));

        Vector3 mainCameraTransform = Camera.main.transform.position;
        m_MovingTargetPos = (mainCameraTransform + new Vector3(0f, 6f, 0f));
        m_MovingTargetPos.z = 0;

        Vector3 velocity = moveToTarget(m_MovingTargetPos);
        transform.position += velocity;

        // The IsHoldingFire check makes this arrival step run once per appearance.
        if (m_MovingTargetPos == transform.position && IsHoldingFire) {
            IsInSideCamera = true;
            ActiveHpBar(true);
            IsHoldingFire = false;     

            m_Collider.enabled = true;
            // The first attack comes early: with a 2 s delay the timer starts at 1.6 s.
            _CountDownTime = _TimeAttack * 0.8f;
            _TimeAttack = m_MainParts[0].GetAttackSpeed();
            GetFSM().ChangeState(CharacterMovePathState.Instance);
        }
    }

    public override void OnWeaponRunning() {
        if (IsHoldingFire)
            return;

        Transform mainCamera = Camera.main.transform;
        // The boss does not attack while it is more than 8 units above the camera.
        if (transform.position.y > mainCamera.position.y + 8f)
            return;

        AttackBehavior();
    }

    private void AttackBehavior() {
        if (IsDead())
            return;

        _CountDownTime += Time.deltaTime;
        if (_CountDownTime >= _TimeAttack) {
            _CountDownTime = 0f;
            
            // Each attack sets the wait before the next one from its own part. If part 0 has speed
            // 2 and part 1 speed 3, firing part 0 is followed 2 s later by parts 1 and 2, and 3 s
            // after that by part 3.
            if(_IndexAttack == 0) {
                m_MainParts[0].Fire();
                _TimeAttack = m_MainParts[0].GetAttackSpeed();
            }
            if(_IndexAttack == 1) {
                m_MainParts[1].Fire();
                m_MainParts[2].Fire();
                _TimeAttack = m_MainParts[1].GetAttackSpeed();
            }
            if(_IndexAttack == 2) {
                m_MainParts[3].Fire();
                _TimeAttack = m_MainParts[3].GetAttackSpeed();
            }

            // The index wraps 0, 1, 2, 0, and only Battlecry resets it.
            _IndexAttack++;
            if (_IndexAttack >= 3)
                _IndexAttack = 0;
        }   
    }

    /// <summary>
    /// Hits after death are ignored; any other hit passes its damage to Damaged.
    /// </summary>
    public override void OnHit(int damage, Vector3 hitPos) {
        if (IsDead())
            return;
        Damaged(damage);
    }
}
