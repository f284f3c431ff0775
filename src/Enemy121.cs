/*
 * Eye enemy that turns toward the player and then sweeps a laser. It runs standalone through
 * Battlecry and hover states, or as a Boss3 part that stays asleep until WakeUp, with IsBossPart
 * keeping it from hovering or moving out on its own. m_TotalFiringGun counts lasers in flight:
 * Fire raises it per part, each part's shoot-done event lowers it, and Fire and MoveOut consult
 * it.
 */
using UnityEngine;

public class Enemy121 : Enemy
{

    #region Inspector Variables
    #endregion

    #region Animation Variables
    #endregion

    #region Basic Variables
    private WeaponEyeLaser m_WeaponEyeLaser;
    /// <summary>
    /// Number of lasers currently firing; Fire does nothing while it is above zero.
    /// </summary>
    private int m_TotalFiringGun;
    private bool IsSleeping;
    /// <summary>
    /// Name of the current FSM state, refreshed on each OnRunning.
    /// </summary>
    public string currentState;
    /// <summary>
    /// Set by StopFire and cleared by ResumeFire; while set, OnRotating is skipped so a paused eye
    /// stops turning.
    /// </summary>
    private bool IsPauseGun;
    #endregion

    #region Cache Variables
    #endregion

    #region Unity Event Functions
    void Awake()
    {
        Init();
        IsAI = true;
        m_EnemyType = EnemyType.MEDIUM;
        m_TargetType = global::IngameType.MAIN_FIGHTER;
    }
    public override void OnRunning()
    {
        base.OnRunning();
        currentState = GetFSM().CurrentState.ToString();
    }
    #endregion

