/*
 * Runs a medium enemy whose main parts fire lightning lines. Fire turns the ship away from the
 * player, and once that rotation's callback runs it fires every part together, slows rotation to
 * 30 and enters the wait state. Each part's start-of-shot handler turns the ship 30 degrees, with
 * the sign set by which side of its facing line the player is on. Each part's shot-done handler
 * restores rotation speed 240 and returns to hover. m_TotalFiringGun counts parts still firing:
 * Fire refuses to start a new volley while it is positive, and MoveOut waits for it to reach zero
 * before leaving.
 */
using UnityEngine;

public class Enemy123 : Enemy
{
    /// <summary>
    /// Refreshed every frame in OnRunning with the FSM's current state name.
    /// </summary>
    public string m_CurrentState;
    /// <summary>
    /// Number of parts whose shot has started but not finished. Fire's rotation callback raises it
    /// once per part, and each part's shot-done handler lowers it.
    /// </summary>
    private int m_TotalFiringGun;

    private void Awake()
    {
        Init();
        IsAI = true;
        m_EnemyType = EnemyType.MEDIUM;
        m_TargetType = IngameType.MAIN_FIGHTER;
    }

    public override void InitSpecification(int maxHp, int damage, float speed, float maxSpeed, float accel, int level)
    {
        base.InitSpecification(maxHp, damage, speed, maxSpeed, accel, level);
        // Starts the count at zero, because any positive leftover would make Fire return without
        // shooting.
        m_TotalFiringGun = 0;
        IsRotating = false;
    }
    
    public override void InitWeaponPart(PartInfo[] partInfos, int level)
    {
        base.InitWeaponPart(partInfos, level);
        // Each part is cast to an SPLightningLine pattern here and to a WeaponEyeLaser in Fire, so
        // any other part type throws InvalidCastException. Holding direction makes the beam aim
        // along its own start-to-end line.
        for (int i = 0; i < m_MainParts.Count; i++)
        {
            var mainPart = m_MainParts[i];
            ((SPLightningLine) mainPart.m_ShootPattern).SetHoldDirection(true);
            mainPart.onShootDoneEvent += () =>
            {
                // Undoes Fire's per-part increment and its slow rotation speed of 30. The change
                // to hover ends the wait state Fire entered.
                m_TotalFiringGun--;
                m_RotateSpeed = 240;
                IsRotating = false;
                GetFSM().ChangeState(CharacterHoverState.Instance);
            };
            
            mainPart.onStartShootEvent += () =>
            {
                // Rotates the up vector by the negated z angle to get the ship's facing, then
                // tests which side of that facing line the player lies on.
                Vector3 currVector = Utilss.RotateVector(Vector3.up, -this.transform.localEulerAngles.z);
                Vector3 facingPoint = this.transform.position + currVector;
                int xAxisDirection = 1;
                if (!Utilss.isLeft(this.transform.position, facingPoint, AIController.Instance.GetPlayerPosition()))
                {
                    xAxisDirection = -1;
                }
            
                // Example: with z = 10 and the player on the left, -10 + 30 = 20. On the other
                // side, -10 - 30 = -40, which the wrap below turns into 320.
                float localTurn = -this.transform.localEulerAngles.z + xAxisDirection * 30;
                if (localTurn > 360)
                {
                    localTurn -= 360;
                }

                if (localTurn < 0)
                {
                    localTurn += 360;
                }
                RotateSameTime(localTurn);

            };
        }
    }

    public override void Battlecry()
    {
        base.Battlecry();
        IsAI = true;
        FollowCamera(true);

        IsUsingFacingMoveInHover = false;
        GetFSM().ChangeState(CharacterHoverState.Instance);
    }

    public override void OnRunning()
    {
        base.OnRunning();
        m_CurrentState = GetFSM().CurrentState.ToString();
    }

    public override void OnWeaponRunning()
    {
        // Each part reloads every frame, and Fire is called once per ready part. Fire fires all
        // parts together and returns early while a volley is still counted.
        if (IsHoldingFire) return;
        
        if (!IsReadyToShoot())
        {
            return;
        }

        for (int i = 0; i < this.m_MainParts.Count; i++)
        {
            var mainPart = m_MainParts[i];
            mainPart.OnReloading();
            if (mainPart.IsReadyToShoot())
            {
                Fire();
            }
        }
    }
    
    public override void OnStartDead()
    {
        base.OnStartDead();
        GameManager.Instance.GetCameraController().Shake(0.075f);
    }
    
    public override void Fire()
    {
        if (IsAI)
        {
            // A volley is still running while any part has not reported its shot done.
            if (m_TotalFiringGun > 0)
                return;
            
            ReloadAll();
            // Aims at the normalized direction to the player rotated 180 degrees, so the ship
            // turns away from the player before firing.
            var targetAngle = (AIController.Instance.GetPlayerPosition() - transform.position).normalized;
            targetAngle = Utilss.RotateVector(targetAngle, 180);
            // The lambda runs when RotateTo completes, so counting, animation and firing happen
            // there, not at the moment Fire is called.
            RotateTo(targetAngle, 2, () =>
            {
                for (int i = 0; i < m_MainParts.Count; i++)
                {
                    // Incremented per part before it fires, so each part's shot-done decrement has
                    // a matching increment.
                    m_TotalFiringGun++;
                    var weaponEyeLaser = (WeaponEyeLaser)m_MainParts[i];
                    weaponEyeLaser.m_PartSprite.PlayAnimation("fly2", false);
                    weaponEyeLaser.Fire();
                    weaponEyeLaser.PlayStartEffect();
                }
                
                // Slow rotation during the volley; each shot-done handler sets it back to 240.
                m_RotateSpeed = 30;
                GetFSM().ChangeState(CharacterWaitState.Instance);
            });
        }
    }

    /// <summary>
    /// Leaves at once when no laser is firing; otherwise the handler added below runs after the
    /// one from InitWeaponPart and leaves once the last laser is done.
    /// </summary>
    public override void MoveOut()
    {
        // Boss parts never start leaving here.
        if (IsBossPart) return;
        if (m_TotalFiringGun == 0)
        {
            GetFSM().ChangeState(CharacterMoveOutState.Instance);
        }
        else
        {
            for (int i = 0; i < m_MainParts.Count; i++)
            {
                var mainPart = m_MainParts[i];
                ((SPLightningLine) mainPart.m_ShootPattern).SetHoldDirection(true);
                // Only switches to leaving once the count is back to zero, so the last finishing
                // part triggers the move-out.
                mainPart.onShootDoneEvent += () =>
                {
                    if (m_TotalFiringGun == 0)
                        GetFSM().ChangeState(CharacterMoveOutState.Instance);
                };
                
                mainPart.onStartShootEvent += () =>
                {
                    Vector3 currVector = Utilss.RotateVector(Vector3.up, -this.transform.localEulerAngles.z);
                    Vector3 facingPoint = this.transform.position + currVector;
                    int xAxisDirection = 1;
                    if (!Utilss.isLeft(this.transform.position, facingPoint, AIController.Instance.GetPlayerPosition()))
                    {
                        xAxisDirection = -1;
                    }
            
                    float localTurn = -this.transform.localEulerAngles.z + xAxisDirection * 30;
                    if (localTurn > 360)
                    {
                        localTurn -= 360;
                    }

                    if (localTurn < 0)
                    {
                        localTurn += 360;
                    }
                    RotateSameTime(localTurn);

                };
            }
        }
    }
    
}
