/*
 * Runs the pre-game details popup for the selected level. It shows the equipped main ship, the sub
 * ships and the core-power aura, the missions and scores for the chosen game mode, and the
 * pre-booster buttons, and it starts play. Setup is the entry point and runs again on the
 * "Resetup" event: it reads the profile, fills each section and picks panels by play mode. The
 * Load and mode-view methods share _IndexLevelCurrent, _modeMaxCurrent and _GameModeCurrent.
 * OnPlay checks lives and hands off to a start method per play mode, which sets IsPlay, spends
 * lives and changes scene.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Spine.Unity;
using Spine;
using UnityEngine.SceneManagement;
using UnityEngine.Events;

public class PopupMapDetails : UICanvas
{
	/// <summary>
	/// Tail objects that run parallel to m_MainShips and are indexed by main part ID minus one;
	/// only the tail of the equipped ship is left active.
	/// </summary>
	public GameObject[] m_Tails; 

	/// <summary>
	/// Tail objects for the two sub ship slots, indexed by sub part ID minus one; m_SubShip2Tails
	/// must be at least as long as this array because both are walked with the same index.
	/// </summary>
	public GameObject[] m_SubShip1Tails; 
	public GameObject[] m_SubShip2Tails;

	/// <summary>
	/// Mission rows, shown in campaign mode and hidden in PvP.
	/// </summary>
	public GameObject[] m_Missions;
	
	public ShieldAura m_ShieldAura;

	public GameObject _PanelButtonSelectMode;

	public Button _ButtonNormalMode;
	public Button _ButtonNormalModeLock;

	public Sprite[] _SpriteNormalMode;

	public Button _ButtonHardMode;
	public Button _ButtonHardModeLock;

	public Sprite[] _SpriteHardMode;

	public Button _ButtonCrazyMode;
	public Button _ButtonCrazyModeLock;

	public Sprite[] _SpriteCrazyMode;

	/*
	  * Title or ship name
	  * **/

	public Text m_LabelTitle;

	/* 
	  * Description
	  * **/

	public Text m_LabelDes;

	/*
	  * Scores
	  * 
	  * */

	public Text m_LabelScores;

	public Text m_LabelMission1;

	public Text m_LabelMission2;
	
	public Text m_LabelMission3;


	/* 
	  * Info
	  * */

	public Text m_LabelPreBoosterInfo;
	

	public Text m_LabelReselect;
	public Text m_LabelRemainingPremium;

	/// <summary>
	/// Mission labels indexed like the star list in LoadMission: 0 for passing the level, 1 for
	/// destroying all, 2 for staying undamaged.
	/// </summary>
	public Text[] m_LabelMissions;
	

	/// <summary>
	/// One skeleton per main ship, indexed by main part ID minus one, so part IDs must run from 1
	/// to this array's length.
	/// </summary>
	public  SkeletonGraphic[] m_MainShips;
	
	public Image[] m_SubShip;

	public Image[] m_MissionCompletedImage;

	public Image m_EndlessMissionProgressImage;

	public  GameObject m_UIBulletPrefab;
	public  GameObject m_UIBullet12Prefab;

	public GameObject m_PanelCampaignMission;
	public GameObject m_PanelEndlessMission;
	public GameObject m_PanelBossModeMission;

	public GameObject m_PremiumIcon;

	public Sprite[] m_BulletSprites;

	public Sprite[] m_SubShipSprites;

	public Sprite[] m_ShieldSprites;

	 public Sprite m_SelectedBulletSprite;

	public Sprite m_SelectedSubBulletSprite;

	/// <summary>
	/// Sub ship views indexed by sub part ID minus one, like the sub tail arrays.
	/// </summary>
	public UISubShip[] m_UISubShips1;

	public UISubShip[] m_UISubShips2;

	//Use PreBoosters

	public Button[] m_ButtonPreBoosters;

	//add PreBoosters
	public Button[] m_ButtonAddPreBoosters;

	//Blocker
	public GameObject _Blocker;

	//Effect
	public RectTransform _ConsumeLifeEff;

    /// <summary>
    /// One transform per mission; child 0 marks the mission as completed and child 1 holds a Text
    /// with the reward for a mission not yet done.
    /// </summary>
    public Transform[] _StateCompleteMisson;
	public UISuperPrebooster[]	m_UISuperBoosters;
	
	/// <summary>
	/// Built in Awake to run parallel to m_ButtonPreBoosters, from the UIPreBooster component on
	/// each button.
	/// </summary>
	UIPreBooster[] m_UIPreBoosters;
	/// <summary>
	/// Set by each start method; while true, OnPlay and OnClose do nothing, until Setup clears it.
	/// </summary>
	private bool IsPlay = false;

	public GameObject LoadingEffect;
	 /// <summary>
	 /// Booster part of the main bullet sprite name built in LoadMainShipCurrent.
	 /// </summary>
	 int m_Booster = 1;

	 
	int _starNormal;
	int _starHard;
	int _starCrazy;
	/// <summary>
	/// Highest unlocked game mode for the level: 1 for normal, 2 for hard, 3 for crazy.
	/// </summary>
	int _modeMaxCurrent;
	GameMode _GameModeCurrent;

	int _IndexLevelCurrent;
	
	/// <summary>
	/// Registers the event listeners and wires the add-booster buttons, then builds the per-button
	/// pre-booster UI cache.
	/// </summary>
	void Awake()
	{
		Init ();

		EventManager.StartListening ("Resetup", delegate {
			Setup ();
		});

		EventManager.StartListening("UpdatePreBooster",UpdatePreBooster);

		EventManager.StartListening("PlayLevel", OnPlayLevel);

		for(int i = 0;i< m_ButtonAddPreBoosters.Length;i++)
		{
			Button b = m_ButtonAddPreBoosters[i];
			// A copy of the loop variable, so that each listener keeps its own index rather than
			// the one left by the finished loop.
			int index = i;
			b.onClick.AddListener(delegate {
				AddPreBooster(index);
			});
		}
		m_UIPreBoosters = new UIPreBooster[m_ButtonPreBoosters.Length];
			
		for(int i = 0;i< m_ButtonPreBoosters.Length;i++)
		{
			Button b = m_ButtonPreBoosters[i];
			UIPreBooster ui = b.GetComponent<UIPreBooster>();
			m_UIPreBoosters[i] = ui;
		}
	
	}

	
	
	
	void Start()
	{		
		// Fills the pools before the ship previews fire, with 30 normal bullets and 5 of the
		// second kind under their tags.
		SimplePool.Preload(m_UIBulletPrefab, 30, "UIBullet");
		SimplePool.Preload(m_UIBullet12Prefab, 5, "UIBullet12");


		GUIManager.Instance.AddClickEvent(_ButtonNormalMode, NormalModeSelect);
		GUIManager.Instance.AddClickEvent(_ButtonHardMode, HardModeSelect);
		GUIManager.Instance.AddClickEvent(_ButtonCrazyMode, CrazyModeSelect);
		// The locked overlays for all three modes share one handler that shows a message popup.
		GUIManager.Instance.AddClickEvent(_ButtonNormalModeLock, OnSelectLockedMode);
		GUIManager.Instance.AddClickEvent(_ButtonHardModeLock, OnSelectLockedMode);
		GUIManager.Instance.AddClickEvent(_ButtonCrazyModeLock, OnSelectLockedMode);
	}

	/// <summary>
	/// Sets the animator layer weights of the mode buttons from _modeMaxCurrent, which was set by
	/// the last LoadGameModeMax. With 1, only the normal button takes layer 1 and the other two
	/// take layer 2; with 2, hard switches to layer 1 as well; any other value takes the last
	/// branch, with all three on layer 1.
	/// </summary>
	private void OnEnable()
	{
		Animator anim1 = _ButtonNormalMode.GetComponent<Animator>();
		Animator anim2 = _ButtonHardMode.GetComponent<Animator>();
		Animator anim3 = _ButtonCrazyMode.GetComponent<Animator>();
		if(_modeMaxCurrent == 1)
		{
			anim1.SetLayerWeight(1, 1);
			anim2.SetLayerWeight(1, 0);
			anim2.SetLayerWeight(2, 1);
			anim3.SetLayerWeight(1, 0);
			anim3.SetLayerWeight(2, 1);
		}
		else if(_modeMaxCurrent == 2)
		{
			anim1.SetLayerWeight(1, 1);
			anim2.SetLayerWeight(1, 1);
			anim2.SetLayerWeight(2, 0);
			anim3.SetLayerWeight(1, 0);
			anim3.SetLayerWeight(2, 1);
		}
		else
		{
			anim1.SetLayerWeight(1, 1);
			anim2.SetLayerWeight(1, 1);
			anim2.SetLayerWeight(2, 0);
			anim3.SetLayerWeight(1, 1);
			anim3.SetLayerWeight(2, 0);
		}
	}

	/// <summary>
	/// Works out the highest unlocked mode from the per-mode star totals of the level, in the order
	/// normal, hard, crazy. For example, stars [3,0,0] give 2: hard opens and crazy stays shut. Any
	/// hard star opens crazy, so the result is 3.
	/// </summary>
	public void LoadGameModeMax()
	{
		List<int> listStar = ProfileManager.Instance.GetMyProfile().GetStarProgressByLevel(_IndexLevelCurrent);
		_starNormal = listStar[0];
		_starHard = listStar[1];
		_starCrazy = listStar[2];

		if(_starHard > 0)
		{
			_modeMaxCurrent = 3;
			_ButtonHardMode.interactable = true;
			_ButtonCrazyMode.interactable = true;
		}
		else if(_starNormal > 0)
		{
			_modeMaxCurrent = 2;
			_ButtonCrazyMode.interactable = false;
			_ButtonHardMode.interactable = true;
		}
		else{
			_modeMaxCurrent = 1;
			_ButtonHardMode.interactable = false;
			_ButtonCrazyMode.interactable = false;
		}
	}

    /// <summary>
    /// On resume, when the client still reports being in the lobby, it shows the loading effect and
    /// reconnects; OnJoinedLobby hides the effect again.
    /// </summary>
    void OnApplicationPause(bool pause)
    {
        if (pause == false)
        {
            if (PhotonNetwork.connectionStateDetailed == ClientState.JoinedLobby)
            {
                LoadingEffect.SetActive(true);
                PhotonNetworkManager.Instance.ReconnectToPhotonServer();
            }
        }
     }
    public void Update()
    {
        // Pressing E disconnects from the network, and pressing C reconnects with the loading
        // effect shown.
        if (Input.GetKeyDown(KeyCode.E))
        {
            PhotonNetwork.Disconnect();
        }
        if (Input.GetKeyDown(KeyCode.C))
        {
            LoadingEffect.SetActive(true);
            PhotonNetworkManager.Instance.ReconnectToPhotonServer();
        }
    }
    public virtual void OnJoinedLobby()
    {
        this.LoadingEffect.SetActive(false);
       
    }
    /// <summary>
    /// Reads the saved mode of the level and applies the matching button view; any value other than
    /// CRAZY or HARD is shown as normal.
    /// </summary>
    public void LoadGameModeCurrent()
	{
		_GameModeCurrent = ProfileManager.Instance.GetMyProfile().GetSelectedGameModeByLevel(_IndexLevelCurrent);

		if(_GameModeCurrent == GameMode.CRAZY)
		{
			CrazyModeView();
		}
		else if(_GameModeCurrent == GameMode.HARD)
		{
			HardModeView();
		}
		else
		{
			NormalModeView();
		}
	}

	/// <summary>
	/// In the mode views, the button of the selected mode is made non-interactable, which marks it
	/// as the current one; the others open up according to _modeMaxCurrent.
	/// </summary>
	public void NormalModeView()
	{
		_ButtonNormalMode.interactable = false;
		if(_modeMaxCurrent == 1)
		{
			_ButtonHardMode.interactable = false;
			_ButtonCrazyMode.interactable = false;
		}
		else if(_modeMaxCurrent == 2)
		{
			_ButtonHardMode.interactable = true;
			_ButtonCrazyMode.interactable = false;
		}
		else if(_modeMaxCurrent == 3)
		{
			_ButtonHardMode.interactable = true;
			_ButtonCrazyMode.interactable = true;
		}
	}

	public void HardModeView()
	{
		_ButtonNormalMode.interactable = true;
		_ButtonHardMode.interactable = false;
		if(_modeMaxCurrent == 3)
		{
			_ButtonCrazyMode.interactable = true;
		}
		else
		{
			_ButtonCrazyMode.interactable = false;
		}
	}

	public void CrazyModeView()
	{
		_ButtonNormalMode.interactable = true;
		_ButtonHardMode.interactable = true;
		_ButtonCrazyMode.interactable = false;
	}

	/// <summary>
	/// The profile is written before LoadMission runs, because LoadMission reads the mode back from
	/// the profile rather than from the field.
	/// </summary>
	public void NormalModeSelect()
	{
		NormalModeView();
		ProfileManager.Instance.GetMyProfile().SetSelectedGameModeByLevel(_IndexLevelCurrent, GameMode.NORMAL);
		_GameModeCurrent = GameMode.NORMAL;
		LoadMission();
	}

	public void HardModeSelect()
	{
		// Ignored while hard is still locked, that is, while _modeMaxCurrent is 1.
		if(_modeMaxCurrent >= 2)
		{
			HardModeView();
			ProfileManager.Instance.GetMyProfile().SetSelectedGameModeByLevel(_IndexLevelCurrent,GameMode.HARD);
			_GameModeCurrent = GameMode.HARD;
			LoadMission();
		}
	}

	public void CrazyModeSelect()
	{
		if(_modeMaxCurrent == 3)
		{
			CrazyModeView();
			ProfileManager.Instance.GetMyProfile().SetSelectedGameModeByLevel(_IndexLevelCurrent,GameMode.CRAZY);
			_GameModeCurrent = GameMode.CRAZY;
			LoadMission();
		}
	}

	/// <summary>
	/// Rebuilds the whole popup for the selected level. It clears active super boosters and
	/// pre-booster uses and resets IsPlay so play can start again, then loads ships, missions and
	/// boosters and lays out the panels for the current play mode.
	/// </summary>
	public void Setup()
	{
		EventManager.TriggerEvent("HideCrossAds");
		if(!GameManager.Instance.GetScenename().Contains("MainMenu"))
		{
			GUIManager.Instance.ShowPanelMainButtons(true);
		}

		if(ProfileManager.Instance.GetMyProfile().IsGoodToUseDefaultShip())
		{
			// The default parts list is ordered main, sub, core power, so index 2 goes to the
			// shield and index 1 to the sub part.
			List<int> l = ProfileManager.Instance.GetMyProfile().GetDefaultSelectedParts();
			ProfileManager.Instance.SelectMainPart(l[0]);
			ProfileManager.Instance.SelectShieldPart(l[2]);
			ProfileManager.Instance.SelectSubPart(l[1]);	
		}

		_IndexLevelCurrent = ProfileManager.Instance.GetMyProfile().GetSelectedLevel();

		
		ProfileManager.Instance.GetMyProfile().ClearActiveSuperBooster();
			
		ProfileManager.Instance.GetMyProfile().ClearUsingPreBooster();
		
		IsPlay = false;

		this.LoadMainShipCurrent();

		this.LoadSubShipCurrent();

	    this.LoadCorePowerCurrent();

        LoadMission();

        UpdatePreBooster();

		UpdateSuperPrebooster();

		m_LabelPreBoosterInfo.text = 
		GameManager.Instance.GetGameTextByID (121);

		m_LabelPreBoosterInfo.gameObject.SetActive (true);

		PlayMode playMode = 
		GameManager.Instance.GetCurrentPlayMode ();

		if (playMode == PlayMode.PM_CAMPAIGN) {
			m_PanelBossModeMission.SetActive(false);
			m_PanelCampaignMission.SetActive(true);
			m_PanelEndlessMission.SetActive(false);
			_PanelButtonSelectMode.SetActive(true);
			// The mode buttons need the unlocked maximum from LoadGameModeMax before
			// LoadGameModeCurrent can set their views.
			LoadGameModeMax();
			LoadGameModeCurrent();
			for (int i = 0; i < m_Missions.Length; i++) {
				m_Missions [i].SetActive (true);
			}
			m_LabelTitle.text = GameManager.Instance.GetGameTextByID (86).ToUpper() + " " + ProfileManager.Instance.GetMyProfile().GetSelectedLevel();
		} else if (playMode == PlayMode.PM_ENDLESS) {
			m_PanelBossModeMission.SetActive(false);
			m_PanelCampaignMission.SetActive(false);
			m_PanelEndlessMission.SetActive(true);
			_PanelButtonSelectMode.SetActive(false);

			m_LabelTitle.text = GameManager.Instance.GetGameTextByID (163).ToUpper();

		}
		else if(playMode == PlayMode.PM_PVP)
		{
			m_PanelBossModeMission.SetActive(false);
			m_LabelTitle.text =  GameManager.Instance.GetGameTextByID (238).ToUpper();
			m_PanelCampaignMission.SetActive(true);
			m_PanelEndlessMission.SetActive(false);
			_PanelButtonSelectMode.SetActive(false);
			for (int i = 0; i < m_Missions.Length; i++) {
				m_Missions [i].SetActive (false);
			}
		}
		else if(playMode == PlayMode.PM_BOSS_EVENT)
		{
			m_PanelBossModeMission.SetActive(true);
			m_PanelCampaignMission.SetActive(false);
			m_PanelEndlessMission.SetActive(false);
			_PanelButtonSelectMode.SetActive(false);
			m_LabelTitle.text = "Boss Event Campaign";
		}

		// The premium icon and count show only when more than zero premium selections remain.
		int numberPremiumRemaining = ProfileManager.Instance.GetMyProfile().GetTotalPremiumSelectGame();
		
		if (numberPremiumRemaining > 0)
		{
			m_PremiumIcon.gameObject.SetActive(true);
			m_LabelRemainingPremium.gameObject.SetActive(true);
			m_LabelRemainingPremium.text = numberPremiumRemaining.ToString();
		}
		else
		{
			m_LabelRemainingPremium.gameObject.SetActive(false);
			m_PremiumIcon.gameObject.SetActive(false);
		}


		
	}

	private void UpdateEndlessMode()
	{
	}

	/*
     * Handle the main ship UI
     * */

	void LoadMainShipCurrent()
	{
		// The rank comes from the part level in steps of ten, capped at 5. For example, level 23
		// gives (22/10)+1 = 3, and level 57 gives 6, which is capped to 5. The rank picks the
		// looping start animation "level3" and the bullet sprite.
		int currentLevel = ProfileManager.Instance.GetMyProfile().GetCurrentPartLevel(PartType.MAIN);
		int rankIndex = ((currentLevel - 1) /10) + 1;
		if(rankIndex > 5)
		{
			rankIndex = 5;
		}
		
		string animationIn = "level" + rankIndex;

		// Every ship and tail is hidden first, so that only the one for the equipped part is
		// active afterwards.
		for(int i = 0;i< m_MainShips.Length;i++)
		{
			m_MainShips[i].gameObject.SetActive(false);

			m_MainShips[i].startingAnimation = animationIn;				
			m_MainShips[i].startingLoop = true;
			
			m_Tails[i].SetActive(false);


		}

		int idCurrentPart = ProfileManager.Instance.GetMyProfile().GetUsingPartID(PartType.MAIN);

		SkeletonGraphic skg = m_MainShips[(idCurrentPart - 1)];

		skg.gameObject.SetActive(true);

		string skinName = "a";

		MachinePart mp = ProfileManager.Instance.GetMyProfile().GetMachinePartById(idCurrentPart, PartType.MAIN);
		
		skinName = GameManager.Instance.GetGameData().GetSpineNameByRank(mp.rank);	

		// The skeleton may not be built yet on a freshly loaded object, so it is initialized
		// before the skin is set.
		if (skg.Skeleton == null) {
			skg.Initialize(false);			
		}

		if(skg.Skeleton != null)
		{
			skg.Skeleton.SetSkin(skinName);
		}

						

		m_Tails [idCurrentPart - 1].SetActive (true);

		//bullet = bullet_typeID_rank_boosterID
		
		string bulletNeed = "bullet_" + idCurrentPart + "_" + rankIndex + "_" + m_Booster;

		if(idCurrentPart == 4)
		{
			bulletNeed = "bullet_" + idCurrentPart + "_" + rankIndex + "_" + 0;
		}
		
		for(int i = 0;i< m_BulletSprites.Length;i++)
		{
			if(m_BulletSprites[i].name == bulletNeed)
			{
				m_SelectedBulletSprite = m_BulletSprites[i];
			}
		}

		for(int i = 0;i< m_BulletSprites.Length;i++)
		{
			if(m_BulletSprites[i].name == bulletNeed)
			{
				m_SelectedBulletSprite = m_BulletSprites[i];
			}
		}
	}

	/// <summary>
	/// Sets the skin one frame late, after the end of the current frame.
	/// </summary>
	IEnumerator OnChangingSkin(SkeletonGraphic sg, string skinName)
	{
		yield return Yielders.EndOfFrame;

		sg.Skeleton.SetSkin(skinName);
	}

	/*
     * Handle the sub ship UI
     * */

	void LoadSubShipCurrent()
	{
		int idCurrentPart = ProfileManager.Instance.GetMyProfile().GetUsingPartID(PartType.SUB);

		MachinePart mp = ProfileManager.Instance.GetMyProfile().GetMachinePartById(idCurrentPart, PartType.SUB);
		

		// The sprite name is "sub_" followed by part ID and rank; for example, "sub_2_3".
		// SetSubSprite returns null when no sprite matches.
		string subSpriteNeed = "sub_" + idCurrentPart + "_" + mp.rank;

		for(int i = 0;i< m_SubShip.Length;i++)
		{
			m_SubShip[i].sprite = SetSubSprite(subSpriteNeed);
			m_SubShip[i].SetNativeSize();
		}

		for(int i = 0;i< m_SubShip1Tails.Length;i++)
		{
			m_SubShip1Tails[i].SetActive(false);
			m_SubShip2Tails[i].SetActive(false);
		}

		for(int i = 0;i< m_UISubShips1.Length;i++)
		{
			m_UISubShips1[i].gameObject.SetActive(false);
		}

		for(int i = 0;i< m_UISubShips2.Length;i++)
		{
			m_UISubShips2[i].gameObject.SetActive(false);
		}

		m_SubShip1Tails[idCurrentPart - 1].SetActive(true);
		m_SubShip2Tails[idCurrentPart - 1].SetActive(true);

		m_UISubShips1[idCurrentPart - 1].gameObject.SetActive(true);
		m_UISubShips2[idCurrentPart - 1].gameObject.SetActive(true);


		// Follows the sub part to its sub fighter, then to that fighter's first weapon as a main
		// part, to get the bullet asset name.
		PartInfo info = GameManager.Instance.GetGameData().GetPartInfo(idCurrentPart,PartType.SUB);

		CharacterInfo ch = GameManager.Instance.GetGameData().GetSubFighter(info.subFighterID);

		PartInfo inform = GameManager.Instance.GetGameData().GetPartInfo(ch.weapons[0],PartType.MAIN);

		string bullet = inform.bulletAssetName;

		// Only fighter 2 has bullets per rank: its name gets "." and the rank appended, using the
		// same ten-level steps capped at 5; for example, "name.4" at sub level 35.
		if(ch.id == 2)
		{
			int subLevel = ProfileManager.Instance.GetMyProfile().GetCurrentPartLevel(PartType.SUB);
			int rankIndex = ((subLevel - 1) /10) + 1;
			if(rankIndex > 5)
			{
				rankIndex = 5;
			}
			bullet = bullet + "." + rankIndex;
		}

		for(int j = 0;j< m_BulletSprites.Length;j++)
		{
			if(m_BulletSprites[j].name == bullet)
			{					
				m_SelectedSubBulletSprite = m_BulletSprites[j];
			}
		}
	}

	/*
	 * Handle Core Power
	 * 
	 * */

	void LoadCorePowerCurrent()
	{
		int idCurrentPart = ProfileManager.Instance.GetMyProfile().GetUsingPartID(PartType.COREPOWER);
		
		
		// The aura color is looked up by the ID of the equipped core power part.
		Color newColor = GameManager.Instance.GetGameData().GetAuraItemColor(idCurrentPart);

		
		m_ShieldAura.UpdateColor(newColor);

	}

	/// <summary>
	/// Colors each mission by its star value for the selected level and mode, then shows the score.
	/// The label, completed-image and state arrays must be at least as long as the star list.
	/// </summary>
	void LoadMission()
	{
		
		int currentLevel = ProfileManager.Instance.GetMyProfile().GetSelectedLevel();


		// Reloaded from the profile, so it overwrites whatever value the field held.
		_GameModeCurrent = 
			ProfileManager.Instance.GetMyProfile().GetSelectedGameModeByLevel(currentLevel);

		List<int> listStar = ProfileManager.Instance.GetMyProfile().GetStarProgressByLevelAndMode(currentLevel,_GameModeCurrent);
		for (int i = 0; i < listStar.Count; i++) 
		{
			// The position in the star list picks the mission whose reward is looked up: 0 for
			// passing the level, 1 for destroying all, 2 for staying undamaged.
			MissionTargetID missionID = MissionTargetID.PASSED_LEVEL;
			if(i == 1)
			{
				missionID = MissionTargetID.DESTROY_ALL;
			}
			else if(i == 2)
			{
				missionID = MissionTargetID.UNDAMAGED;
			}
			int value = listStar[i];
			
			// Only a value of exactly 1 counts as completed; any other value shows the reward text
			// instead of the check.
			if (value == 1)
			{
				
				m_LabelMissions[i].color = Color.yellow;
				m_MissionCompletedImage[i].gameObject.SetActive(true);
                _StateCompleteMisson[i].GetChild(0).gameObject.SetActive(true);
                _StateCompleteMisson[i].GetChild(1).gameObject.SetActive(false);
			}
			else
			{
				
				m_LabelMissions[i].color = Color.white;
				m_MissionCompletedImage[i].gameObject.SetActive(false);
                _StateCompleteMisson[i].GetChild(0).gameObject.SetActive(false);

				_StateCompleteMisson[i].GetChild(1).gameObject.SetActive(true);
				int reward = GameManager.Instance.GetGameData().GetMissionReward(currentLevel,_GameModeCurrent,missionID);
				_StateCompleteMisson[i].GetChild(1).GetComponent<Text>().text = ""+reward;
			}
		}
		
		



		// Campaign shows the score for this level and mode; endless and PvP both show the endless
		// high score; any other mode shows 0.
		PlayMode pm = ProfileManager.Instance.GetCurrentPlayMode();
		double scores = 0;
		if (pm == PlayMode.PM_CAMPAIGN)
		{
			scores = ProfileManager.Instance.GetMyProfile().GetScoresByLevel(currentLevel,_GameModeCurrent);
		}
		else if (pm == PlayMode.PM_ENDLESS)
		{
			scores = ProfileManager.Instance.GetMyProfile().m_EndlessHighestScores;
		}
		else if (pm == PlayMode.PM_PVP)
		{
			scores = ProfileManager.Instance.GetMyProfile().m_EndlessHighestScores;
		}
		
		m_LabelScores.text = scores.ToString();

	}
	
	/**********************************************/

    public void SetLabelSkill1(string s)
	{
		m_LabelMission1.text = s;
	}

    public void SetLabelSkill2(string s)
	{
		m_LabelMission2.text = s;
	}

    public void SetLabelSkill3(string s)
	{
		m_LabelMission3.text = s;
	}

	/// <summary>
	/// Linear search by sprite name that returns the first match, or null.
	/// </summary>
	public Sprite SetSubSprite(string name)
	{
		
		for(int i = 0;i< m_SubShipSprites.Length;i++)
		{
			Sprite s = m_SubShipSprites[i];
			
			if(s.name == name)
			{

				return s;
			}
		}

		return null;
	}
	public Sprite GetSpriteByName(string name)
	{
		
		for(int i = 0;i< m_BulletSprites.Length;i++)
		{
			if( m_BulletSprites[i].name == name)
			{
				
				return m_BulletSprites[i];
			}
		}
		
		return null;
	}
	
	/**********************************************/


	public void OnPlay()
	{
		// Ignores further presses once a start method has set IsPlay.
		if(IsPlay)
			return;
        
        // PvP skips the life check; in every other mode, a lack of lives opens the ask-life popup
        // instead of starting.
        if (ProfileManager.Instance.GetCurrentPlayMode() != PlayMode.PM_PVP)
        {
            if (!ProfileManager.Instance.IsEnoughLifeToPlay())
            {
                PopupAskLife popup = (PopupAskLife)GUIManager.Instance.GetUICanvasByID(UIID.ASK_LIFE);
                popup.Setup();
                GUIManager.Instance.ShowUIPopup(popup);
                return;

            }
        }
		
		if(!IsPlay)
		{
			// Play modes not listed here fall through and do nothing.
			if(ProfileManager.Instance.GetCurrentPlayMode() == PlayMode.PM_CAMPAIGN)
			{
				OnStartCampaignMode();
				return;
			}
			else if(ProfileManager.Instance.GetCurrentPlayMode() == PlayMode.PM_ENDLESS)
			{
				OnStartEndlessMode();
                return;
			}
            else if (ProfileManager.Instance.GetCurrentPlayMode() == PlayMode.PM_PVP)
            {
                OnStartEndlessPvPMode();
                return;
            }
            else if (ProfileManager.Instance.GetCurrentPlayMode() == PlayMode.PM_ENDLESS_EDITOR)
            {
                OnStartEndlessEditorMode();
                return;
            }
            else if (ProfileManager.Instance.GetCurrentPlayMode() == PlayMode.PM_BOSS_EVENT)
            {
                OpenBossEventMode();
                return;
            }
		}
	}
	

	//Handle Campaign mode 
	public void OnStartCampaignMode()
	{
		int currentLevel = 
			ProfileManager.Instance.GetMyProfile ().GetSelectedLevel ();

		int mainPartRank = 
			ProfileManager.Instance.GetMyProfile ().GetCurrentPartLevel (PartType.MAIN);

		int coreRank = 
			ProfileManager.Instance.GetMyProfile ().GetCurrentPartLevel (PartType.COREPOWER);

		int subPartRank = 
			ProfileManager.Instance.GetMyProfile ().GetCurrentPartLevel (PartType.SUB);

        // When the equipped main and sub ranks do not meet the level's condition, and the profile
        // allows a reminder, the upgrade reminder is shown instead of the level.
        LevelCondition lc = GameManager.Instance.GetGameData().GetLevelCondition(currentLevel);
        bool isGoodToShowRemind = lc.IsGoodToPlay(mainPartRank, subPartRank);
		if (!isGoodToShowRemind && ProfileManager.Instance.GetMyProfile().IsGoodToShowUpgradeRemind())
		{
            PopupUpgradeRemind popup = (PopupUpgradeRemind)GUIManager.Instance.GetUICanvasByID(UIID.UPGRADE_REMIND);
            popup.Setup(currentLevel);
			GUIManager.Instance.ShowUIPopup(popup);
		}
		else
		{
            OnPlayLevel();
		}

	
	}
	/// <summary>
	/// Starts the selected level; it is also run from the "PlayLevel" event.
	/// </summary>
	public void OnPlayLevel()
	{
		// Without a reselect for the next game, the default main, sub and core parts each gain one
		// engagement point.
		if(!ProfileManager.Instance.GetMyProfile().HasReselectNextGame())
		{
			List<int> defaultShip = ProfileManager.Instance.GetMyProfile().GetDefaultSelectedParts();
			ProfileManager.Instance.GetMyProfile().AddEngagementPoint(1,defaultShip[0],PartType.MAIN );
			ProfileManager.Instance.GetMyProfile().AddEngagementPoint(1,defaultShip[1],PartType.SUB );
			ProfileManager.Instance.GetMyProfile().AddEngagementPoint(1,defaultShip[2],PartType.COREPOWER );
		}

		int currentLevel = ProfileManager.Instance.GetMyProfile().GetSelectedLevel();
		
		
		// The mode is stored before the scene changes, which happens only after the tween has
		// finished.
		ProfileManager.Instance.GetMyProfile().SetCurrentGameMode(_GameModeCurrent);
		
		ProfileManager.Instance.GetMyProfile().ConsumeLife(1);
		
		
		SoundManager.Instance.PlayButtonClick(transform.position);
		IsPlay = true;

		string _sceneNext = "Level_Scene";
		// The blocker stops input while the life effect rises from y 23 to y 105 over half a
		// second. The scene change and the in-game panel follow only when the tween completes, and
		// OnDisable hides both objects again.
		_Blocker.SetActive(true);
		_ConsumeLifeEff.anchoredPosition = new Vector2(-67,23);
		_ConsumeLifeEff.gameObject.SetActive(true);
		_ConsumeLifeEff.DOAnchorPosY(105,0.5f).SetEase(Ease.Linear).OnComplete(delegate{
			_ConsumeLifeEff.gameObject.SetActive(false);
			GameManager.Instance.ChangeScene(_sceneNext, delegate {
				GUIManager.Instance.ShowUIPanel(UIID.INGAME);
			});
		});

		
	}

	public void OnSelectLockedMode()
	{
		PopupMessage popup = (PopupMessage)GUIManager.Instance.GetUICanvasByID(UIID.MESSAGE);
		string notificationTitle = GameManager.Instance.GetGameTextByID (83);
		
		string des = GameManager.Instance.GetGameTextByID (300);
		
		popup.SetupOKState(notificationTitle, des);
		popup.SetImage(GameManager.Instance.m_ErrorIcon);
		GUIManager.Instance.ShowUIPopup(popup);
	}

    /// <summary>
    /// Checks the separate boss-mode life rule, then spends three lives, logs the play, flags the
    /// boss event in the GameManager and the profile, and loads "BossEventMode" without the life
    /// tween or the blocker.
    /// </summary>
    public void OpenBossEventMode()
    {
        if (ProfileManager.Instance.GetCurrentPlayMode() == PlayMode.PM_BOSS_EVENT)
        {
            if (!ProfileManager.Instance.IsEnoughLifeToPlayBossMode())
            {
                PopupAskLife popup = (PopupAskLife)GUIManager.Instance.GetUICanvasByID(UIID.ASK_LIFE);
                popup.Setup();
                GUIManager.Instance.ShowUIPopup(popup);
                return;

            }
        }
		
        ProfileManager.Instance.GetMyProfile().ConsumeLife(3);
		
		GameManager.Instance.m_AnalyticsManager.LogPlayBossMode();

		GameManager.Instance.isPlayingBossEvent = true;
		
		ProfileManager.Instance.GetMyProfile().SetPlayMode(PlayMode.PM_BOSS_EVENT);
		
        if(IsPlay)
            return;

        if (!IsPlay)
        {

            SoundManager.Instance.PlayButtonClick(transform.position);
            IsPlay = true;



            GameManager.Instance.ChangeScene("BossEventMode", delegate {
                GUIManager.Instance.ShowUIPanel(UIID.INGAME);
            });
        }
    }

	/// <summary>
	/// Follows the same pattern as OnPlayLevel, with one life, the blocker and the rising effect
	/// before the scene change, and loads "EndlessMode".
	/// </summary>
	public void OnStartEndlessMode()
	{
		
		
		ProfileManager.Instance.GetMyProfile().ConsumeLife(1);
		
		
		SoundManager.Instance.PlayButtonClick(transform.position);
		IsPlay = true;

		string _sceneNext = "EndlessMode";
		_Blocker.SetActive(true);
		_ConsumeLifeEff.anchoredPosition = new Vector2(-67,23);
		_ConsumeLifeEff.gameObject.SetActive(true);
		_ConsumeLifeEff.DOAnchorPosY(105,0.5f).SetEase(Ease.Linear).OnComplete(delegate{
			_ConsumeLifeEff.gameObject.SetActive(false);
			GameManager.Instance.ChangeScene(_sceneNext, delegate {
				GUIManager.Instance.ShowUIPanel(UIID.INGAME);
			});
		});
	}

    /// <summary>
    /// Follows the same pattern as the endless start, and loads "EndlessModeEditor".
    /// </summary>
    public void OnStartEndlessEditorMode()
    {


        ProfileManager.Instance.GetMyProfile().ConsumeLife(1);

        
        SoundManager.Instance.PlayButtonClick(transform.position);
        IsPlay = true;

        string _sceneNext = "EndlessModeEditor";
        _Blocker.SetActive(true);
        _ConsumeLifeEff.anchoredPosition = new Vector2(-67, 23);
        _ConsumeLifeEff.gameObject.SetActive(true);
        _ConsumeLifeEff.DOAnchorPosY(105, 0.5f).SetEase(Ease.Linear).OnComplete(delegate
        {
            _ConsumeLifeEff.gameObject.SetActive(false);
            GameManager.Instance.ChangeScene(_sceneNext, delegate {
                GUIManager.Instance.ShowUIPanel(UIID.INGAME);
            });
        });
    }

    /// <summary>
    /// Follows the same pattern as the endless start, and loads "EndlessPvPMode".
    /// </summary>
    public void OnStartEndlessPvPMode()
    {

        ProfileManager.Instance.GetMyProfile().ConsumeLife(1);


        SoundManager.Instance.PlayButtonClick(transform.position);
        IsPlay = true;

        string _sceneNext = "EndlessPvPMode";
        _Blocker.SetActive(true);
        _ConsumeLifeEff.anchoredPosition = new Vector2(-67, 23);
        _ConsumeLifeEff.gameObject.SetActive(true);
        _ConsumeLifeEff.DOAnchorPosY(105, 0.5f).SetEase(Ease.Linear).OnComplete(delegate
        {
            _ConsumeLifeEff.gameObject.SetActive(false);
            GameManager.Instance.ChangeScene(_sceneNext, delegate {
                GUIManager.Instance.ShowUIPanel(UIID.INGAME);
            });
        });
    }

	/// <summary>
	/// Clears the preview bullets, then opens the reselect popup. The ask-reselect popup comes
	/// first only when there is no permanent reselect, the default ship is not usable and no
	/// selection is under way.
	/// </summary>
	public void OnSelectPart()
	{
		SoundManager.Instance.PlayButtonClick(transform.position);
		ClearBullet();
		if(!ProfileManager.Instance.GetMyProfile().HasPermanentReselect() && !ProfileManager.Instance.GetMyProfile().IsGoodToUseDefaultShip())
		{
			if(!ProfileManager.Instance.GetMyProfile().IsSelecting())
			{
				PopupAskReselect popup = (PopupAskReselect)GUIManager.Instance.GetUICanvasByID(UIID.ASK_RESELECT);
		
				popup.Show();
				GUIManager.Instance.ShowUIPopup(popup);
			}
			else
			{
				OnReselect();
			}
		}
		else
		{
			OnReselect();
		}
	}

	public void OnReselect()
	{
		PopupReSelect popup = (PopupReSelect)GUIManager.Instance.GetUICanvasByID(UIID.RESELECT);
		popup.Setup();
		GUIManager.Instance.ShowUIPopup(popup,true);
	}

	/// <summary>
	/// Main ships may lack a UIShip component, so each is checked; the sub ship views are called on
	/// directly.
	/// </summary>
	public void ClearBullet()
	{
		for(int i = 0;i< m_MainShips.Length;i++)
		{
			UIShip uiShip = m_MainShips[i].GetComponent<UIShip>();
			if(uiShip != null)
			{
				uiShip.ClearBullet();
			}
		}

		for(int i = 0;i< m_UISubShips1.Length;i++)
		{
			m_UISubShips1[i].ClearBullet();
		}

		for(int i = 0;i< m_UISubShips2.Length;i++)
		{
			m_UISubShips2[i].ClearBullet();
		}
	}

	/// <summary>
	/// Syncs each pre-booster button with the profile count and the use flags, which must have at
	/// least as many entries as there are buttons. With a count of 0 the button is disabled, its
	/// add button is enabled and the state is -1. Otherwise the listener is replaced, so repeated
	/// calls from the "UpdatePreBooster" event do not stack handlers, and the click toggles use.
	/// </summary>
	void UpdatePreBooster()
	{
	
		
		List<bool> usingList = ProfileManager.Instance.GetUsingPreBooster();

		for(int i = 0;i< m_ButtonPreBoosters.Length;i++)
		{
			bool isUsing = usingList[i];
			Button button = m_ButtonPreBoosters[i];
			UIPreBooster ui = m_UIPreBoosters[i];

			int numberBoosterNeed = ProfileManager.Instance.GetMyProfile().GetTotalPreBooster(i);
			if(numberBoosterNeed == 0)
			{
				button.image.color = Color.white;
				button.interactable = false;
				m_ButtonAddPreBoosters[i].interactable = true;
				ui.SetState(-1);
				ui.SetAmount(numberBoosterNeed);
			}
			else
			{
				button.interactable = true;
				m_ButtonAddPreBoosters[i].interactable = false;
				button.onClick.RemoveAllListeners();
				
				int index = i;
				
				if(isUsing)
				{
					ui.SetState(1);
					button.onClick.AddListener(delegate {
						UnUsePreBooster(index);
					});
				}
				else
				{
					
					button.onClick.AddListener(delegate
					{
						UsePreBooster(index);
					});
					if(numberBoosterNeed > 0)
					{
						ui.SetState(0);
						ui.SetAmount(numberBoosterNeed);
					}
				}
			}	
		}
	}

	public void UpdateSuperPrebooster()
	{
		// The counts list is read by position: 0 for super shield and 1 for super boom, matching
		// the first two entries of m_UISuperBoosters.
		List<int> preBoosterCounts = ProfileManager.Instance.GetMyProfile().GetTotalTempSuperPreBooster();
		
		UISuperPrebooster shieldDuration = m_UISuperBoosters[0];
		shieldDuration.Setup(SuperPreBoosterType.SUPER_SHIELD, preBoosterCounts[0]);
		shieldDuration.UpdateActiveState();
		
		
		UISuperPrebooster shieldWave = m_UISuperBoosters[1];
		shieldWave.Setup(SuperPreBoosterType.SUPER_BOOM, preBoosterCounts[1]);
		shieldWave.UpdateActiveState();
		
	}

	public void AddPreBooster(int index)
	{
		SoundManager.Instance.PlayButtonClick(transform.position);
				
		PopupBuyPrebooster pop = (PopupBuyPrebooster)GUIManager.Instance.GetUICanvasByID(UIID.BUY_PREBOOSTER);					
		pop.Setup(index);
		GUIManager.Instance.ShowUIPopup(pop);
	}

	/// <summary>
	/// Shows the booster description, marks the booster as used in the profile, and rebinds the
	/// button so its next click undoes the use.
	/// </summary>
	public void UsePreBooster(int index)
	{
		SoundManager.Instance.PlayButtonClick(transform.position);
		UpdatePreBoosterInfo(index);
		
		ProfileManager.Instance.GetMyProfile().UsePreBooster(index,true);
		
		Button button = m_ButtonPreBoosters[index];
		button.onClick.RemoveAllListeners();
		button.onClick.AddListener(delegate {
			UnUsePreBooster(index); 
		});

		m_UIPreBoosters[index].SetState(1);

	}

	/// <summary>
	/// The reverse of UsePreBooster: it clears the use, resets the button color and rebinds the
	/// click to use the booster again.
	/// </summary>
	public void UnUsePreBooster(int index)
	{
		SoundManager.Instance.PlayButtonClick(transform.position);
		ProfileManager.Instance.GetMyProfile().UsePreBooster(index,false);
		
		Button button = m_ButtonPreBoosters[index];
		button.image.color = Color.white;
		button.onClick.RemoveAllListeners();
		button.onClick.AddListener(delegate {
			UsePreBooster(index);
		});

		m_UIPreBoosters[index].SetState(0);
	}


	
	/// <summary>
	/// Ignored once play has started. In the main menu it closes the popup normally, and campaign
	/// mode first raises "UpdateGameMode"; in any other scene it destroys the popup and returns
	/// home.
	/// </summary>
	public override void OnClose()
	{
		if(IsPlay) return;

		_Blocker.SetActive(true);

		if(GameManager.Instance.GetScenename().Contains("MainMenu"))
		{
			PlayMode playMode = ProfileManager.Instance.GetCurrentPlayMode();

			if(playMode == PlayMode.PM_CAMPAIGN)
			{
				EventManager.TriggerEvent("UpdateGameMode");
			}

			base.OnClose();
			SoundManager.Instance.PlayButtonClick(transform.position);
			ClearBullet();
		}
		else
		{
			Destroy(this.gameObject);
			GameManager.Instance.OnHome();
		}
		
	}

	public void UpdatePreBoosterInfo(int index)
	{
		// Stops every coroutine on this component, so that a fade already running cannot hide the
		// label in the middle of the new one.
		StopAllCoroutines();

		PreBoosterPackageInfo info = GameManager.Instance.GetGameData().GetPreBoosterPackagedInfo((PreBoosterType)index);

		string des = info.GetDescription();

		m_LabelPreBoosterInfo.text = des;

		m_LabelPreBoosterInfo.gameObject.SetActive(true);
		StartCoroutine(OnFadeOutWarning());
	}
	
	/// <summary>
	/// Fades the info label in over 0.25 s, holds it for 2.5 s, fades it out over 2 s and then
	/// hides it, so about 4.75 s in all. A phase ends when SmoothStep reaches exactly the target
	/// alpha at t/fadeMax of 1 or more. After the first phase timeLoop is 1, so t resets for the
	/// fade-out; after the second it is 2, t is not reset, and the loop exits.
	/// </summary>
	IEnumerator OnFadeOutWarning()
	{
		//Fade time
		float t = 0;
		float fadeMax = 0.25f;	
		float fromAlpha = 0;
		float toAlpha = 1.0f;
		int timeLoop = 0;
		while(t < fadeMax)
		{
			t+= Time.deltaTime;
			float color = Mathf.SmoothStep(fromAlpha,toAlpha, t/fadeMax);
			Color nColor = m_LabelPreBoosterInfo.color;

			nColor.a = color;
			m_LabelPreBoosterInfo.color = nColor;
						
			yield return Yielders.EndOfFrame;

			if(color == toAlpha)
			{
				timeLoop++;
				if(timeLoop <2)
				{
					if(fromAlpha == 0.0f)
					{
						yield return Yielders.Get(2.5f);
						fadeMax = 2.0f;
						fromAlpha = 1.0f;
						toAlpha = 0.0f;
					}
					else
					{
						fadeMax = 0.25f;
						fromAlpha = 0;
						toAlpha = 1.0f;
					}
					t = 0;
				}
			}
		}	

		m_LabelPreBoosterInfo.gameObject.SetActive(false);
	}

	/// <summary>
	/// Resets the blocker and the life effect, so a tween cut short does not leave the popup
	/// blocked when it is next opened.
	/// </summary>
	void OnDisable()
	{
		_Blocker.SetActive(false);
		_ConsumeLifeEff.gameObject.SetActive(false);
	}
}
