/*
 * Implements a laser weapon part that runs a charge-then-shoot cycle. Fire only marks the part
 * busy and hides its tail. PlayStartEffect begins a 1 s charge, after which OnRunning moves to a 2
 * s shooting phase that plays the laser and calls the lightning-line pattern every frame while
 * between 1.7 and 0 s remain. When shooting ends, the laser and precharge stop, the part reloads
 * and becomes ready again, the tail returns and the shoot-done event fires. StopFire does the same
 * at once, and Reset does it without raising the event.
 */
using UnityEngine;

public class WeaponEyeLaser : MainPart
{
    public ParticleSystem m_Tail;
    public LaserController m_LaserController;
    
    SPLightningLine m_SPLightingLine;

    bool IsCharging;
    bool IsShooting;

    float m_ChargeTime = 1f;
    float m_ShootingTime = 3f;
    bool IsReadyNextShoot = true;
    /// <summary>
    /// This mask covers every layer until init narrows it.
    /// </summary>
    LayerMask m_LaserMaskLayer = ~0;

    public override void init(int id, int level, int rank, float value1, float value2, Character owner, bool isFixedPosition = true)
    {
        base.init(id, level, rank, value1, value2, owner, isFixedPosition);

        m_LaserController.ResetLaser();

        ShowTail(true);

        // The shoot pattern must be an SPLightningLine, or this cast throws.
        m_SPLightingLine = (SPLightningLine)m_ShootPattern;

        // The laser mask is narrowed to layers 8 and 13 only and passed to the lightning pattern.
        int playerLayer  = 1 << 8;
        int playerLayer2 = 1 << 13;

        m_LaserMaskLayer = playerLayer | playerLayer2;
        m_SPLightingLine.SetLayerMask(m_LaserMaskLayer);

        IsShooting = false;
        m_ShootingTime = 0;

        m_LaserController.StopLaser();
        m_LaserController.StopPreCharge();
        IsReadyNextShoot = true;

        Reload();
    }

    void OnEnable()
    {
        m_LaserController.StopPreCharge();
    }
    public void PlayStartEffect()
    {
        m_ChargeTime = 1f;
        IsCharging = true;

        m_LaserController.PlayPreCharge();
    }

    public void PlayLaser()
    {
        this.DoStartShootEvent();

        IsFinishedShoot = false;

        m_LaserController.PlayLaser();
    }

    public override void Fire()
    {
        // While a cycle is in progress, extra Fire calls are ignored until shooting ends, StopFire
        // runs or Reset runs.
        if (!IsReadyNextShoot)
            return;

        IsReadyNextShoot = false;
        ShowTail(false);
    }

    protected override void OnRunning()
    {
        base.OnRunning();

        if (IsHoldingFire)
            return;

        if (!this.IsDead())
        {
            if (IsCharging)
            {
                OnCharging();
            }

            if (IsShooting)
            {
                OnShooting();
            }
        }
    }

    void OnCharging()
    {
        m_ChargeTime -= Time.deltaTime;

        // Once the charge runs out, the laser starts with a 2 s shooting window.
        if(m_ChargeTime <= 0)
        {
            IsCharging = false;
            IsShooting = true;
            m_ShootingTime = 2f;
            PlayLaser();
        }
    }

    void OnShooting()
    {
        m_ShootingTime -= Time.deltaTime;

        // For the first 0.3 s of the window nothing is shot. After that, Shoot runs every frame
        // until the timer reaches 0.
        if (m_ShootingTime < 1.7f && m_ShootingTime > 0f)
        {
            m_SPLightingLine.Shoot();
        }

        if (m_ShootingTime <= 0)
        {
            IsShooting = false;
            IsFinishedShoot = true;

            m_LaserController.StopLaser();
            m_LaserController.StopPreCharge();
            IsReadyNextShoot = true;
            Reload();

            ShowTail(true);
            m_PartSprite.PlayAnimation("fly", false, 0);

            DoShootDoneEvent();
        }
    }

    public void ShowTail(bool isActive)
    {
        if (isActive)
            m_Tail.Play(false);
        else
            m_Tail.Stop(false);
    }

    public override Vector3 GetFireDirection()
    {
        // This is the owner's negated z rotation turned a further half turn and lifted to a
        // non-negative value. Owner z 30 gives -210, which becomes 150.
        float angle = -m_Owner.transform.localEulerAngles.z - 180;
        while (angle < 0)
            angle += 360;

        Vector3 dir = Utilss.RotateVector(Vector3.up, angle);
        return dir;
    }

    public override void StopFire()
    {
        base.StopFire();

        IsFinishedShoot = true;
        IsCharging = false;
        IsShooting = false;
        m_ShootingTime = 0;

        m_LaserController.StopLaser();
        m_LaserController.StopPreCharge();
        IsReadyNextShoot = true;
        Reload();

        ShowTail(true);

        // The owner must be an Enemy. Boss parts return to idle1 and other owners to fly.
        if (!((Enemy)m_Owner).IsBossPart)
            m_PartSprite.PlayAnimation("fly", false, 0);
        else
            m_PartSprite.PlayAnimation("idle1");

        DoShootDoneEvent();
    }

    public override void Reset()
    {
        base.Reset();

        IsCharging = false;
        IsShooting = false;
        m_ShootingTime = 0;

        m_LaserController.StopLaser();
        m_LaserController.StopPreCharge();
        IsReadyNextShoot = true;
        Reload();

        ShowTail(true);

        // Reset restores the same animations as StopFire but does not raise the shoot-done event.
        if (!((Enemy)m_Owner).IsBossPart)
            m_PartSprite.PlayAnimation("fly", false, 0);
        else
            m_PartSprite.PlayAnimation("idle1");
    }
}
