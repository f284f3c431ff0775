/*
 * Drives the player's fighter ship: setup from equipped parts and cards, pointer-driven movement,
 * damage handling, item pickup and booster levels. InitData must run before InitFighterPower,
 * because the part lists and ID/level lists it copies are what every later lookup indexes. During
 * play, state-machine callbacks (OnStartInControll/OnInControlling/OnExitInControl,
 * OnStartWin/OnWinning, OnRunning) move the ship and count down timers. Collisions route through
 * OnHit into Damaged, and pickups through OnGetItem. Booster changes go through
 * RecountBaseFighterPower, which rebuilds damage and laser width before buffs are reapplied.
 */
using System.Collections;
using System.Collections.Generic;
using MirzaBeig.VFX;
using UnityEngine;

/// <summary>
/// The per-slot lists and lookups below share one index order: 0 is the main part, 1 the sub part
/// and 2 the core power part.
/// </summary>
public class Fighter : Character
{
    /// <summary>
    /// Set by InitData or SetControlMode. DRAG keeps the ship at a fixed offset from the pointer,
    /// while TRACKING steers it toward a point just above the pointer.
    /// </summary>
    private ControlMode m_ControlMode;
    /// <summary>
    /// Only the main player writes to the profile: gold, engagement points and the selected part
    /// for each slot.
    /// </summary>
    public bool IsMainPlayer;
    public GameObject m_BlockShield;
    public GameObject m_ExplosionEffect;
    public GameObject m_Wings;

    /// <summary>
    /// Replaced with the character info id in InitFighterPower and with the picked-up ID in
    /// OnChangeMainPart. It selects the "Wing_" prefab and the rank damage bonus.
    /// </summary>
    [HideInInspector] public int m_CurrentMainShipID = 1;
    [HideInInspector] public int m_CurrentMainRank = 1;
    [HideInInspector] public int m_CurrentSubRank = 1;
    [HideInInspector] public int m_CurrentCoreRank = 1;
    public WeaponMainPlayer m_WeaponMainPlayer;
    public CircleCollider2D m_MagnetCollider;

    private Vector3 m_RootMousePosition;
    /// <summary>
    /// Taken when control starts in DRAG mode, so the ship keeps its distance from the pointer
    /// instead of jumping under it.
    /// </summary>
    private Vector3 m_OffsetMouse;
    /// <summary>
    /// -1 while turning left, 1 while turning right, 0 in the middle pose.
    /// </summary>
    private int m_TurnDirection = 0;
    /// <summary>
    /// Seconds of no horizontal movement before the ship returns to the middle pose.
    /// UpdateTurnState resets it to 0.5 on each new turn.
    /// </summary>
    private float m_ReturnMiddleTime = 0.5f;
    /// <summary>
    /// While positive, OnRunning moves the circle markers onto the sub fighters. When it reaches
    /// zero they get their "Disappear" trigger.
    /// </summary>
    private float m_ActiveChangeSubShipEffectTime = 0f;
    /// <summary>
    /// Fly-out target for the win sequence, computed once in OnStartWin.
    /// </summary>
    private Vector3 m_OutPosition;
    /// <summary>
    /// Paired by index with m_SubPart.GetSubFighter(). OnRunning reads sub fighter i for every
    /// marker, so there must be at least as many sub fighters as markers.
    /// </summary>
    public Transform[] m_CircleTargets;
    private float m_WinningTime;
    /// <summary>
    /// Keeps camera shakes at least 2 seconds apart. It counts down in OnRunning.
    /// </summary>
    private float m_ShakeTimeCooldown;
    /// <summary>
    /// Set by ActiveCorePower. When true, leaving control delays the slow-mode prompt by 2 seconds.
    /// </summary>
    private bool m_IsHoldingSlowMode = false;

    /// <summary>
    /// Indexed by the main part's position in m_MainMachineParts, not by its ID. See UpdateTail.
    /// </summary>
    public ParticleSystems[] m_TailParticles;
    public ParticleSystems m_PowerUpEffect;
    public ParticleSystems m_SuperUpEffect;

    #region Cards

    /// <summary>
    /// True once HP has dropped to 30% or less and "ActiveDangerousTime" has fired. It makes the
    /// activate and deactivate events fire once per crossing.
    /// </summary>
    private bool m_IsDangerousTime;
    /// <summary>
    /// When true, each gold pickup adds one more copy of its base amount.
    /// </summary>
    private bool m_IsDoubleGoldEver;

    #endregion

    #region Machine info

    /// <summary>
    /// m_UsingPartIDs and m_CurrentPartLevels are read at indexes 0 to 2 throughout, so they need
    /// at least three entries.
    /// </summary>
    private List<int> m_UsingPartIDs = new List<int>();
    private List<Card> m_Cards = new List<Card>();
    private List<int> m_CurrentPartLevels = new List<int>();
    private List<MachinePart> m_MainMachineParts = new List<MachinePart>();
    private List<MachinePart> m_SubMachineParts = new List<MachinePart>();
    private List<MachinePart> m_CorePowerMachineParts = new List<MachinePart>();
    private List<Skill> m_Skills = new List<Skill>();

    #endregion

    private Pet m_Pet;

    /// <summary>
    /// A damage buff created at value 0 and put into m_AddedBuffes during InitFighterPower.
    /// </summary>
    private BuffInfo m_AttackDamageBooster = new BuffInfo();
    private AbilityPowerStartEffect m_AbilityPowerEffects;

    /// <summary>
    /// The player targets enemies and is flagged as non-AI.
    /// </summary>
    void Awake()
    {
        Init();
        m_TargetType = IngameType.ENEMY;
        IsAI = false;
    }

    /// <summary>
    /// Sub fighters are separate objects, so they are toggled one by one alongside the main one.
    /// </summary>
    public void Show(bool isShow)
    {
        gameObject.SetActive(isShow);

        for (int i = 0, size = m_SubPart.GetSubFighter().Count; i < size; i++)
        {
            m_SubPart.GetSubFighter()[i].gameObject.SetActive(isShow);
        }
    }

    #region Character override

    public override void InitCharacterInfo(CharacterInfo chf)
    {
        base.InitCharacterInfo(chf);
        // The player's collider is set to 0.4 after the base setup.
        SetCollider(0.4f);
    }

    /// <summary>
    /// The bullet explosion color is read from the main part's level milestone. This needs InitData
    /// to have filled m_MainMachineParts and m_UsingPartIDs first, since GetCurrentPartMilestone
    /// indexes both.
    /// </summary>
    public override void InitWeaponPart(PartInfo[] partInfos, int level)
    {
        base.InitWeaponPart(partInfos, level);

        int milestone = GetCurrentPartMilestone(PartType.MAIN);
        BulletExplosionColor pBec = GameManager.Instance.GetGameData().GetPlayerExplosionColorType(milestone);
        m_MainParts[0].SetBulletExplodeEffectColor(pBec);

        UpdateTail();
    }

    #endregion

    /// <summary>
    /// Each list is copied into a new List, so entries the caller adds or removes later do not
    /// reach the fighter. The control mode defaults to DRAG.
    /// </summary>
    public void InitData(CharacterInfo charInfo, List<MachinePart> mains, List<MachinePart> subs,
        List<MachinePart> cores, List<int> partIDs, List<int> partLevels, List<Card> _cards, List<Skill> _skills,
        ControlMode cm = ControlMode.DRAG)
    {
        m_CharacterInfo = charInfo;
        m_MainMachineParts = new List<MachinePart>(mains);
        m_SubMachineParts = new List<MachinePart>(subs);
        m_CorePowerMachineParts = new List<MachinePart>(cores);
        m_UsingPartIDs = new List<int>(partIDs);
        m_Cards = new List<Card>(_cards);
        m_Skills = new List<Skill>(_skills);
        m_CurrentPartLevels = new List<int>(partLevels);
        m_ControlMode = cm;
    }

