/*
 * Runs a three-tab shop panel for main ships, sub ships and core power parts. On its first enable
 * it builds sprite tables from GameManager and creates one item prefab per table entry under each
 * tab's content parent. UpdateContent then gives each item its type, its index and the sprites for
 * the player's current rank, and the "UpdateShopInfo" event runs that refresh again. Each enable
 * opens the tab chosen by Setup, animates its items in, and may start a one-time upgrade tutorial
 * that moves forward through EventManager events. Update checks the profile every frame and turns
 * the per-tab upgrade badges on or off.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.Events;

public class PanelShop : UICanvas
{
    #region IMPLEMENT UICANVAS

    /// <summary>
    /// Invoked by OnBack before the panel closes, so listeners run while the panel is still open.
    /// </summary>
    public event CloseEvent _CloseCallback;

    [Header("Title")]
    public GameObject m_Title;
	public Text m_txtTitle;

	public GameObject m_PanelShip;
	public Transform _ShipContentParent;
	public Transform ShipPrefabContent;

	public GameObject m_PanelMiniShip;
    public Transform _SubShipContentParent;
    public Transform SubShipPrefabContent;

	public GameObject m_PanelCorePower;
	public Transform _CorePowerContentParent;
	public Transform CorePowerPrefabContent;

	[Header("Button Control")]
    public Button m_ButtonSelectShip;
    public Sprite[] _spriteButtonShipState;

    public Button m_ButtonSelectMiniShip;
    public Sprite[] _spriteButtonMiniShipState;

	public Button m_ButtonSelectCorePower;
    public Sprite[] _spriteButtonCoreState;

    public Button m_ButtonBack;
	public GameObject[] m_Notifications;

	/// <summary>
	/// Guards CreatContent so the item prefabs are created only once, even though OnEnable runs
	/// every time the panel is shown.
	/// </summary>
	bool _IsCreatContent = false;

	int isShowTut;
	void Awake()
    {
		Init();
	}

	void Start()
    {
		// The tab buttons are wired in Start, which Unity calls after the first OnEnable, so the
		// first opening goes through OnEnable and not through these handlers.
		GUIManager.Instance.AddClickEvent (m_ButtonSelectShip, OnShowPanelShip);
		GUIManager.Instance.AddClickEvent (m_ButtonSelectMiniShip, OnShowPanelMiniShip);
		GUIManager.Instance.AddClickEvent (m_ButtonSelectCorePower, OnShowPanelCorePower);

        // Outside the MainMenu scene, the back button also refreshes the in-game main UI after
        // closing.
        if (GameManager.Instance.GetScenename ().Contains ("MainMenu")) {
            GUIManager.Instance.AddClickEvent (m_ButtonBack, OnBack);
        } else {
            GUIManager.Instance.AddClickEvent (m_ButtonBack, delegate {
				OnBack();
				GUIManager.Instance.UpdateUIMainFunctionIngame();
			});
		}

        // UpdateContent can run from this event only after CreatContent has filled the icon config
        // lists, and the first OnEnable has already done that before Start.
        EventManager.StartListening ("UpdateShopInfo", UpdateContent);
    }

	/// <summary>
	/// Polled every frame; badges 0, 1 and 2 match the main ship, sub ship and core power tabs, so
	/// m_Notifications needs at least three entries.
	/// </summary>
	void Update()
	{
		if (ProfileManager.Instance.GetMyProfile ().IsGoodToUpgradeMainShip ()) {
			m_Notifications [0].SetActive (true);
		} else {
			m_Notifications [0].SetActive (false);
		}

		if (ProfileManager.Instance.GetMyProfile ().IsGoodToUpgradeSubShip ()) {
			m_Notifications [1].SetActive (true);
		} else {
			m_Notifications [1].SetActive (false);
		}

		if (ProfileManager.Instance.GetMyProfile ().IsGoodToUpgradePowerCore ()) {
			m_Notifications [2].SetActive (true);
		} else {
			m_Notifications [2].SetActive (false);
		}
	}

    public override void OnBack()
    {
        if (_CloseCallback != null)
        {
            _CloseCallback.Invoke();
        }

        OnClose();
    }

	/// <summary>
	/// Kept between openings: a tab set by Setup stays in effect for later enables until Setup is
	/// called again.
	/// </summary>
	int m_OpenTab = 1;

	/// <summary>
	/// Must be called before the panel is enabled, because OnEnable reads m_OpenTab. Values 1 to 3
	/// pick main, sub or core; any other value leaves all three panels hidden with the ship button
	/// showing its selected sprite.
	/// </summary>
	public void Setup(int openTab = 1)
	{
		m_OpenTab = openTab;
	}

    void OnEnable()
	{
		EventManager.TriggerEvent("HideCrossAds");
		EventManager.TriggerEvent("IsShowTutUpgrade2");
		if(!_IsCreatContent){
			_IsCreatContent = true;
			CreatContent();
		}

		// All panels are hidden first so that the chosen tab handler below is the only thing that
		// turns one on.
		m_PanelShip.SetActive (false);
		m_PanelMiniShip.SetActive (false);
		m_PanelCorePower.SetActive (false);

		ChangeImageButtonControl(1,0,0);

		switch (m_OpenTab)
		{
		case 1:
			OnShowPanelShip ();
			break;
		case 2:
			OnShowPanelMiniShip ();
			break;
		case 3:
			OnShowPanelCorePower ();
			break;
		}

		// The tutorial runs only when the ship tutorial flag is still 0 and the upgrade-button
		// flag is 1. The flag is set to 1 and saved before the popup appears, so it shows only
		// once, even if the panel closes mid-tutorial.
		isShowTut = PlayerPrefs.GetInt("IsShowTutorialUpgradeShip");
		int showBut = UnityEngine.PlayerPrefs.GetInt("IsShowTutButtonUpgrade");
		if(isShowTut == 0 && showBut == 1){
			// Scrolling, other buttons and the back key stay locked until
			// ShowTutInButtonUpgradeDone releases them.
			m_PanelShip.GetComponent<ScrollRect>().enabled = false;
			EventManager.TriggerEvent("OnDisableInteractableButton");
			GUIManager.Instance.HoldBackkey(true);
			isShowTut = 1;
			PlayerPrefs.SetInt("IsShowTutorialUpgradeShip", isShowTut);
			StartCoroutine (ShowTut ());
			// Starts the next tutorial step when the popup closes; ShowTutInButtonUpgrade removes
			// this listener so it fires only once.
			EventManager.StartListening("IsCloseTut", ShowTutInButtonUpgrade);
		}

        if (!GameManager.Instance.GetScenename().Contains("MainMenu")){
			GUIManager.Instance.ShowPanelMainButtons (true);
			// Marks the shop as the current main-button state (3) when the panel is opened
			// in-game.
			GUIManager.Instance.m_PanelMainButton.GetComponent<UIMainControlButton> ().OnSetCurrentButtonState (3);
		}
    }

	/// <summary>
	/// Second tutorial step: only the ship tab stays usable. It stops listening for the close
	/// event, then asks for the gold upgrade highlight and waits for its completion event.
	/// </summary>
	private void ShowTutInButtonUpgrade(){
		m_ButtonSelectMiniShip.interactable = false;
		m_ButtonSelectCorePower.interactable = false;
		m_ButtonBack.interactable = false;
		
		EventManager.StopListening("IsCloseTut", ShowTutInButtonUpgrade);
		EventManager.TriggerEvent("ShowTutInButtonUpgradeGold");
		EventManager.StartListening("ShowTutInButtonUpgradeGoldDone", ShowTutInButtonUpgradeDone);
	}

	/// <summary>
	/// Last tutorial step: undoes every lock set in OnEnable and ShowTutInButtonUpgrade, then
	/// removes its own listener so a later completion event has no effect.
	/// </summary>
	private void ShowTutInButtonUpgradeDone(){
		m_PanelShip.GetComponent<ScrollRect>().enabled = true;
		EventManager.TriggerEvent("OnEnableInteractableButton");
		GUIManager.Instance.HoldBackkey(false);
		m_ButtonSelectMiniShip.interactable = true;
		m_ButtonSelectCorePower.interactable = true;
		m_ButtonBack.interactable = true;

		EventManager.StopListening("ShowTutInButtonUpgradeGoldDone", ShowTutInButtonUpgradeDone);
	}
	#region PANEL CONTROL

	[Header("Content Settings")]
	public List<IconConfig> m_MainShipIconConfigs = new List<IconConfig>();
	public List<IconConfig> m_SubShipIconConfigs = new List<IconConfig>();
	public List<IconConfig> m_CorePowerIconConfigs = new List<IconConfig>();

	/// <summary>
	/// Builds 5 main, 4 sub and 3 core icon configs with ids starting at 1. Each config holds two
	/// rank arrays of five sprites, fetched as (id, rank j, sprite k, part type). It then creates
	/// one prefab per config, so each content parent ends up with as many children as its config
	/// list.
	/// </summary>
	void CreatContent()
	{
		for (int i = 0; i < 5; ++i)
		{
			int id = i + 1;

			IconConfig mainShipConfigIcon = new IconConfig ();
			mainShipConfigIcon.id = id;
			for (int j = 1; j <= 2; j++) {
				Sprite[] sprs = new Sprite[5];
				for (int k = 1; k <= 5; k++) {
					sprs [k - 1] = GameManager.Instance.GetUIDeviceSprite (id, j, k, PartType.MAIN);
				}
				mainShipConfigIcon.AddRankSprites (sprs);
			}
			m_MainShipIconConfigs.Add (mainShipConfigIcon); 
		}

		for (int i = 0; i < 4; ++i)
		{
			int id = i + 1;

			IconConfig subShipConfigIcon = new IconConfig ();
			subShipConfigIcon.id = id;
			for (int j = 1; j <= 2; j++) {
				Sprite[] sprs = new Sprite[5];
				for (int k = 1; k <= 5; k++) {
					sprs [k - 1] = GameManager.Instance.GetUIDeviceSprite (id, j, k, PartType.SUB);
				}
				subShipConfigIcon.AddRankSprites (sprs);
			}
			m_SubShipIconConfigs.Add (subShipConfigIcon); 
		}

		for (int i = 0; i < 3; ++i)
		{
			int id = i + 1;

			IconConfig corePowerConfigIcon = new IconConfig ();
			corePowerConfigIcon.id = id;
			for (int j = 1; j <= 2; j++) {
				Sprite[] sprs = new Sprite[5];
				for (int k = 1; k <= 5; k++) {
					sprs [k - 1] = GameManager.Instance.GetUIDeviceSprite (id, j, k, PartType.COREPOWER);
				}
				corePowerConfigIcon.AddRankSprites (sprs);
			}
			m_CorePowerIconConfigs.Add (corePowerConfigIcon); 
		}

        for (int i = 0; i < m_MainShipIconConfigs.Count; ++i)
        {
			// Resetting scale and world z keeps each item flat and at unit size after it is
			// parented under the canvas.
			Transform T_Ship = Instantiate(ShipPrefabContent,_ShipContentParent);
			T_Ship.transform.localScale = new Vector3(1,1,1);
			T_Ship.transform.position = new Vector3(T_Ship.transform.position.x,T_Ship.transform.position.y,0);
			T_Ship.GetComponent<UIShopItemInfo>()._ItemType = PartType.MAIN;
        }

		for (int i = 0; i < m_SubShipIconConfigs.Count; ++i)
		{
			Transform T_Ship = Instantiate(SubShipPrefabContent,_SubShipContentParent);
			T_Ship.transform.localScale = new Vector3(1,1,1);
			T_Ship.transform.position = new Vector3(T_Ship.transform.position.x,T_Ship.transform.position.y,0);
			T_Ship.GetComponent<UIShopItemInfo>()._ItemType = PartType.SUB;
		}

		for (int i = 0; i < m_CorePowerIconConfigs.Count; ++i)
		{
			Transform T_Core = Instantiate(CorePowerPrefabContent,_CorePowerContentParent);
			T_Core.transform.localScale = new Vector3(1,1,1);
			T_Core.transform.position = new Vector3(T_Core.transform.position.x,T_Core.transform.position.y,0);
			T_Core.GetComponent<UIShopItemInfo>()._ItemType = PartType.COREPOWER;
		}

		// Fills the new items right away, because Start has not yet registered the UpdateShopInfo
		// listener.
		UpdateContent ();
    }

    /// <summary>
    /// Goes through each content parent's children and reads the config at the same index, so the
    /// child order must match the config list order. A part missing from the profile falls back to
    /// rank 1. For example, main ship id 3 at rank 2 gets the second five-sprite array from
    /// m_MainShipIconConfigs[2].
    /// </summary>
    public void UpdateContent()
    {
		int mainShipCount = _ShipContentParent.childCount;
		for (int i = 0; i < mainShipCount; ++i)
		{
			Transform T_Ship = _ShipContentParent.GetChild(i);
			// Children are renamed with 1-based names that match the index passed to Setup.
			T_Ship.gameObject.name = "Ship" + (i+1);
			UIShopItemInfo item = T_Ship.GetComponent<UIShopItemInfo> ();

			IconConfig iconConfig = m_MainShipIconConfigs [i];
			MachinePart machinePart = ProfileManager.Instance.GetMyProfile ().GetMachinePartById (iconConfig.id, PartType.MAIN);
			int rankOfMachinePart = 1;
			if (machinePart != null) {
				rankOfMachinePart = machinePart.rank;
			}

			item.Setup (PartType.MAIN, i + 1, iconConfig.GetRankSprite(rankOfMachinePart));
		}

		int subShipCount = _SubShipContentParent.childCount;
		for (int i = 0; i < subShipCount; ++i)
		{
			Transform T_Ship = _SubShipContentParent.GetChild(i);
			T_Ship.gameObject.name = "SubShip" + (i+1);
			UIShopItemInfo item = T_Ship.GetComponent<UIShopItemInfo> ();

			IconConfig iconConfig = m_SubShipIconConfigs [i];
			MachinePart machinePart = ProfileManager.Instance.GetMyProfile().GetMachinePartById(iconConfig.id, PartType.SUB);
			int rankOfMachinePart = 1;
			if (machinePart != null) {
				rankOfMachinePart = machinePart.rank;
			}

			item.Setup (PartType.SUB, i + 1, iconConfig.GetRankSprite(rankOfMachinePart));
		}

		int corePowerCount = _CorePowerContentParent.childCount;
		for (int i = 0; i < corePowerCount; ++i)
		{
			Transform T_Core = _CorePowerContentParent.GetChild(i);
			T_Core.gameObject.name = "Core" + (i+1);
			UIShopItemInfo item = T_Core.GetComponent<UIShopItemInfo> ();

			IconConfig iconConfig = m_CorePowerIconConfigs [i];
			MachinePart machinePart = ProfileManager.Instance.GetMyProfile().GetMachinePartById(iconConfig.id, PartType.COREPOWER);
			int rankOfMachinePart = 1;
			if (machinePart != null) {
				rankOfMachinePart = machinePart.rank;
			}

			item.Setup (PartType.COREPOWER, i + 1, iconConfig.GetRankSprite(rankOfMachinePart));
		}
	}

    private IEnumerator ShowTut()
    {
        // The half-second delay lets the tab's pop-in animation start before the tutorial popup
        // covers it.
        yield return new WaitForSeconds (0.5f);
        PopupTutorial prs = GUIManager.Instance.GetUICanvasByID (UIID.Tutorial) as PopupTutorial;
        GUIManager.Instance.ShowUIPopup (prs);
        // Text ID 127 is shown with position preset 2 of the tutorial popup.
        string s = GameManager.Instance.GetGameTextByID(127);
        prs.SetPos(2);
        prs.Show(s);
    }

	public void OnShowPanelShip()
    {
		ChangeImageButtonControl (1, 0, 0);
		ActivePanel (true, false, false);
		ContentMoveInEffect (_ShipContentParent);
	}

	public void OnShowPanelMiniShip()
	{
		ChangeImageButtonControl (0, 1, 0);
		ActivePanel (false, true, false);
		ContentMoveInEffect (_SubShipContentParent);
	}

	public void OnShowPanelCorePower()
	{
		ChangeImageButtonControl (0, 0, 1);
		ActivePanel (false, false, true);
		ContentMoveInEffect (_CorePowerContentParent);
	}

    /// <summary>
    /// Each argument indexes its button's sprite array: 1 for the active tab and 0 for the others,
    /// so every array needs at least two sprites.
    /// </summary>
    private void ChangeImageButtonControl(int stateMain, int stateMini, int stateCore)
	{ 
		m_ButtonSelectShip.image.sprite = _spriteButtonShipState [stateMain];
		m_ButtonSelectMiniShip.image.sprite = _spriteButtonMiniShipState[stateMini];
        m_ButtonSelectCorePower.image.sprite = _spriteButtonCoreState[stateCore];
    }

	private void ActivePanel(bool isShowMain, bool isShowMini, bool isShowCore)
	{
		m_PanelShip.SetActive (isShowMain);
		m_PanelMiniShip.SetActive (isShowMini);
		m_PanelCorePower.SetActive (isShowCore);
	}

	/// <summary>
	/// Each child is shrunk to zero and then grows to full size over 0.3 s, starting 0.15 s after
	/// the previous child. The fifth child (i = 4) starts at 0.6 s and is full size at 0.9 s.
	/// </summary>
	private void ContentMoveInEffect(Transform parent)
	{
		for (int i = 0; i < parent.childCount; i++) 
		{
			Transform child = parent.GetChild (i);
			RectTransform childRT = child.GetComponent<RectTransform> ();

			child.localScale = Vector3.zero;

			childRT.DOScale (new Vector3 (1, 1, 1), 0.3f)
                .SetEase(Ease.Linear)
                .SetDelay(0.15f * i);
		}
	}

	[System.Serializable]
	public class IconConfig
	{
		public int id;
		public List<Sprite[]> rankSprites = new List<Sprite[]>();

		/// <summary>
		/// Adds the rank 1 array and then the rank 2 array, the same as two calls to
		/// AddRankSprites.
		/// </summary>
		public void Init (int _id, Sprite[] _rank1Sprites, Sprite[] _rank2Sprites)
		{
			id = _id;
			rankSprites.Add (_rank1Sprites);
			rankSprites.Add (_rank2Sprites);
		}

		public void AddRankSprites (Sprite[] _rankSprites)
		{
			rankSprites.Add (_rankSprites);
		}

		/// <summary>
		/// Rank is 1-based; rank 1 returns the first array added.
		/// </summary>
		public Sprite[] GetRankSprite (int rank)
		{
			return rankSprites [rank - 1];
		}
	}

    [System.Serializable]
    public class UnlockInfo
    {
        public string des;
        public Sprite Icon;
    }

    [System.Serializable]
    public class ItemUnlock
    {
        public UnlockInfo[] _UnlockInfo;
    }

    /// <summary>
    /// Sends the achievement helper update before the base close, then removes the main popups.
    /// </summary>
    public override void OnClose ()
    {
		EventManager.TriggerEvent ("OnUpdateAchievementHelper");
        base.OnClose ();
        GUIManager.Instance.RemoveMainPopups ();
    }
	#endregion
	#endregion
}
