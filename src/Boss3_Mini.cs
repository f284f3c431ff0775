/*
 * Mini boss that follows a randomly chosen DOTween path and fires its weapons one at a time in a
 * fixed rotation. Battlecry samples the path and starts the appear phase. OnAppearing moves the
 * boss above the camera and, on arrival, hands over to path movement. OnWeaponRunning then drives
 * AttackBehavior once the boss is close enough to the camera.
 */
using UnityEngine;
using DG.Tweening;

public class Boss3_Mini : MiniBoss
{
    #region Inspector Variables
    public BossMini3Weapon[] _Weapons;
    #endregion

    #region Animation Variables
    #endregion

    #region Basic Variables
    /// <summary>
    /// Index of the next weapon to fire; wraps to 0 after the last.
    /// </summary>
    private int _IndexWeaponAttack;
    /// <summary>
    /// Seconds to wait before the next shot; _CountDownTime accumulates toward it.
    /// </summary>
    private float _TimeAttack;
    private float _CountDownTime;
    public DOTweenPath[] paths;
    #endregion

    #region Cache Variables
    #endregion

    #region Unity Event Functions
    void Awake()
    {
        Init();
        GetFSM().ChangeState(CharacterWaitState.Instance);
        // Turns off the game's win-detecting collider from the start of this boss's life.
        GameManager.Instance.SetActiveWinDetectingCollider(false); 
    }
    #endregion

    #region Local Functions
    public override void Battlecry()
    {
        base.Battlecry();

        _IndexWeaponAttack = 0;
        _TimeAttack = _Weapons[0].GetAttackSpeed();

        IsHoldingFire = true;

        SetMovePath(true);
        this.transform.localScale = new Vector3(1f, 1f, 1f);

        var cameraTransform = Camera.main.transform;
        float oldCameraPosY = cameraTransform.position.y;

        // A copy of a random path is spawned at the origin plus its local offset only to read its
        // drawn points, then destroyed. The points and the current camera height go to
        // OnMovePathSetup.
        int index = Random.Range(0, paths.Length);
        var tempTransform = Instantiate(paths[index].transform, Vector3.zero + paths[index].transform.localPosition, Quaternion.identity);
        Vector3[] pathPositions = tempTransform.GetComponent<DOTweenPath>().GetTween().PathGetDrawPoints(10);
        Destroy(tempTransform.gameObject);
        OnMovePathSetup(oldCameraPosY, pathPositions);

        m_Collider.enabled = false;
        GetFSM().ChangeState(CharacterAppearState.Instance);
    }
    public override void OnAppearing()
    {
        IngameEntityManager.Instance.SendMessageToAllEnemy(new Telegram(0, -1, -1, MessageTypes.Msg_MoveOut, null, Vector3.zero));

        Vector3 cameraPos = Camera.main.transform.position;
        m_MovingTargetPos = cameraPos + new Vector3(0, 5, 0);
        m_MovingTargetPos.z = 0;

        Vector3 distance = this.moveToTarget(m_MovingTargetPos);
        this.transform.position += distance;

        // The IsHoldingFire check makes this arrival block run once, because the block clears that
        // flag itself.
        if ((m_MovingTargetPos == this.transform.position) && this.IsHoldingFire == true)
        {
            this.IsInSideCamera = true;
            this.ActiveHpBar(true);
            this.IsHoldingFire = false;
            m_Collider.enabled = true;

            this._TimeAttack = _Weapons[_IndexWeaponAttack].GetAttackSpeed();

            GetFSM().ChangeState(CharacterMovePathState.Instance);
        }
    }
    public override void OnWeaponRunning()
    {
        if (IsHoldingFire == true)
            return;

        var cameraTransform = Camera.main.transform;
        // No attacks while the boss is more than 7.5 units above the camera.
        if (this.transform.position.y > cameraTransform.position.y + 7.5f)
            return;
        else
            AttackBehavior();
    }
    void AttackBehavior()
    {
        if (IsDead())
            return;

        // Example with three weapons: each shot fires weapon i, then waits that weapon's attack
        // speed before weapon (i + 1) % 3 fires.
        _CountDownTime += Time.deltaTime;
        if (_CountDownTime >= _TimeAttack)
        {
            _CountDownTime = 0;
            _Weapons[_IndexWeaponAttack].Fire();
            _TimeAttack = _Weapons[_IndexWeaponAttack].GetAttackSpeed();
            _IndexWeaponAttack++;
            if (_IndexWeaponAttack >= _Weapons.Length)
            {
                _IndexWeaponAttack = 0;
            }
        }
    }

    public override void OnHit(int damage, Vector3 hitPos)
    {
        if (IsDead())
            return;

        Damaged(damage);
    }

    #endregion
}