    /// <summary>
    /// Must follow InitData and part setup, because it reads m_CorePart and m_MainParts and the
    /// part level list. It resets boosters to 0, sets HP from GetHPs and damage from the main
    /// level's power info, then applies card bonuses and the main ship's rank damage.
    /// </summary>
    public void InitFighterPower()
    {
        m_CurrentBooster = 0;
        m_PreviousBooster = 0;

        m_CurrentMainShipID = m_CharacterInfo.id;
        m_IsDangerousTime = false;

        UpdateWings();

        // Levels come from the copied level list in slot order, not from the machine part objects.
        int mainLevel = m_CurrentPartLevels[0];
        int subLevel = m_CurrentPartLevels[1];
        int coreLevel = m_CurrentPartLevels[2];

        PowerInfo mainPower = GameManager.Instance.GetGameData().GetPowerInfo(mainLevel);
        PowerInfo corePower = GameManager.Instance.GetGameData().GetPowerInfo(coreLevel);
        PowerInfo subPower = GameManager.Instance.GetGameData().GetPowerInfo(subLevel);

        int hp = GetHPs();

        float attackOfMain = mainPower.MainDamage;

        float speed = m_CharacterInfo.speed;
        float maxSpeed = m_CharacterInfo.maxSpeed;
        float accele = m_CharacterInfo.acceleration;

        // Main damage is truncated to int before it becomes the base attack.
        InitSpecification(hp, (int) attackOfMain, speed, maxSpeed, accele, m_Level);

        // AttackDamage Buff
        m_AttackDamageBooster.Init(BuffTypeID.DAMAGE, 0, false);
        m_AddedBuffes.Add(m_AttackDamageBooster);

        m_CorePart.OnExecutePowerCore();

        UpdateShieldAuraColor();

        GUIManager.Instance.GetPanelIngame().UpdateBoosterBar(0);

        // In debug mode the collider is disabled, so no trigger hits or pickups reach the fighter.
        if (GameManager.Instance.IsInDebugMode())
        {
            m_Collider.enabled = false;
        }

        UpdateWings();

        // Each card with id 11 adds its value, truncated to int, as extra damage. Two cards worth
        // 5 and 3 add 8.
        List<Card> ic11 = GetCardByID(11);

        for (int i = 0; i < ic11.Count; i++)
        {
            AddIncreaseDamage((int) ic11[i].GetValue());
        }

        List<Card> ic12 = GetCardByID(12);

        for (int i = 0; i < ic12.Count; i++)
        {
            AddIncreaseSubShipDamage((int) ic12[i].GetValue());
        }

        // Card 10 values add to m_SuperTime, which OnRunning counts down.
        List<Card> ic10 = GetCardByID(10);

        for (int i = 0; i < ic10.Count; i++)
        {
            m_SuperTime += ic10[i].GetValue();
        }

        // The current main ship ID must exist in the main machine list, since the result is used
        // without a null check.
        MachinePart mainPart = GetMachinePartByID(m_CurrentMainShipID, PartType.MAIN);
        int rankDamage = mainPart.GetRankValue();

        AddIncreaseDamage(rankDamage);

        // With the magnet pre-booster, a visual effect is parented to the fighter at local offset
        // (-1, 0.7).
        bool hasMagnetBooster = GameManager.Instance.IsUsingPreBooster(PreBoosterType.MAGNET);
        if (hasMagnetBooster)
        {
            GameObject magnetEffect = SpriteManager.Instance.m_MagnetSpinePrefab;
            GameObject spineEffect = Instantiate(magnetEffect, transform);
            spineEffect.transform.localPosition = new Vector3(-1f, 0.7f);
        }

        EventManager.TriggerEvent("UpdateSkillButton");
    }

    public override void InitShieldPart(int id, int level, int rank, float value1, float value2)
    {
        base.InitShieldPart(id, level, rank, value1, value2);
        // The core rank is kept because GetHPs adds its rank-changed percentage.
        m_CurrentCoreRank = rank;
    }

    public override void InitSubPart(int id, int level, int rank, float value1, float value2)
    {
        base.InitSubPart(id, level, rank, value1, value2);
        // The sub rank is kept for OnChangeSubPart-style refreshes and for reading elsewhere.
        m_CurrentSubRank = rank;
    }

    public void InitPet()
    {
    }

    public void InitMagnetRange(float range)
    {
        // The pickup radius is written straight to the collider, in the collider's local units.
        m_MagnetCollider.radius = range;
    }

    /// <summary>
    /// The explosion object is moved to the fighter's parent before it plays. A child of the
    /// inactive fighter would otherwise stay hidden.
    /// </summary>
    public void Disappear()
    {
        gameObject.SetActive(false);
        m_ExplosionEffect.transform.SetParent(transform.parent);
        m_ExplosionEffect.transform.position = transform.position;
        m_ExplosionEffect.SetActive(true);
        m_ExplosionEffect.GetComponent<ParticleSystems>().play();

        for (int i = 0, size = m_SubPart.GetSubFighter().Count; i < size; i++)
        {
            m_SubPart.GetSubFighter()[i].gameObject.SetActive(false);
        }
    }

    public override void Regen()
    {
        base.Regen();

        // Refreshes the HP bar after regeneration, which can also clear the danger state once HP
        // is back above 30%.
        UpdatePlayerUIHPBar();
    }

    /// <summary>
    /// Restores full HP, turns the collider back on and restarts at booster level 3 with no saved
    /// previous level. The danger state and HUD are reset before the fighter goes back to waiting.
    /// </summary>
    public void Revive()
    {
        m_HP = m_MaxHp;
        m_Collider.enabled = true;
        gameObject.SetActive(true);
        m_SuperTime = 0;
        m_CurrentBooster = 3;
        m_PreviousBooster = 0;
        m_Wings.SetActive(false);

        for (int i = 0, size = m_SubPart.GetSubFighter().Count; i < size; i++)
        {
            m_SubPart.GetSubFighter()[i].gameObject.SetActive(true);
        }

        GUIManager.Instance.GetPanelIngame().SetCurrentHpBar(100);
        GUIManager.Instance.GetPanelIngame().UpdateBoosterBar(m_CurrentBooster);
        GameManager.Instance.UpdateMediumDropChance(m_CurrentBooster);

        EventManager.TriggerEvent("DeactiveDangerousTime");
        m_IsDangerousTime = false;

        UpdateImage();

        GetFSM().ChangeState(CharacterWaitState.Instance);
    }

    private void UpdateShieldAuraColor()
    {
        // The aura color is looked up by the equipped core power part's ID.
        int itemID = GetUsingPartID(PartType.COREPOWER);
        Color newColor = GameManager.Instance.GetGameData().GetAuraItemColor(itemID);
        m_CorePart.SetShieldAuraColor(newColor);
    }

