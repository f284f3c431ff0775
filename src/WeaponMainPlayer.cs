/*
 * Runs the main ship's weapon. On init or part change, it wires five shoot patterns to itself,
 * picks raycast layer masks for the laser by the owner's side, toggles the laser for part id 3 and
 * loads the owner's special skill. Fire dispatches to the pattern that matches the part id and
 * spends the special skill when its cooldown is ready. Each running tick casts the laser when it
 * is on and advances the skill cooldown. Damage, reload time and bullet count are derived from
 * part info, level, booster and super mode.
 */
using UnityEngine;

public class WeaponMainPlayer : MainPart
{
    /// <summary>
    /// Cached cast of m_Owner, filled lazily by GetFighter.
    /// </summary>
    private Fighter m_Fighter;

    // Damage
    public int m_Damage;
    /// <summary>
    /// Set by OnStartSuper and cleared by OnExitSuper and init. GetReloadTime halves the reload
    /// while it is true for part ids 1, 2 and 73.
    /// </summary>
    public bool IsSuper = false;
    #region SHOOT PATTERN
    public SPMainShipShoot1 m_MainShip1ShootPattern;
    public SPMainShipShoot2 m_MainShip2ShootPattern;
    public SPMainShipShoot3 m_MainShip3ShootPattern;
    public SPMainShipShoot4 m_MainShip4ShootPattern;
    public SPMainShip5Shoot m_MainShip5ShootPattern;
    #endregion
    #region LAZZER CONTORLLER
    public LaserController m_LaserController;
    #endregion

    /// <summary>
    /// Both masks start at -1, with every bit set, so all layers are hit unless init narrows them
    /// by the owner's side.
    /// </summary>
    LayerMask m_LaserLayerMask = -1;
    LayerMask m_SpecialLaserLayerMask = -1;

    /// <summary>
    /// Holds the special skill's cooldown and state. InitSkill configures it, OnUpdateAbilityPower
    /// advances it and Fire spends it.
    /// </summary>
    MainWeaponSkillCooldown m_MainWeaponSkillCooldown = new MainWeaponSkillCooldown();

    #region INIT DATA
    public override void init(int id, int level, int rank, float value1, float value2, Character owner, bool isFixedPosition = true)
    {
        base.init(id, level, rank, value1, value2, owner, isFixedPosition);

        IsSuper = false;

        if (m_Owner.m_IngameType == IngameType.ENEMY)
        {
            // Enemy-owned lasers hit layers 8 and 10: 256 | 1024 = 1280.
            int layer8Mask = 256;
            int layer10Mask = 1024;
            m_LaserLayerMask = layer8Mask | layer10Mask;
        }
        else if (m_Owner.m_IngameType == IngameType.MAIN_FIGHTER || m_Owner.m_IngameType == IngameType.NONE)
        {
            // Player-side lasers hit layers 9 and 10 (512 | 1024 = 1536), and the special laser
            // hits layer 10 alone.
            int layer9Mask = 512;
            int layer10Mask = 1024;
            m_LaserLayerMask = layer9Mask | layer10Mask;
            m_SpecialLaserLayerMask = layer10Mask;
        }

        #region SHOOT PATTERN SETUP

        // All five patterns are wired whatever the current part id is, because ChangePart switches
        // patterns without rewiring them.
        m_MainShip1ShootPattern.SetWeaponInterface(this);
        m_MainShip2ShootPattern.SetWeaponInterface(this);
        m_MainShip3ShootPattern.SetWeaponInterface(this);
        m_MainShip4ShootPattern.SetWeaponInterface(this);
        m_MainShip5ShootPattern.SetWeaponInterface(this);

        #region BULLET INFO SETUP
        m_MainShip1ShootPattern.SetBulletInfo(m_BulletInfo);
        m_MainShip2ShootPattern.SetBulletInfo(m_BulletInfo);
        m_MainShip3ShootPattern.SetBulletInfo(m_BulletInfo);
        m_MainShip4ShootPattern.SetBulletInfo(m_BulletInfo);
        m_MainShip5ShootPattern.SetBulletInfo(m_BulletInfo);
        #endregion

        // Only the third pattern receives the laser layer mask.
        m_MainShip3ShootPattern.SetLayerMask(m_LaserLayerMask);



        m_MainShip1ShootPattern.onStartShootCallback += OnStartShootCallback;
        m_MainShip2ShootPattern.onStartShootCallback += OnStartShootCallback;
        m_MainShip3ShootPattern.onStartShootCallback += OnStartShootCallback;
        m_MainShip4ShootPattern.onStartShootCallback += OnStartShootCallback;
        m_MainShip5ShootPattern.onStartShootCallback += OnStartShootCallback;

        m_MainShip1ShootPattern.onBulletAppearCallback += PlayFireEffect;
        m_MainShip2ShootPattern.onBulletAppearCallback += PlayFireEffect;
        m_MainShip3ShootPattern.onBulletAppearCallback += PlayFireEffect;
        m_MainShip4ShootPattern.onBulletAppearCallback += PlayFireEffect;
        m_MainShip5ShootPattern.onBulletAppearCallback += PlayFireEffect;

        m_MainShip1ShootPattern.SetBulletImpactCallback(OnBulletImpactCallback);
        m_MainShip2ShootPattern.SetBulletImpactCallback(OnBulletImpactCallback);
        m_MainShip3ShootPattern.SetBulletImpactCallback(OnBulletImpactCallback);
        m_MainShip4ShootPattern.SetBulletImpactCallback(OnBulletImpactCallback);
        m_MainShip5ShootPattern.SetBulletImpactCallback(OnBulletImpactCallback);
        #endregion

        // Part id 3 switches the laser on here. The laser image is set up and IsLaserOn is raised,
        // which OnCastingLaser checks each tick.
        if (id == 3)
        {
            m_LaserController.SetupLaserImage();
            SetActiveLaser(true);

            IsLaserOn = true;
            StartLaser();
        }
        else
        {
            if (m_LaserController != null)
            {
                SetActiveLaser(false);
                IsLaserOn = false;
            }
        }

        // Runs last and reaches the owner through GetFighter, so the owner must be a Fighter.
        InitSkill();
    }
    #endregion

