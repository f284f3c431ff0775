/*
 * Sets up and drives the local player's fighter. Awake registers with GameManager and Start begins
 * the game. Init builds the fighter from game data and the saved profile in this order: character
 * info, part lists and levels, weapon, core power and sub parts, power, full HP, buffs,
 * pre-boosters and magnet range. Update turns the left mouse button into fighter control while the
 * game is running.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

public class Player : MonoBehaviour {

	public Fighter m_Fighter;

	public GameObject m_ExplosionEffect;

	void Awake()
	{
		GameManager.Instance.RegisterPlayer (this);
	}


	// Use this for initialization
	void Start () {
		GameManager.Instance.StartGame();
	}

	public void Init(int mainID, int corePowerID, int subID, TRIAL_TYPE trialType = TRIAL_TYPE.NONE)
	{
		m_Fighter.RegisterInScene();
		// Init Character Info
		CharacterInfo _characterInfo = GameManager.Instance.GetGameData().GetFighterInfo(mainID);
		m_Fighter.InitCharacterInfo(_characterInfo);

		// Init MachinePart Info
		List<MachinePart> PlayerMainShips = new List<MachinePart>(ProfileManager.Instance.GetMyProfile().m_MainShips);
		List<MachinePart> PlayerSubShips = new List<MachinePart>(ProfileManager.Instance.GetMyProfile().m_SubShips);
		List<MachinePart> PlayerCorePowers =  new List<MachinePart>(ProfileManager.Instance.GetMyProfile().m_CorePowers);


		// SET MachinePart level
		int mainLevel = 1;
		int corePowerLevel= 1;
		int subLevel = 1;
		// Owned parts use saved levels, while a trial keeps level 1 and adds a fresh, initialised
		// part of the tried type.
		if (trialType == TRIAL_TYPE.NONE)
		{
			mainLevel = ProfileManager.Instance.GetMyProfile ().GetPartLevelByID (mainID, PartType.MAIN);
			corePowerLevel = ProfileManager.Instance.GetMyProfile ().GetPartLevelByID (corePowerID, PartType.COREPOWER);
			subLevel = ProfileManager.Instance.GetMyProfile ().GetPartLevelByID (subID, PartType.SUB);
		}
		else
		{
			switch (trialType)
			{
			case TRIAL_TYPE.MAIN_SHIP:
				mainLevel = 1;
				MachinePart mainTrial = GameManager.Instance.GetGameData ().GetFreshMachinePart (mainID, PartType.MAIN);
				mainTrial.Init ();
				PlayerMainShips.Add (mainTrial);
				break;
			case TRIAL_TYPE.SUB_SHIP:
				subLevel = 1;
				MachinePart subTrial = GameManager.Instance.GetGameData ().GetFreshMachinePart (subID, PartType.SUB);
				subTrial.Init ();
				PlayerSubShips.Add (subTrial);
				break;
			case TRIAL_TYPE.CORE_POWER:
				corePowerLevel = 1;
				MachinePart corePowerTrial = GameManager.Instance.GetGameData ().GetFreshMachinePart (corePowerID, PartType.COREPOWER);
				corePowerTrial.Init ();
				PlayerCorePowers.Add (corePowerTrial);
				break;
			}

		}

		// Ids and levels share one order: main, sub, core power.
		m_Fighter.InitData(_characterInfo, PlayerMainShips, PlayerSubShips, PlayerCorePowers, 
			new List<int>() { mainID, subID, corePowerID },
			new List<int>() { mainLevel, subLevel, corePowerLevel }, 
			ProfileManager.Instance.GetMyProfile().m_Cards, 
			ProfileManager.Instance.GetMyProfile().m_Skills,
			(ControlMode)ProfileManager.Instance.GetMyProfile().GetSelectedControlMode()
		);


		// init weapon part

		float value1 = ProfileManager.Instance.GetMyProfile().GetPartValue1(mainID, PartType.MAIN);
		float value2 = ProfileManager.Instance.GetMyProfile().GetPartValue2(mainID, PartType.MAIN);
		// The weapon comes from the character's first listed weapon and is levelled with the main
		// part's level.
		PartInfo weaponInfo = GameManager.Instance.GetGameData().GetPartInfo(_characterInfo.weapons[0], PartType.MAIN);



		m_Fighter.InitWeaponPart(new PartInfo[] { weaponInfo}, mainLevel);

		// init CP part
		float cpValue1 = ProfileManager.Instance.GetMyProfile().GetPartValue1(corePowerID, PartType.COREPOWER);
		float cpValue2 = ProfileManager.Instance.GetMyProfile().GetPartValue2(corePowerID, PartType.COREPOWER);
		int cpRank  = 1;

		// A part missing from the profile keeps rank 1.
		MachinePart cpPart = ProfileManager.Instance.GetMyProfile ().GetMachinePartById (corePowerID, PartType.COREPOWER);
		if (cpPart != null) {
			cpRank = cpPart.rank;
		}

		m_Fighter.InitShieldPart(corePowerID, corePowerLevel, cpRank, cpValue1, cpValue2);


		float subValue1 = ProfileManager.Instance.GetMyProfile().GetPartValue1(subID, PartType.SUB);
		float subValue2 = ProfileManager.Instance.GetMyProfile().GetPartValue2(subID, PartType.SUB);
		int subRank = 1;

		MachinePart sPart = ProfileManager.Instance.GetMyProfile ().GetMachinePartById (subID, PartType.SUB);
		if (sPart != null) {
			subRank = sPart.rank;
		}
		m_Fighter.InitSubPart(subID, subLevel, subRank, subValue1, subValue2);
	
		m_Fighter.InitFighterPower();
		m_Fighter.InitWeaponBulletInfo();
		// HP is set to the max computed so far, before saved buffs are re-applied and pre-boosters
		// added.
		m_Fighter.SetHp(m_Fighter.GetMaxHp());
		m_Fighter.FollowCamera(true);

		m_Fighter.ReExecuteAllBuff();

		// Pre Booster
		if (GameManager.Instance.IsUsingPreBooster(PreBoosterType.MAX_HP))
		{
			// The max-HP pre-booster becomes an HP buff of the package value, added after the
			// re-applied buffs.
			PreBoosterPackageInfo _preBoosterPackageInfo = GameManager.Instance.GetGameData().GetPreBoosterPackagedInfo(PreBoosterType.MAX_HP);
			BuffInfo _newBuffInfo = new BuffInfo();
			_newBuffInfo.Init(BuffTypeID.HP, _preBoosterPackageInfo.value, true);
			m_Fighter.AddBuff(_newBuffInfo);
		}

		if (GameManager.Instance.IsUsingPreBooster(PreBoosterType.B_BOOSTER))
		{
			// The booster pre-booster sets the booster value to 3.
			m_Fighter.SetBooster(3);
		}


		// The in-game panel switches to booster mode 1 whatever pre-boosters were used.
		GUIManager.Instance.GetPanelIngame().ChangeBoosterMode(1);

		// card
		List<Card> CurrentCards = ProfileManager.Instance.GetMyProfile().GetCardByID(1);
		float base_val = 1f;
		int i = 0;
		// Magnet range starts at 1 and adds each card value, e.g. cards worth 0.2 and 0.3 give
		// 1.5, and no cards give 1.
		for (int length = CurrentCards.Count; i < length; i++)
		{
			float card_val =  CurrentCards[i].GetValue();
			base_val += card_val;
		}

		m_Fighter.InitMagnetRange (base_val);
	}

	// Update is called once per frame
	void Update () {

		OnInput();
	}

	private void OnInput()
	{
		// Won, lost or paused returns before both checks, so a button release in those states does
		// not turn control off.
		if (GameManager.Instance.IsWon)
		{
			return;
		}
		if (GameManager.Instance.IsLoss)
		{
			return;
		}
		if (GameManager.Instance.IsPauseGame())
		{
			return;
		}

		if (Input.GetMouseButtonDown (0) && GameManager.Instance.IsPreLoseGame() == false) {
			// Check whether there is UI
			GameObject selectedGameObject = UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject;
			// Presses on a selected UI Button are left to the button and do not activate control.
			if (selectedGameObject == null || selectedGameObject.GetComponent<Button> () == null) {
				m_Fighter.SetActiveControll (true);
			}
		}
		// Releasing the button ends control and runs a garbage collection.
		if (Input.GetMouseButtonUp (0)) {
			GC.Collect ();
			m_Fighter.SetActiveControll (false);
		}

	}

	public void Explode()
	{
		m_Fighter.Disappear();
	}

	public void Revive()
	{
		m_Fighter.Revive();
	}

	/// <summary>
	/// Max and current super time come from the fighter's base and live values.
	/// </summary>
	public float GetMaxSuperTime()
	{
		return m_Fighter.GetBaseSuperTime();
	}
	
	public float GetCurrentSuperTime()
	{
		return m_Fighter.GetSuperTime();
	}


	// Touch button skill
	public void ActiveSkill()
	{
		m_Fighter.ActiveCorePower (true, true);	// MANUAL ACTIVATE SUPER
	}
}