    /// <summary>
    /// Rebuilds base HP and damage from the current part levels and booster count, sets every main
    /// weapon's laser width, then reapplies all buffs. Every main part must be a WeaponMainPlayer,
    /// or the cast throws.
    /// </summary>
    private void RecountBaseFighterPower()
    {
        int mainLevel = GetCurrentPartLevel(PartType.MAIN);
        int coreLevel = GetCurrentPartLevel(PartType.COREPOWER);
        int subLevel = GetCurrentPartLevel(PartType.SUB);

        PowerInfo mainPower = GameManager.Instance.GetGameData().GetPowerInfo(mainLevel);
        PowerInfo corePower = GameManager.Instance.GetGameData().GetPowerInfo(coreLevel);
        PowerInfo subPower = GameManager.Instance.GetGameData().GetPowerInfo(subLevel);

        int hp = GetHPs();

        float attackOfMain = mainPower.MainDamage;
        // Each booster level adds 4% of main damage. MainDamage 50 at booster 3 gives 50 +
        // (3*4*50)/100 = 56.
        attackOfMain += (m_CurrentBooster * 4 * attackOfMain) / 100;

        float finalAttack = attackOfMain;

        m_BaseMaxHp = hp;
        m_BaseDamage = (int) finalAttack;
        m_Damage = (int) finalAttack;

        for (int i = 0, size = m_MainParts.Count; i < size; i++)
        {
            ((WeaponMainPlayer) m_MainParts[i]).SetLaserWidth((m_CurrentBooster * 0.2f) + 0.5f);
        }

        ReExecuteAllBuff();
    }

    /// <summary>
    /// Adds the power-info HP of every core entry whose ID matches the equipped core ID. It then
    /// raises the total by a percentage equal to the card 7 total plus the core rank's changed
    /// value. Base 200 with 15% gives 200 + 3000/100 = 230, using integer division.
    /// </summary>
    private int GetHPs()
    {
        List<MachinePart> mCoreParts = m_CorePowerMachineParts;
        int corePartID = m_UsingPartIDs[2];
        int changedRankValue = GameManager.Instance.GetGameData().GetRankChangedValue(m_CurrentCoreRank);
        int hp = 0;

        for (int i = 0, size = mCoreParts.Count; i < size; i++)
        {
            MachinePart mCorePart = mCoreParts[i];
            int coreLevel = mCorePart.level;
            int hpLevel = GameManager.Instance.GetGameData().GetPowerInfo(coreLevel).HP;

            if (mCorePart.id == corePartID)
            {
                hp += hpLevel;
            }
        }

        // The card total is truncated to int before the rank percentage is added.
        int hpPer = (int) GetTotalValueByCardID(7);
        hpPer += changedRankValue;
        hp += (hp * hpPer) / 100;

        return hp;
    }

    /// <summary>
    /// Requests are ignored while the game manager says pausing isn't allowed, and once the fighter
    /// is in the win state.
    /// </summary>
    public void SetActiveControll(bool isActive)
    {
        if (!GameManager.Instance.IsGoodToPause() || GetFSM().CurrentState == FighterWinState.Instance)
        {
            return;
        }

        if (isActive)
        {
            GetFSM().ChangeState(FighterInControlState.Instance);
        }
        else
        {
            GetFSM().ChangeState(CharacterWaitState.Instance);
        }
    }

    /// <summary>
    /// Firing stops before the state changes, so the win fly-out happens without shooting.
    /// </summary>
    public void Win()
    {
        StopFire();
        GetFSM().ChangeState(FighterWinState.Instance);
    }

    public override void StopFire()
    {
        // Sets IsHoldingFire, then stops the main weapon and each sub fighter's weapon.
        IsHoldingFire = true;
        m_WeaponMainPlayer.StopFire();

        for (int i = 0, size = m_SubPart.GetSubFighter().Count; i < size; i++)
        {
            Character sc = m_SubPart.GetSubFighter()[i];
            sc.StopFire();
        }
    }

    public void OnStartWin()
    {
        // The collider is turned off so nothing hits the ship on its way out.
        m_WinningTime = 0f;
        m_Collider.enabled = false;
        // The target is 18 units above the camera, at the fighter's current x. The ship flies
        // straight up off screen.
        m_OutPosition = GameManager.Instance.m_CameraController.transform.position + new Vector3(0, 18f, 0);
        m_OutPosition = new Vector3(transform.position.x, m_OutPosition.y, m_OutPosition.z);
    }

    /// <summary>
    /// Waits one second of win time, then steps toward the out position each frame. Unity's Vector3
    /// == compares within a small tolerance, so arrival is detected once the step lands on or next
    /// to the target.
    /// </summary>
    public void OnWinning()
    {
        m_WinningTime += Time.deltaTime;

        if (m_WinningTime < 1f)
        {
            return;
        }

        transform.position += moveToTarget(m_OutPosition);

        if (transform.position == m_OutPosition)
        {
            GetFSM().ChangeState(CharacterWaitState.Instance);
        }
    }

    public void OnExitWin()
    {
    }

    public void OnStartInControll()
    {
        // Speed is reset for the fighter and each sub fighter, undoing any change made while
        // control was off.
        m_Speed = m_BaseSpeed;

        List<Character> subCharacters = m_SubPart.GetSubFighter();

        for (int i = 0, size = subCharacters.Count; i < size; i++)
        {
            subCharacters[i].ResetSpeed();
        }

        if (m_ControlMode == ControlMode.DRAG)
        {
            // Offset is ship minus pointer in world space. OnInControlling adds it back each frame
            // so the ship keeps that distance.
            Vector3 dMousePosVectorInWorld = GameManager.Instance.GetMainCamera().ScreenToWorldPoint(Input.mousePosition);
            Vector3 myPos = transform.position;
            m_OffsetMouse = myPos - dMousePosVectorInWorld;
        }

        GUIManager.Instance.GetPanelIngame().ActiveSlowMode(false);
    }

    public override void OnStartMove()
    {
        base.OnStartMove();
    }

    /// <summary>
    /// Each frame it picks a target from the pointer according to the control mode, moves toward
    /// it, and derives the turn pose from the sign of the horizontal step. Dead fighters skip all
    /// of this.
    /// </summary>
    public void OnInControlling()
    {
        if (IsDead())
        {
            return;
        }

        if (m_ControlMode == ControlMode.TRACKING)
        {
            Vector3 mousePosition = GameManager.Instance.GetMainCamera().ScreenToWorldPoint(Input.mousePosition);
            // In TRACKING mode the target sits one unit above the pointer. Only x is clamped to
            // ±5.4, and y is not limited.
            mousePosition.y += 1;

            if (mousePosition.x > 5.4f)
            {
                mousePosition.x = 5.4f;
            }

            if (mousePosition.x < -5.4f)
            {
                mousePosition.x = -5.4f;
            }

            mousePosition.z = 0;
            m_MovingTargetPos = mousePosition;
        }
        else
        {
            Vector3 mousePosition = GameManager.Instance.GetMainCamera().ScreenToWorldPoint(Input.mousePosition);
            mousePosition += m_OffsetMouse;

            if (mousePosition.x > 5.4f)
            {
                mousePosition.x = 5.4f;
            }

            if (mousePosition.x < -5.4f)
            {
                mousePosition.x = -5.4f;
            }

            // In DRAG mode y is clamped to 9 units either side of the camera. With the camera at
            // y=20, a target at y=31 becomes 29.
            float topScreen = GameManager.Instance.GetCameraController().transform.position.y + 9f;
            float bottomScreen = GameManager.Instance.GetCameraController().transform.position.y - 9f;

            if (mousePosition.y < bottomScreen)
            {
                mousePosition.y = bottomScreen;
            }

            if (mousePosition.y > topScreen)
            {
                mousePosition.y = topScreen;
            }

            mousePosition.z = 0;
            m_MovingTargetPos = mousePosition;
        }

        Vector3 vm = moveToTarget(m_MovingTargetPos);
        Vector3 beforePosition = transform.position;

        transform.position += vm;
        Vector3 direction = (transform.position - beforePosition);

        // A zero step normalizes to zero, so a ship that did not move sideways falls into the
        // countdown back to the middle pose.
        if (direction.normalized.x < 0)
        {
            UpdateTurnState(-1);
        }
        else if (direction.normalized.x > 0)
        {
            UpdateTurnState(1);
        }
        else
        {
            m_ReturnMiddleTime -= Time.deltaTime;

            if (m_ReturnMiddleTime <= 0f)
            {
                UpdateTurnState(0);
            }
        }
    }