    public void OnStartShootCallback()
    {

    }

    public void OnBulletImpactCallback()
    {
        // Plays the shooting sound keyed by the owner's character id on each bullet impact.
        SoundManager.Instance.PlayShootingSound(m_Owner.GetCharacterInfo().id);
    }

    public override void PlayFireEffect()
    {
        base.PlayFireEffect();
    }

    public void InitSkill()
    {
        int mainShipId = m_Owner.GetCharacterInfo().id;

        Skill skill = GetFighter().GetSpecialSkillByMainShipID(mainShipId);
        // With no special skill for this ship id, IsHasActiveSkill is false, so
        // OnUpdateAbilityPower never advances the cooldown.
        if (skill == null)
        {
            m_MainWeaponSkillCooldown.IsHasActiveSkill = false;
        }
        else
        {
            m_MainWeaponSkillCooldown.Setup(skill.GetValue(), skill.level);
        }
    }

    #region FIRE
    public void StartLaser()
    {
    }

    public override void Fire()
    {
        // The reload restarts on every call, even for a part id with no matching case, which fires
        // nothing.
        m_CurrentReloadTime = GetReloadTime();
        // Read once so that the pattern and the cooldown reset below agree on whether this shot is
        // special.
        bool isGoodToDoSkill = m_MainWeaponSkillCooldown.IsGoodToDoSkill();
        switch (m_PartInfo.id)
        {
            case 1:
                // The special flag and skill level are set on the pattern before its Shoot call.
                m_MainShip1ShootPattern.SetSpecialShoot(isGoodToDoSkill);
                m_MainShip1ShootPattern.SetSpecialShootLevel(m_MainWeaponSkillCooldown.level);
                m_MainShip1ShootPattern.Shoot();
                break;
            case 2:
                m_MainShip2ShootPattern.SetSpecialShoot(isGoodToDoSkill);
                m_MainShip2ShootPattern.SetSpecialShootLevel(m_MainWeaponSkillCooldown.level);
                m_MainShip2ShootPattern.Shoot();
                break;
            case 3:
                m_MainShip3ShootPattern.SetSpecialShoot(isGoodToDoSkill);
                m_MainShip3ShootPattern.SetSpecialShootLevel(m_MainWeaponSkillCooldown.level);
                m_MainShip3ShootPattern.Shoot();
                break;
            case 73:
                m_MainShip4ShootPattern.SetSpecialShoot(isGoodToDoSkill);
                m_MainShip4ShootPattern.SetSpecialShootLevel(m_MainWeaponSkillCooldown.level);
                m_MainShip4ShootPattern.Shoot();
                break;
            case 96:
                m_MainShip5ShootPattern.SetSpecialShoot(isGoodToDoSkill);
                m_MainShip5ShootPattern.SetSpecialShootLevel(m_MainWeaponSkillCooldown.level);
                m_MainShip5ShootPattern.Shoot();
                break;
        }

        // A special shot restarts the cooldown, marks it COOLDOWN and stops the fighter's charge
        // effect.
        if (isGoodToDoSkill == true)
        {
            m_MainWeaponSkillCooldown.Reload();
            m_MainWeaponSkillCooldown.m_SkillState = SkillState.COOLDOWN;
            GetFighter().StopSkillChargeEffect();
        }
    }
    public override void StopFire()
    {
        base.StopFire();
        if (m_LaserController != null)
            m_LaserController.gameObject.SetActive(false);
    }
    #endregion