    #region Local Functions
    public override void InitSpecification(int maxHp, int damage, float speed, float maxSpeed, float accel, int level)
    {
        base.InitSpecification(maxHp, damage, speed, maxSpeed, accel, level);

        // No laser is in flight after a fresh setup.
        this.m_TotalFiringGun = 0;
    }
    public override void InitWeaponPart(PartInfo[] partInfos, int level)
    {
        base.InitWeaponPart(partInfos, level);
        this.IsPauseGun = false;
        for (int i = 0; i < m_MainParts.Count; i++)
        {
            // When a laser ends, the in-flight count drops, rotation returns to the fast 240 speed
            // and turning stops.
            m_MainParts[i].onShootDoneEvent += () =>
            {
                this.m_TotalFiringGun--;

                m_RotateSpeed = 240f;
                IsRotating = false;
            };

            m_MainParts[i].onStartShootEvent += () =>
            {
                // When a laser starts, the eye sweeps 20 degrees toward the player's side of its
                // facing line. Example: at a z angle of 350 with isLeft reporting the player on
                // the left, -350 + 20 = -330, which wraps to 30.
                Vector3 direction = Utilss.RotateVector(Vector3.up, -this.transform.localEulerAngles.z);
                Vector3 enemyPosUp = this.transform.position + direction;

                int dir = 1;
                if (!Utilss.isLeft(this.transform.position, enemyPosUp, AIController.Instance.GetPlayerPosition()))
                {
                    dir = -1;
                }
                float des = -this.transform.localEulerAngles.z + dir * 20;
                if (des > 360)
                    des = des - 360;
                if (des < 0)
                    des += 360f;

                this.RotateSameTime(des);
            };
        }

        // The first part must be a WeaponEyeLaser or the cast throws. Outside a boss, the end of
        // its shot sends the eye back to hovering.
        m_WeaponEyeLaser = (WeaponEyeLaser)m_MainParts[0];
        m_WeaponEyeLaser.onShootDoneEvent += () =>
        {
            if (IsBossPart == false)
                this.GetFSM().ChangeState(CharacterHoverState.Instance);
        };
    }
    public void HideEye()
    {
        m_WeaponEyeLaser.m_PartSprite.PlayAnimation("idle2", true);
    }
    /// <summary>
    /// Standalone entry: enables AI, the collider and facing while hovering, follows the camera,
    /// resumes fire and starts hovering.
    /// </summary>
    public override void Battlecry()
    {
        base.Battlecry();
        IsAI = true;
        IsSleeping = false;
        this.FollowCamera(true);
        m_Collider.enabled = true;
        IsUsingFacingMoveInHover = true;
        this.ResumeFire();
        this.GetFSM().ChangeState(CharacterHoverState.Instance);
    }
    public override void OnStartDead()
    {
        base.OnStartDead();
        GameManager.Instance.GetCameraController().Shake(0.075f);
    }
    /// <summary>
    /// Boss wake-up: like Battlecry but without following the camera, and it goes to the waiting
    /// state instead of hovering.
    /// </summary>
    public void WakeUp()
    {
        IsAI = true;
        IsSleeping = false;
        m_Collider.enabled = true;

        IsInSideCamera = true;
        IsUsingFacingMoveInHover = true;
        this.ResumeFire();

        this.GetFSM().ChangeState(CharacterWaitState.Instance);
    }
    /// <summary>
    /// Halves the reload time of each weapon part, for example 3 s to 1.5 s.
    /// </summary>
    public void SpeedUp()
    {
        for (int i = 0; i < m_MainParts.Count; i++)
        {
            MainPart mainPart = m_MainParts[i];
            float currentAttackSpeed = mainPart.GetReloadTime();
            mainPart.ChangeReloadTime(currentAttackSpeed / 2);
        }
    }
    /// <summary>
    /// Takes the eye out of play: no fire, no collisions, the waiting state, and OnWeaponRunning
    /// skips it.
    /// </summary>
    public void Sleep()
    {
        StopFire();
        IsSleeping = true;

        m_Collider.enabled = false;

        this.GetFSM().ChangeState(CharacterWaitState.Instance);
    }
    /// <summary>
    /// Runs only under AI and only when no laser is in flight. The direction to the player is
    /// reversed by 180 degrees before RotateTo. When the turn completes, every part fires with its
    /// start effect, the in-flight count rises by one per part, rotation slows to 15 for the sweep,
    /// and the eye waits.
    /// </summary>
    public override void Fire()
    {
        if (IsAI)
        {
            if (m_TotalFiringGun > 0)
                return;

            Vector3 direction = (AIController.Instance.GetPlayerPosition() - this.transform.position).normalized;
            direction = Utilss.RotateVector(direction, 180);
            ReloadAll();
            RotateTo(direction, 2f, () =>
            {
                for (int i = 0; i < m_MainParts.Count; i++)
                {
                    this.m_TotalFiringGun++;
                    WeaponEyeLaser m_WeaponEyeLaser = (WeaponEyeLaser)m_MainParts[i];
                    m_WeaponEyeLaser.m_PartSprite.PlayAnimation("fly2", false);
                    m_WeaponEyeLaser.Fire();
                    m_WeaponEyeLaser.PlayStartEffect();
                }

                m_RotateSpeed = 15f;
                this.GetFSM().ChangeState(CharacterWaitState.Instance);
            });

        }
    }
    public override void StopFire()
    {
        base.StopFire();
        this.IsPauseGun = true;
    }
    public override void ResumeFire()
    {
        base.ResumeFire();
        this.IsPauseGun = false;
    }
    /// <summary>
    /// Each laser is flagged finished when a turn begins, so IsFinishedShoot reports true while
    /// turning and does not hold back Boss3's weapons.
    /// </summary>
    public override void OnStartRotate()
    {
        base.OnStartRotate();
        for (int i = 0; i < m_MainParts.Count; i++)
        {
            WeaponEyeLaser m_WeaponEyeLaser = (WeaponEyeLaser)m_MainParts[i];
            m_WeaponEyeLaser.IsFinishedShoot = true;
        }
    }
    public override void OnRotating()
    {
        if (IsPauseGun)
            return;
        base.OnRotating();
    }
    public override void OnWeaponRunning()
    {
        if (IsSleeping)
            return;
        base.OnWeaponRunning();
    }
    public override void OnStartHover()
    {
        this.m_HoverMinOffsetCameraY = 3f;
        this.m_HoverMaxOffsetCameraY = 5f;
        base.OnStartHover();
    }
    /// <summary>
    /// Applies only to standalone medium eyes. Point 1 sets each part's reload to half its attack
    /// speed. Point 2 replaces the laser's shoot-done handlers so the eye leaves the screen after
    /// its next laser instead of hovering.
    /// </summary>
    public override void OnChangeEnragePoint(int point)
    {
        if (m_EnemyType != EnemyType.MEDIUM)
            return;

        if (IsBossPart)
            return;

        m_EnragePoint = point;
        switch (m_EnragePoint)
        {
            case 1:
                for (int i = 0; i < m_MainParts.Count; i++)
                {
                    MainPart mainPart = m_MainParts[i];
                    float currentAttackSpeed = mainPart.GetAttackSpeed();
                    mainPart.ChangeReloadTime(currentAttackSpeed / 2);
                }
                break;
            case 2:
                m_WeaponEyeLaser.ClearShootDoneEvent();
                m_WeaponEyeLaser.onShootDoneEvent += () =>
                {
                    if (IsBossPart == false)
                        this.GetFSM().ChangeState(CharacterMoveOutState.Instance);
                };
                break;
        }
    }
    /// <summary>
    /// Reads the finished flag of the first weapon part only.
    /// </summary>
    public bool IsFinishedShoot()
    {
        return m_MainParts[0].IsFinishedShoot;
    }
    /// <summary>
    /// Boss parts never move out. Otherwise the eye leaves now if no laser is firing, or replaces
    /// the laser's shoot-done handlers so it leaves when the current sweep ends.
    /// </summary>
    public override void MoveOut()
    {
        if (IsBossPart)
            return;

        if (m_TotalFiringGun == 0)
            this.GetFSM().ChangeState(CharacterMoveOutState.Instance);
        else
        {
            m_WeaponEyeLaser.ClearShootDoneEvent();
            m_WeaponEyeLaser.onShootDoneEvent += () =>
            {
                if (IsBossPart == false)
                    this.GetFSM().ChangeState(CharacterMoveOutState.Instance);
            };
        }
    }
    #endregion
}