    /// <summary>
    /// m_AbilityPowerEffects is found in UpdateImage and stays null until it has run.
    /// </summary>
    public void PlaySkillChargeEffect()
    {
        if (m_AbilityPowerEffects != null)
        {
            m_AbilityPowerEffects.PlayEffects();
        }
    }

    public void StopSkillChargeEffect()
    {
        if (m_AbilityPowerEffects != null)
        {
            m_AbilityPowerEffects.StopEffects();
        }
    }

    /// <summary>
    /// Acts only on a change. A left or right turn restarts the 0.5-second return timer, and the
    /// animation trigger fires once per change.
    /// </summary>
    private void UpdateTurnState(int turn)
    {
        if (m_TurnDirection != turn)
        {
            if (turn != 0)
            {
                m_ReturnMiddleTime = 0.5f;
            }

            m_TurnDirection = turn;

            TriggerAnimByTurn();
        }
    }

    private void PlayAnimByTurn()
    {
        // Picks the animation set from the main part level in steps of ten, for example level 23
        // gives 3. Booster 5 or more forces set 5, giving names like "level3-r" or "level5-l".
        int id = (m_MainParts[0].Level / 10) + 1;

        if (m_CurrentBooster >= 5)
        {
            id = 5;
        }

        switch (m_TurnDirection)
        {
            case 1:
                m_Image.PlayAnimation("level" + id + "-r");
                break;
            case -1:
                m_Image.PlayAnimation("level" + id + "-l");
                break;
            case 0:
                m_Image.PlayAnimation("level" + id, true);
                break;
        }
    }

    /// <summary>
    /// Fires the turn trigger on the fighter, then the same trigger on every sub fighter after the
    /// switch. On a right turn the sub fighters also receive "TurnLeft" first.
    /// </summary>
    private void TriggerAnimByTurn()
    {
        string anim = "Idle";

        switch (m_TurnDirection)
        {
            case 1:
                anim = "TurnRight";
                m_Image.TriggerAnim(anim);

                for (int i = 0, size = m_SubPart.GetSubFighter().Count; i < size; i++)
                {
                    m_SubPart.GetSubFighter()[i].m_Image.TriggerAnim("TurnLeft");
                }

                break;
            case -1:
                anim = "TurnLeft";
                m_Image.TriggerAnim(anim);
                break;
            case 0:
                anim = "Idle";
                m_Image.TriggerAnim(anim);
                break;
        }

        for (int i = 0, size = m_SubPart.GetSubFighter().Count; i < size; i++)
        {
            m_SubPart.GetSubFighter()[i].m_Image.TriggerAnim(anim);
        }
    }

    /// <summary>
    /// Restores speed and the middle pose. Unless the game is paused or the next state is win or
    /// dead, it shows the slow-mode prompt at once, or after 2 seconds if a core power use asked to
    /// hold it.
    /// </summary>
    public void OnExitInControl()
    {
        m_Speed = m_BaseSpeed;
        UpdateTurnState(0);

        if (!GameManager.Instance.IsPauseGame() && GetFSM().NextState != FighterWinState.Instance &&
            GetFSM().NextState != CharacterDeadState.Instance)
        {
            if (!m_IsHoldingSlowMode)
            {
                GUIManager.Instance.GetPanelIngame().ActiveSlowMode(true);
            }
            else
            {
                StartCoroutine(OnWaitingActiveSkill());
            }
        }
    }

    /// <summary>
    /// After 2 seconds the hold flag is cleared. The prompt is shown only if the match is still
    /// running, not paused, and the fighter is still waiting.
    /// </summary>
    IEnumerator OnWaitingActiveSkill()
    {
        yield return Yielders.Get(2f);

        m_IsHoldingSlowMode = false;

        if (!GameManager.Instance.IsLoss && !GameManager.Instance.IsWon && !GameManager.Instance.IsPauseGame() &&
            GetFSM().CurrentState == CharacterWaitState.Instance)
        {
            GUIManager.Instance.GetPanelIngame().ActiveSlowMode(true);
        }
    }

    /// <summary>
    /// Cooldowns and the sub-ship marker effect run even while dead. Base running logic and the
    /// super countdown only run while alive.
    /// </summary>
    public override void OnRunning()
    {
        if (m_ShakeTimeCooldown > 0)
        {
            m_ShakeTimeCooldown -= Time.deltaTime;
        }

        // The current state's name is copied into a public string on each frame.
        m_CurrentState = GetFSM().CurrentState.ToString();

        if (m_ActiveChangeSubShipEffectTime > 0)
        {
            m_ActiveChangeSubShipEffectTime -= Time.deltaTime;

            for (int i = 0; i < m_CircleTargets.Length; i++)
            {
                m_CircleTargets[i].position = m_SubPart.GetSubFighter()[i].transform.position;
            }

            if (m_ActiveChangeSubShipEffectTime <= 0)
            {
                for (int i = 0; i < m_CircleTargets.Length; i++)
                {
                    m_CircleTargets[i].GetComponent<Animator>().SetTrigger("Disappear");
                }
            }
        }

        if (IsDead())
        {
            return;
        }

        base.OnRunning();

        if (m_SuperTime > 0)
        {
            m_SuperTime -= Time.deltaTime;

            // When super time runs out, the wings hide and the booster drops back to the level
            // saved before super. Power, weapon and drop chance are then refreshed.
            if (m_SuperTime <= 0)
            {
                m_Wings.gameObject.SetActive(false);

                m_CurrentBooster = m_PreviousBooster;
                m_WeaponMainPlayer.OnExitSuper();
                UpdatePowerOfBooster();
                GameManager.Instance.UpdateMediumDropChance(m_CurrentBooster);
            }
        }
    }

    #region State machine handle

    public override bool HandleMessage(Telegram msg)
    {
        return m_StateMachine.HandleMessage(msg);
    }

    #endregion

    public override void OnWeaponRunning()
    {
        base.OnWeaponRunning();
    }

    /// <summary>
    /// In debug mode the fighter never fires.
    /// </summary>
    public override void Fire()
    {
        if (GameManager.Instance.IsInDebugMode())
        {
            return;
        }

        base.Fire();
    }