    #region RUNNING
    protected override void OnRunning()
    {
        base.OnRunning();

        // The laser is cast before the skill update on each running tick.
        OnCastingLaser();
        OnUpdateAbilityPower();
    }

    private void OnUpdateAbilityPower()
    {
        if (m_MainWeaponSkillCooldown != null)
        {
            if (m_MainWeaponSkillCooldown.IsHasActiveSkill == true)
                m_MainWeaponSkillCooldown.UpdateCooldown();

            // When the cooldown reports it is ready for the effect, the state becomes CHARGE and
            // the fighter plays its charge effect until a special Fire stops it.
            if (m_MainWeaponSkillCooldown.IsGoodToStartEffect() == true)
            {
                m_MainWeaponSkillCooldown.m_SkillState = SkillState.CHARGE;
                GetFighter().PlaySkillChargeEffect();
            }
        }
    }

    private void OnCastingLaser()
    {
        if (IsLaserOn)
        {
            // A zero offset makes the ray and the drawn beam start at the weapon's own position.
            float distanceFromTheEndOfTheMuzzle = 0f;
            RaycastHit2D hit;
            Vector3 dir = GetFireDirection();
            dir.z = 0;
            Vector3 pos = transform.position + new Vector3(distanceFromTheEndOfTheMuzzle, 0, 0);

            // The normal mask is used unless the third pattern is in special shot, which limits
            // hits to the special mask.
            if (m_MainShip3ShootPattern.IsSpecialShoot() == false)
                hit = Physics2D.Raycast(pos, dir, 50, m_LaserLayerMask);
            else
                hit = Physics2D.Raycast(pos, dir, 50, m_SpecialLaserLayerMask);

            // With no hit within 50 units, the laser keeps its previous positions this frame.
            if (hit)
            {
                Vector2 v = new Vector2(transform.position.x, transform.position.y);
                Vector3 p1 = new Vector3(distanceFromTheEndOfTheMuzzle, 0);
                // The end point is relative to the weapon: with the weapon at (1, 2) and a hit at
                // (1, 10), p2 is (0, 8). The world hit point is passed as well.
                Vector2 p2 = hit.point - v;

                Vector3 lastPointPos = hit.point;
                m_LaserController.SetPosition(p1, p2, lastPointPos, 0);
                // Hits on colliders tagged BorderWall or TopBorderWall still draw the beam but
                // hide the hit point effect.
                if (!hit.collider.CompareTag("BorderWall") && !hit.collider.CompareTag("TopBorderWall"))
                {
                    m_LaserController.SetActiveHitPoint(true);
                    m_LaserController.SetPosition(p1, p2, lastPointPos, 0);
                }
                else
                {
                    m_LaserController.SetActiveHitPoint(false);
                }
            }
        }
    }
    #endregion
    #region SET METHODS
    public override void ChangePart(int id, int level, int rank, float value1, float value2)
    {
        base.ChangePart(id, level, rank, value1, value2);

        #region BUFFINFO
        // Buff info is reset on each part change. Its owner id comes from the parent owner when
        // this weapon's owner is a sub.
        m_BuffInfo.Init(BuffTypeID.NONE, 0, false);
        int ownerId = m_Owner.ID();
        if (m_Owner.IsSub == true)
            ownerId = m_Owner.m_Owner.ID();
        m_BuffInfo.SetOwnerID(ownerId);

        // The image refresh is skipped when the booster level is 5 or higher.
        if (m_Owner.GetCurrentBooster() < 5)
            UpdateImage();

        #endregion
        // The laser is switched on for part id 3 and off for every other part, using the same
        // setup as init.
        if (m_PartInfo.id == 3)
        {
            m_LaserController.SetupLaserImage();
            SetActiveLaser(true);

            IsLaserOn = true;
            StartLaser();
        }
        else
        {
            SetActiveLaser(false);
            IsLaserOn = false;
        }

        IsFinishedShoot = true;

        // The fire type is taken from the new part info before the bullet info, weapon effect and
        // skill are rebuilt for it.
        m_FireType = m_PartInfo.shootType;

        ConfigBulletInfo();

        ApplyWeaponEffect();

        InitSkill();
    }