    /// <summary>
    /// Checks are ordered: an active blocking shield, a random block, then a random bullet clear
    /// can each cancel the hit. Otherwise the booster is penalised and the damage is applied.
    /// </summary>
    public override void OnHit(int damage, Vector3 hitPos)
    {
        if (m_CorePart.IsBlocking())
        {
            m_CorePart.TriggerShieldAnim("Active");
            return;
        }

        if (m_BlockChance > 0)
        {
            // A table roll of 0 counts as a block and raises a 2-second shield instead of taking
            // damage.
            int blockResult = m_BlockChanceTable.GetRandomItem();

            if (blockResult == 0)
            {
                m_CorePart.ActiveShield(2f, true);
                return;
            }
        }

        if (m_SlashChance > 0)
        {
            int blockResult = m_SlashChanceTable.GetRandomItem();

            if (blockResult == 0)
            {
                m_CorePart.ActiveClearBullet(true);
                return;
            }
        }

        // At booster 7 (super) a hit ends super at once and restores the saved level. Below that,
        // a hit drops one level, so booster 4 becomes 3 and damage is recomputed 4% lower.
        if (m_CurrentBooster == 7)
        {
            m_SuperTime = 0;
            m_CurrentBooster = m_PreviousBooster;
            m_Wings.gameObject.SetActive(false);
            UpdatePowerOfBooster();
            m_WeaponMainPlayer.OnExitSuper();
        }
        else if (m_CurrentBooster > 0)
        {
            m_CurrentBooster--;
            UpdatePowerOfBooster();
            GameManager.Instance.UpdateMediumDropChance(m_CurrentBooster);
        }

        if (GameManager.Instance.IsImmortal())
        {
            // Immortal mode still lets hits through, but at 1 damage each.
            damage = 1;
        }

        Damaged(damage);
    }

    /// <summary>
    /// Ignores hits in god mode, after death, and for zero or negative damage. Otherwise it reduces
    /// HP by the counted damage, dies at 0, and raises the danger event the first time HP reaches
    /// 30% or less.
    /// </summary>
    public override void Damaged(int damage)
    {
        if (GameManager.Instance.IsInGodMode())
        {
            return;
        }

        if (m_HP <= 0)
        {
            return;
        }

        if (damage <= 0)
        {
            return;
        }

        // Any accepted damage reports the "undamaged" quest as failed.
        ProfileManager.Instance.NotifIngameQuest(MissionTargetID.UNDAMAGED, "false");

        if (GameManager.Instance.GetVibrateState() == 1)
        {
            Handheld.Vibrate();
        }

        Shake();

        int finalHp = m_HP;
        m_HP -= CountTakenDamage(damage);
        previousDamage = damage;

        if (m_HP <= 0)
        {
            GUIManager.Instance.GetPanelIngame().SetCurrentHpBar(0);
            Dead();
            return;
        }

        float per = m_HP * 100f / m_MaxHp;

        // With max HP 200, HP 60 is exactly 30% and triggers the event. A later hit at 50 does not
        // trigger it again.
        if (!m_IsDangerousTime && per <= 30)
        {
            EventManager.TriggerEvent("ActiveDangerousTime");
            m_IsDangerousTime = true;
        }

        UpdatePlayerUIHPBar(per);
        ShowHpBar();
    }

    /// <summary>
    /// Recomputes the HP percentage and clears the danger state once it is above 30%. This overload
    /// never raises the danger state.
    /// </summary>
    public void UpdatePlayerUIHPBar()
    {
        float per = m_HP * 100f / m_MaxHp;

        if (per > 30f && m_IsDangerousTime)
        {
            EventManager.TriggerEvent("DeactiveDangerousTime");
            m_IsDangerousTime = false;
        }

        UpdatePlayerUIHPBar(per);
    }

    /// <summary>
    /// Updates the fighter's own bar and the in-game panel's bar with the same percentage.
    /// </summary>
    public void UpdatePlayerUIHPBar(float per)
    {
        SetHPBar(per);
        GUIManager.Instance.GetPanelIngame().SetCurrentHpBar(per);
    }

    /// <summary>
    /// At most one camera shake per 2 seconds, however many hits land.
    /// </summary>
    private void Shake()
    {
        if (m_ShakeTimeCooldown > 0)
        {
            return;
        }

        m_ShakeTimeCooldown = 2f;
        GameManager.Instance.GetCameraController().Shake(0.05f);
    }

    public override void OnStartDead()
    {
        base.OnStartDead();

        for (int i = 0; i < m_CircleTargets.Length; i++)
        {
            m_CircleTargets[i].gameObject.SetActive(false);
        }

        // Time scale is reset to normal speed when death starts.
        Time.timeScale = 1f;

        // PVP and boss-event modes wait for a winner. Every other mode is judged at once.
        if (ProfileManager.Instance.GetCurrentPlayMode() != PlayMode.PM_PVP &&
            ProfileManager.Instance.GetCurrentPlayMode() != PlayMode.PM_BOSS_EVENT)
        {
            GameManager.Instance.Judge();
        }
        else
        {
            GameManager.Instance.WaitForWinner();
        }
    }

    public void ActiveHealth()
    {
        int coreLevel = GetCurrentPartLevel(PartType.COREPOWER);
    }

    /// <summary>
    /// Does nothing when no core part is attached.
    /// </summary>
    public void ActiveShield(float time)
    {
        if (m_CorePart != null)
        {
            m_CorePart.ActiveShield(time);
        }
    }

    public void ActiveBlueShield(float time)
    {
        if (m_CorePart != null)
        {
            m_CorePart.ActiveBlueShield(time);
        }
    }

    /// <summary>
    /// Takes a "SuperBoom" object from the pool, resets its scale to 1 and places it at the
    /// fighter.
    /// </summary>
    public void ActiveSuperBoom()
    {
        GameObject pooledObj = SpriteManager.Instance.SpawnPool("SuperBoom");
        pooledObj.transform.localScale = new Vector3(1, 1, 1);
        pooledObj.transform.position = transform.position;
    }

    /// <summary>
    /// Contact with a non-boss enemy costs that enemy's impact damage and kills it. Boss bodies
    /// deal twice max HP, but through OnHit, so shields, blocks and immortal mode still apply.
    /// </summary>
    private new void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Enemy"))
        {
            Enemy enemy = collision.GetComponent<Enemy>();

            if (enemy && enemy.m_EnemyType != EnemyType.BOSS)
            {
                OnHit(enemy.GetImpactDamage(), enemy.transform.position);
                enemy.Dead();
            }
        }

        if (collision.CompareTag("BossBody"))
        {
            OnHit(m_MaxHp * 2, transform.position);
        }

        // A dropped item that the fighter touches is collected.
        IngameItem item = collision.GetComponent<IngameItem>();
        // Items are collected only while alive, and each item is destroyed after its effect is
        // applied.
        if (item != null && !IsDead())
        {
            OnGetItem(item.gameObject);
            item.Destroy();
        }
    }

    /// <summary>
    /// Reads the item's type and hands it to the matching part change, heal, booster, gold or
    /// reward handler.
    /// </summary>
    public void OnGetItem(GameObject go)
    {
        IngameItem ii = go.GetComponent<IngameItem>();

        switch (ii.GetItemType())
        {
            case ItemType.FIGHER_PART:
                SoundManager.Instance.PlayGetItemFx(transform.position);
                PartItem pi = go.GetComponent<PartItem>();
                OnChangeFighterPart(pi.GetMachineID(), pi.GetPartType());
                break;
            case ItemType.RECOVERY:
                RecoveryItem rc = go.GetComponent<RecoveryItem>();
                AddPerHp(rc.RecoveryPercentage);
                break;
            case ItemType.POWER_BOOSTER:
                SoundManager.Instance.PlayGetPowerUpFx(transform.position);
                PowerBoosterItem pb = go.GetComponent<PowerBoosterItem>();

                // Power ID 1 raises the booster by one level and ID 2 enters super. Base power is
                // recounted either way.
                if (pb.m_PowerID == 1)
                {
                    TransformToNextBooster();
                }
                else if (pb.m_PowerID == 2)
                {
                    TransformToSuper();
                }

                RecountBaseFighterPower();
                break;
            case ItemType.MISC:
                SoundManager.Instance.PlayGetGoldFx(transform.position);
                MiscItem mi = go.GetComponent<MiscItem>();
                OnProcessMiscItem(mi);
                break;
            case ItemType.REWARD_BOSS_MODE_2:
                SoundManager.Instance.PlayGetItemFx(transform.position);
                ProfileManager.Instance.GetMyProfile().AddStorageEpicBox(1);
                break;
        }
    }

    /// <summary>
    /// Ten times the main weapon's current damage.
    /// </summary>
    public int GetSuperBoomDamage()
    {
        return m_WeaponMainPlayer.GetDamage() * 10;
    }

    /// <summary>
    /// Sets the booster count directly, plays the power-up effect and refreshes power, HUD and
    /// image.
    /// </summary>
    public void SetBooster(int amount)
    {
        SetCurrentBooster(amount);
        ActivePowerUpEffect();
        UpdatePowerOfBooster();
    }

    public override void AddBooster(int amount = 1)
    {
        base.AddBooster(amount);
        GameManager.Instance.UpdateMediumDropChance(m_CurrentBooster);
    }

    /// <summary>
    /// When the added level lands on 7, the power refresh here is skipped. The booster/ID 2 branch
    /// of OnGetItem still recounts base power afterwards.
    /// </summary>
    public void TransformToNextBooster()
    {
        ActivePowerUpEffect();
        AddBooster();

        if (m_CurrentBooster != 7)
        {
            UpdatePowerOfBooster();
        }
    }

    /// <summary>
    /// Super duration is the base super time plus all card 4 values. A base of 8 with cards worth 2
    /// and 3 gives 13 seconds.
    /// </summary>
    public void TransformToSuper()
    {
        ActiveSuperUpEffect();
        ChangeToSuper();
        RecountBaseFighterPower();
        UpdateSuperImage();
        m_Wings.gameObject.SetActive(true);

        float ic4Value = 0f;
        List<Card> ic4 = GetCardByID(4);

        for (int i = 0, size = ic4.Count; i < size; i++)
        {
            Card card = ic4[i];
            ic4Value += card.GetValue();
        }

        m_SuperTime = m_BaseSuperTime + ic4Value;

        for (int i = 0, size = m_MainParts.Count; i < size; i++)
        {
            ((WeaponMainPlayer) m_MainParts[i]).OnUpdateBooster();
        }

        m_WeaponMainPlayer.OnStartSuper();
        GUIManager.Instance.GetPanelIngame().ChangeBoosterMode(2);
    }

    /// <summary>
    /// Recounts power, updates the booster bar and, in PVP, sends the booster level as shipLevel
    /// through Photon. Main weapons and the ship image then refresh.
    /// </summary>
    public void UpdatePowerOfBooster()
    {
        RecountBaseFighterPower();
        GUIManager.Instance.GetPanelIngame().UpdateBoosterBar(m_CurrentBooster);

        if (ProfileManager.Instance.GetCurrentPlayMode() == PlayMode.PM_PVP)
        {
            ProfileManager.Instance.playerData.shipLevel = m_CurrentBooster;
            PhotonNetwork.player.UpdatePlayerData();
        }

        for (int i = 0, size = m_MainParts.Count; i < size; i++)
        {
            ((WeaponMainPlayer) m_MainParts[i]).OnUpdateBooster();
        }

        UpdateImage();

        GUIManager.Instance.GetPanelIngame().ChangeBoosterMode(1);
    }

    /// <summary>
    /// Each active doubling source adds the base amount once more. With the double-coin pre-booster
    /// and the double-gold flag both on, 10 gold becomes 30. Only the main player is credited.
    /// </summary>
    private void OnProcessMiscItem(MiscItem mi)
    {
        MiscType miscType = mi.m_MiscType;

        switch (miscType)
        {
            case MiscType.GOLD:
                int amount = mi.GetAmount();

                int originalAmount = amount;

                if (GameManager.Instance.IsUsingPreBooster(PreBoosterType.DOUBLE_COIN))
                {
                    amount += originalAmount;
                }

                if (m_IsDoubleGoldEver)
                {
                    amount += originalAmount;
                }

                if (IsMainPlayer)
                {
                    ProfileManager.Instance.GetMyProfile().AddGoldEarn(amount);
                    ProfileManager.Instance.AddGold(amount);
                }

                break;
        }
    }

    private void OnChangeFighterPart(int machineID, PartType pt)
    {
        switch (pt)
        {
            case PartType.MAIN:
                OnChangeMainPart(machineID);
                break;
            case PartType.COREPOWER:
                OnChangeCorePower(machineID);
                break;
            case PartType.SUB:
                OnChangeSubPart(machineID);
                break;
        }
    }

    /// <summary>
    /// Swaps the main ship: the old ship's rank damage is removed and the new one's added. The
    /// weapon, reload time and explosion color then follow the new ship. Both the old and the new
    /// ID must be in the main machine list.
    /// </summary>
    private void OnChangeMainPart(int machineID)
    {
        if (ProfileManager.Instance.GetCurrentPlayMode() == PlayMode.PM_PVP)
        {
            ProfileManager.Instance.playerData.shipType = machineID;
            PhotonNetwork.player.UpdatePlayerData();
        }

        int lastMainShipId = m_CurrentMainShipID;
        m_CurrentMainShipID = machineID;

        if (IsMainPlayer)
        {
            ProfileManager.Instance.GetMyProfile().AddEngagementPoint(3, machineID, PartType.MAIN);
        }

        MachinePart lastMachinePart = GetMachinePartByID(lastMainShipId, PartType.MAIN);
        int lastRankValue = lastMachinePart.GetRankValue();

        MachinePart machinePart = GetMachinePartByID(m_CurrentMainShipID, PartType.MAIN);
        int rankValue = machinePart.GetRankValue();

        SubtractIncreaseDamage(lastRankValue);
        AddIncreaseDamage(rankValue);

        m_CurrentMainRank = machinePart.rank;

        int machineLevel = GetPartLevelByID(machineID, PartType.MAIN);
        m_CharacterInfo = GameManager.Instance.GetGameData().GetFighterInfo(machineID);
        int weaponID = m_CharacterInfo.weapons[0];
        float param1 = GetPartValue1(machineID, PartType.MAIN);
        float param2 = GetPartValue2(machineID, PartType.MAIN);

        m_WeaponMainPlayer.ChangePart(weaponID, machineLevel, m_CurrentMainRank, param1, param2);

        // The slot values must be updated before the milestone, wings, image and tail refreshes
        // below, because those read m_UsingPartIDs[0].
        m_UsingPartIDs[0] = machineID;
        m_CurrentPartLevels[0] = machineLevel;

        if (IsMainPlayer)
        {
            ProfileManager.Instance.GetMyProfile().SetMainPart(machineID);
        }

        PartInfo weaponInfo = GameManager.Instance.GetGameData().GetPartInfo(weaponID, PartType.MAIN);
        m_WeaponMainPlayer.initReloadTime(weaponInfo.GetAttackSpeedByLevel(machineLevel, m_IngameType));

        int milestone = GetCurrentPartMilestone(PartType.MAIN);
        BulletExplosionColor pBec = GameManager.Instance.GetGameData().GetPlayerExplosionColorType(milestone);
        m_WeaponMainPlayer.SetBulletExplodeEffectColor(pBec);

        UpdateWings();
        RecountBaseFighterPower();
        UpdateImage();

        ReExecuteAllBuff();

        UpdateTail();
    }

    /// <summary>
    /// Destroys the current wings and instantiates "Wing_" plus the main ship ID as a child at the
    /// fighter's origin. The wing skin comes from the profile's copy of the part, or "a" when the
    /// profile lacks it. Wings are visible only while super time remains.
    /// </summary>
    private void UpdateWings()
    {
        if (m_Wings != null)
        {
            Destroy(m_Wings);
        }

        string wingName = "Wing_" + m_CurrentMainShipID;
        GameObject wingGo =
            Instantiate(SpriteManager.Instance.GetWingPrefabByName(wingName), transform.position, Quaternion.identity);
        wingGo.transform.SetParent(transform);
        wingGo.transform.localPosition = new Vector3(0, 0, 0);
        wingGo.transform.localScale = new Vector3(1, 1, 1);
        m_Wings = wingGo;

        int idMainPart = GetUsingPartID(PartType.MAIN);
        MachinePart machine = ProfileManager.Instance.GetMyProfile().GetMachinePartById(idMainPart, PartType.MAIN);
        string skin = "a";

        if (machine != null)
        {
            skin = machine.GetSkinNameByRank();
        }

        m_Wings.GetComponent<WingController>().SetSkin(skin);

        if (m_SuperTime <= 0)
        {
            m_Wings.gameObject.SetActive(false);
        }
        else
        {
            m_Wings.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// The new rank and slot ID are stored before GetHPs runs, because GetHPs reads both. It then
    /// recounts power, recolors the aura and fires the core power with no cooldown and no slow-mode
    /// hold.
    /// </summary>
    private void OnChangeCorePower(int partID)
    {
        MachinePart machinePart = GetMachinePartByID(partID, PartType.COREPOWER);
        int machineID = machinePart.id;

        if (IsMainPlayer)
        {
            ProfileManager.Instance.GetMyProfile().AddEngagementPoint(3, machineID, PartType.COREPOWER);
        }

        m_CurrentCoreRank = machinePart.rank;

        int machineLevel = GetPartLevelByID(machineID, PartType.COREPOWER);
        float param1 = GetPartValue1(machineID, PartType.COREPOWER);
        float param2 = GetPartValue2(machineID, PartType.COREPOWER);

        m_CorePart.ChangePart(machineID, machineLevel, m_CurrentCoreRank, param1, param2);

        m_UsingPartIDs[2] = partID;
        m_CurrentPartLevels[2] = machineLevel;

        if (IsMainPlayer)
        {
            ProfileManager.Instance.GetMyProfile().SetShieldPart(partID);
        }

        // hp
        PowerInfo coreInfo = GameManager.Instance.GetGameData().GetPowerInfo(machineLevel);

        m_BaseMaxHp = GetHPs();
        
        RecountBaseFighterPower();
        UpdateShieldAuraColor();
        EventManager.TriggerEvent("UpdateSkillButton");

        ActiveCorePower(false, false);
    }

    /// <summary>
    /// Replaces the sub part with the picked-up ID, syncs it as tinyShipType in PVP, and plays the
    /// 2-second marker effect over the sub fighters.
    /// </summary>
    private void OnChangeSubPart(int partID)
    {
        MachinePart machinePart = GetMachinePartByID(partID, PartType.SUB);
        int machineID = machinePart.id;

        if (IsMainPlayer)
        {
            ProfileManager.Instance.GetMyProfile().AddEngagementPoint(3, machineID, PartType.SUB);
        }

        m_CurrentSubRank = machinePart.rank;

        int machineLevel = GetPartLevelByID(machineID, PartType.SUB);
        float param1 = GetPartValue1(machineID, PartType.SUB);
        float param2 = GetPartValue2(machineID, PartType.SUB);

        if (ProfileManager.Instance.GetCurrentPlayMode() == PlayMode.PM_PVP)
        {
            ProfileManager.Instance.playerData.tinyShipType = machineID;
            PhotonNetwork.player.UpdatePlayerData();
        }

        m_SubPart.ChangePart(machineID, machineLevel, m_CurrentSubRank, param1, param2);

        m_UsingPartIDs[1] = partID;
        m_CurrentPartLevels[1] = machineLevel;

        if (IsMainPlayer)
        {
            ProfileManager.Instance.GetMyProfile().SetSubPart(partID);
        }

        ReExecuteAllBuff();
        ActiveChangeSubShipEffect();
    }

    /// <summary>
    /// Shows each circle marker for 2 seconds. OnRunning keeps them on the sub fighters and hides
    /// them when the time is up.
    /// </summary>
    public void ActiveChangeSubShipEffect()
    {
        m_ActiveChangeSubShipEffectTime = 2f;

        for (int i = 0; i < m_CircleTargets.Length; i++)
        {
            m_CircleTargets[i].gameObject.SetActive(true);
            m_CircleTargets[i].GetComponent<Animator>().SetTrigger("Appear");
        }
    }

    public void ActiveCorePower(bool isCooldown = true, bool isHoldingSlow = true)
    {
        if (m_CorePart != null)
        {
            m_CorePart.ActiveCorePower(isCooldown);
            // The hold flag is set only when a core part exists, matching whether the power
            // actually fired.
            m_IsHoldingSlowMode = isHoldingSlow;
        }
    }

    /// <summary>
    /// Loads the "MainSpine_" skeleton for the equipped main ID (ID 2 is raised 0.5 units) and
    /// applies the profile skin. It then turns on one animator layer per ten main levels.
    /// </summary>
    public override void UpdateImage()
    {
        int mainID = GetUsingPartID(PartType.MAIN);
        string spineName = "MainSpine_" + mainID;
        m_Image.SetSpine(spineName, SpineType.SKELETON_ANIMATOR);

        if (mainID == 2)
        {
            m_Image.SetSpinePosition(new Vector3(0f, 0.5f, 0f));
        }
        else
        {
            m_Image.SetSpinePosition(new Vector3(0f, 0f, 0f));
        }

        // Skin change
        MachinePart pMachine = ProfileManager.Instance.GetMyProfile().GetMachinePartById(mainID, PartType.MAIN);
        string skinName = "a";
        if (pMachine != null)
        {
            skinName = pMachine.GetSkinNameByRank();
        }

        m_Image.SetSpineSkin(skinName);

        // Animator
        int level = (m_MainParts[0].Level - 1) / 10 + 1;

        for (int i = 0; i < 5; i++)
        {
            m_Image.SetAnimatorLayer(i, 0);
        }

        m_Image.SetAnimatorLayer(level - 1, 1);

        // The ability effects are taken from the first child of the image object and must be
        // fetched again after each spine change.
        m_AbilityPowerEffects = m_Image.GetImageObj().transform.GetChild(0).GetComponent<AbilityPowerStartEffect>();

        // At booster 7 the super look is reapplied on top of the freshly set spine.
        if (m_CurrentBooster == 7)
        {
            UpdateSuperImage();
        }
    }

    public override void UpdateSuperImage()
    {
        base.UpdateSuperImage();
    }

    /// <summary>
    /// Enables only the tail effect whose index matches the main part's position in the machine
    /// list. An unlisted ID resolves to index 0.
    /// </summary>
    public void UpdateTail()
    {
        int idMainPart = GetUsingPartID(PartType.MAIN);

        for (int i = 0; i < m_TailParticles.Length; i++)
        {
            if (i == GetIndexOfPart(idMainPart, PartType.MAIN))
            {
                m_TailParticles[i].gameObject.SetActive(true);
            }
            else
            {
                m_TailParticles[i].gameObject.SetActive(false);
            }
        }
    }

    public override Vector3 moveToTarget(Vector3 target)
    {
        return base.moveToTarget(target);
    }

    public void SetControlMode(ControlMode cm)
    {
        m_ControlMode = cm;
    }

    public void ActivePowerUpEffect()
    {
        m_PowerUpEffect.play();
    }

    public void ActiveSuperUpEffect()
    {
        m_SuperUpEffect.play();
    }

    /// <summary>
    /// Returns a new list each call, empty when no card has that id.
    /// </summary>
    public List<Card> GetCardByID(int cardID)
    {
        List<Card> temp = new List<Card>();

        for (int i = 0, size = m_Cards.Count; i < size; i++)
        {
            Card ic = m_Cards[i];

            if (ic.id == cardID)
            {
                temp.Add(ic);
            }
        }

        return temp;
    }

    /// <summary>
    /// Returns the stored level for the slot, and 1 for any other part type.
    /// </summary>
    public int GetCurrentPartLevel(PartType pt)
    {
        switch (pt)
        {
            case PartType.MAIN:
                return m_CurrentPartLevels[0];
            case PartType.SUB:
                return m_CurrentPartLevels[1];
            case PartType.COREPOWER:
                return m_CurrentPartLevels[2];
        }

        return 1;
    }

    /// <summary>
    /// Adds the values of every card with the given id, and returns 0 when none match.
    /// </summary>
    public float GetTotalValueByCardID(int cid)
    {
        float total = 0f;

        for (int i = 0, size = m_Cards.Count; i < size; i++)
        {
            Card c = m_Cards[i];

            if (c.id == cid)
            {
                total += c.GetValue();
            }
        }

        return total;
    }

    /// <summary>
    /// Returns 1 for any part type outside the three slots.
    /// </summary>
    public int GetUsingPartID(PartType pt)
    {
        switch (pt)
        {
            case PartType.MAIN:
                return m_UsingPartIDs[0];
            case PartType.SUB:
                return m_UsingPartIDs[1];
            case PartType.COREPOWER:
                return m_UsingPartIDs[2];
        }

        return 1;
    }

    /// <summary>
    /// Returns the first matching entry in the slot's list, or null when none matches.
    /// </summary>
    public MachinePart GetMachinePartByID(int id, PartType pt)
    {
        switch (pt)
        {
            case PartType.MAIN:
                for (int i = 0, size = m_MainMachineParts.Count; i < size; i++)
                {
                    MachinePart mp = m_MainMachineParts[i];

                    if (mp.id == id)
                    {
                        return mp;
                    }
                }

                return null;
            case PartType.SUB:
                for (int i = 0, size = m_SubMachineParts.Count; i < size; i++)
                {
                    MachinePart mp = m_SubMachineParts[i];

                    if (mp.id == id)
                    {
                        return mp;
                    }
                }

                return null;
            case PartType.COREPOWER:
                for (int i = 0, size = m_CorePowerMachineParts.Count; i < size; i++)
                {
                    MachinePart mp = m_CorePowerMachineParts[i];

                    if (mp.id == id)
                    {
                        return mp;
                    }
                }

                return null;
        }

        return null;
    }

    /// <summary>
    /// Returns 1 when the ID is not in the list. Unknown part types search the main list.
    /// </summary>
    public int GetPartLevelByID(int id, PartType pt)
    {
        List<MachinePart> machineParts = m_MainMachineParts;

        switch (pt)
        {
            case PartType.MAIN:
                machineParts = m_MainMachineParts;
                break;
            case PartType.SUB:
                machineParts = m_SubMachineParts;
                break;
            case PartType.COREPOWER:
                machineParts = m_CorePowerMachineParts;
                break;
        }

        for (int i = 0, size = machineParts.Count; i < size; i++)
        {
            if (id == machineParts[i].id)
            {
                return machineParts[i].level;
            }
        }

        return 1;
    }

    /// <summary>
    /// Base value plus a per-level increase. value1 10, increase 2 and level 5 give 20.
    /// </summary>
    public float GetPartValue1(int id, PartType pt)
    {
        PartInfo pi = GameManager.Instance.GetGameData().GetPartInfo(id, pt);
        return pi.value1 + pi.increaseValue1 * GetPartLevelByID(id, pt);
    }

    public float GetPartValue2(int id, PartType pt)
    {
        PartInfo pi = GameManager.Instance.GetGameData().GetPartInfo(id, pt);
        return pi.value2 + pi.increaseValue2 * GetPartLevelByID(id, pt);
    }

    /// <summary>
    /// Finds the equipped part's entry and returns its level divided by ten plus one. Level 9 gives
    /// 1 and level 10 gives 2.
    /// </summary>
    public int GetCurrentPartMilestone(PartType pt)
    {
        int ret = 0;
        List<MachinePart> mparts = m_MainMachineParts;

        switch (pt)
        {
            case PartType.MAIN:
                mparts = m_MainMachineParts;
                ret = 0;
                break;
            case PartType.SUB:
                mparts = m_SubMachineParts;
                ret = 1;
                break;
            case PartType.COREPOWER:
                mparts = m_CorePowerMachineParts;
                ret = 2;
                break;
        }

        int indexOfPart = GetIndexOfPart(m_UsingPartIDs[ret], pt);
        int level = mparts[indexOfPart].level;
        level = (level / 10) + 1;

        return level;
    }

    /// <summary>
    /// Returns 0 when the ID is absent, which cannot be told apart from a match on the first entry.
    /// </summary>
    public int GetIndexOfPart(int id, PartType pt)
    {
        int value = 0;
        switch (pt)
        {
            case PartType.MAIN:
                for (int i = 0; i < m_MainMachineParts.Count; i++)
                {
                    if (m_MainMachineParts[i].id == id)
                    {
                        return i;
                    }
                }

                break;
            case PartType.COREPOWER:
                for (int i = 0; i < m_CorePowerMachineParts.Count; i++)
                {
                    if (m_CorePowerMachineParts[i].id == id)
                    {
                        return i;
                    }
                }

                break;
            case PartType.SUB:
                for (int i = 0; i < m_SubMachineParts.Count; i++)
                {
                    if (m_SubMachineParts[i].id == id)
                    {
                        return i;
                    }
                }

                break;
        }

        return value;
    }

    /// <summary>
    /// Maps main ship IDs 1–5 to skills 1, 2, 3, 13 and 15. Other IDs, or a skill the fighter does
    /// not have, give null.
    /// </summary>
    public Skill GetSpecialSkillByMainShipID(int gunID)
    {
        int skillID = -1;
        switch (gunID)
        {
            case 1:
                skillID = 1;
                break;
            case 2:
                skillID = 2;
                break;
            case 3:
                skillID = 3;
                break;
            case 4:
                skillID = 13;
                break;
            case 5:
                skillID = 15;
                break;
        }

        if (skillID != -1)
        {
            return GetSkillByID(skillID);
        }

        return null;
    }

    public Skill GetSkillByID(int skillID)
    {
        for (int i = 0, size = m_Skills.Count; i < size; i++)
        {
            Skill skill = m_Skills[i];

            if (skill.id == skillID)
            {
                return skill;
            }
        }

        return null;
    }

    /// <summary>
    /// Same slot lookup as GetUsingPartID.
    /// </summary>
    public int GetCurrentUsingID(PartType pt)
    {
        switch (pt)
        {
            case PartType.MAIN:
                return m_UsingPartIDs[0];
            case PartType.SUB:
                return m_UsingPartIDs[1];
            case PartType.COREPOWER:
                return m_UsingPartIDs[2];
        }

        return 1;
    }

    /// <summary>
    /// Holds the FSM state's name as text, written on each OnRunning call.
    /// </summary>
    public string m_CurrentState;
    private int previousDamage = 0;
}