    public void OnUpdateBooster()
    {
        int boosterLv = m_Owner.GetCurrentBooster();
        // A booster change only re-enables the laser when the weapon id is 3; other weapons are
        // untouched.
        if (m_ID == 3) //Light laser
        {
            SetActiveLaser(true);
        }
    }

    protected void SetActiveLaser(bool isActive)
    {
        // Weapons without a laser controller ignore the call.
        if (m_LaserController == null)
            return;
        m_LaserController.SetActive(isActive);
    }
    public void SetLaserWidth(float size)
    {
        if (m_LaserController != null)
        {
            m_LaserController.SetSize(size);
        }
    }

    public override void ConfigBulletInfo()
    {
        // After the base configuration, the glow color is looked up from the bullet's explosion
        // color.
        base.ConfigBulletInfo();

        // Update glow color 
        m_BulletInfo.glowColor = GameManager.Instance.GetGameData().GetExplosionColor(m_BulletInfo.explosionColor);
    }


    public override int GetBulletAmount()
    {
        // Fallback formula, used only for part ids with no case below. For example, bulletAmount
        // 2, increase 1 and level 25 give 2 + 1 × 2 = 4. Ids 1, 2, 73 and 96 take their count from
        // their pattern and the booster level instead.
        int bulletAmount = m_PartInfo.bulletAmount + (m_PartInfo.GetIncreaseBulletAmount() * (m_Level / 10));

        int currBoosterLv = m_Owner.GetCurrentBooster();

        switch (m_PartInfo.id)
        {
            case 1:
                {
                    bulletAmount = m_MainShip1ShootPattern.CountingBulletAmountByBooster(currBoosterLv);
                }
                break;
            case 2:
                {
                    bulletAmount = m_MainShip2ShootPattern.CountingBulletAmountByBooster(currBoosterLv, m_PartInfo);
                }
                break;
            case 73:
                {
                    bulletAmount = m_MainShip4ShootPattern.CountingBulletAmountByBooster(currBoosterLv);
                }
                break;
            case 96:
                {
                    bulletAmount = m_MainShip5ShootPattern.CountingBulletAmountByBooster(currBoosterLv);
                }
                break;
        }

        return bulletAmount;
    }

    public override float GetAttackSpeed()
    {
        // Returns the raw reload time, unaffected by super mode.
        return m_ReloadTime;
    }
    public override int GetDamage()
    {
        int result = m_Owner.GetBaseDamage();

        int baseDamage = result;
        // Damage is a percentage of the owner's base damage that grows per level. For example,
        // base 200, damage 50 and increaseDamage 5 at level 3 give 50 + 10 = 60 percent, so 200 ×
        // 60 / 100 = 120 before CountDamage. Integer division drops any fraction.
        int addPercent = m_PartInfo.damage + (int)(m_PartInfo.increaseDamage * (m_Level - 1));

        result = (result * addPercent) / 100;

        result = m_Owner.CountDamage(result);
        return result;
    }

    public override float GetReloadTime()
    {
        if (IsSuper == true)
        {
            // Super mode halves the reload for these ids, so 0.8 becomes 0.8 − 0.4 = 0.4. Other
            // ids keep the full time.
            if (m_PartInfo.id == 1 || m_PartInfo.id == 2 || m_PartInfo.id == 73)
                return m_ReloadTime - ((m_ReloadTime * 50) / 100);
        }

        return m_ReloadTime;
    }

    #endregion

    public void OnStartSuper()
    {
        IsSuper = true;
    }
    public void OnExitSuper()
    {
        IsSuper = false;
    }

    #region GETTER SETTER
    public Fighter GetFighter()
    {
        // Cast once and cached. It stays null while m_Owner is null, and the cast throws if the
        // owner is not a Fighter.
        if (m_Fighter == null)
        {
            if (m_Owner != null)
                m_Fighter = (Fighter)m_Owner;
        }
        return m_Fighter;
    }
    #endregion
}
