/*
 * Runs one shop card for a ship part (main, sub or core power), switching between an unlock layout
 * and an upgrade layout from the player's profile. Setup sets the type, id and icons; Start
 * registers the button handlers and event listeners, then UpdateContent reads the profile and
 * calls LoadState. The fields _goldPrice, _diamondPrice and _starCondition hold unlock costs while
 * the part is locked and upgrade costs once it is unlocked. The buttons read those fields, spend
 * currency through a callback, change the profile, and then redraw the card.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class UIShopItemInfo : MonoBehaviour
{
	public PartType _ItemType;
	public int _Id;
    public Image _PanelContainer;
	public Image _Icon;
    public GameObject LockImage;
    public Sprite[] _spriteIcons;
	public Text _txtTitle;
	public Text _txtInfo;
	public Text _txtPower;

	// UnLock Panel
	[Header("Unlock Properties")]

	public GameObject _UnLockLayout;
	public Button _ButtonUnlockGold;
	public Button _ButtonUnlockDiamond;
	public Button _ButtonTrial;
	public Text _txtGoldUnlockPrice;
	public Text _txtDiamondUnlockPrice;
	public Text _txtGoldUnlockCondition;
    public Image[] m_BGFxs;

	// UpgradePanel
	[Header("Upgrade Properties")]

	public GameObject _UpgradeLayout;
    public GameObject _PanelPrice;
	public GameObject _PanelFreeText;
	public Button _ButtonUpgradeGold;
	public Button _ButtonUpgradeDiamond;
	public Text _txtGoldUpgradePrice;
	public Text _txtDiamondUpgradePrice;
	public Text _txtGoldUpgradeCondition;
	public GameObject _UpgradeHelperGold;
	public GameObject _UpgradeHelperGem;
	public GameObject _TutButtonUpgrade;
	public GameObject _UpgradeRemindImage;
    public GameObject[] _BGStars;
	public GameObject[] _Stars;
	public GameObject[] _LevelTiles;

    //Craft Panel
    [Header("Craft Properties")]
    public GameObject m_CraftPanel;
    public UIProgressBar m_UICraftProgressBar;
    public Button m_ButtonCraft;
    public Sprite m_CurrentImageSprite;
    public Sprite m_NextRankImageSprite;

    /// <summary>
    /// Level at which the upgrade layout is hidden as finished; UpdateUpgradeInfo raises it to 60
    /// for rank 2 and above.
    /// </summary>
    int m_MaxLevel = 40;
    /// <summary>
    /// Number of star slots shown for the current rank: 4 below rank 2, 6 from rank 2.
    /// </summary>
    int m_MaxStar = 4;
    int m_Rank = 1;
	/// <summary>
	/// Level read from the profile; stars and tiles come from it in bands of ten.
	/// </summary>
	int _levelUpgrade;
	/// <summary>
	/// These three values are shared by the displays and the button handlers, and their meaning
	/// depends on the lock state.
	/// </summary>
	int _goldPrice;
	int _diamondPrice;
	int _starCondition;
	/// <summary>
	/// Read by OnShowCraftPopup to decide which popup to show.
	/// </summary>
	bool IsUnlock = false;
	string txtStar = string.Empty;
	UnlockCondition _UnlockCondition;
    float m_MaxProgressBarSize;

    /// <summary>
    /// Icons needs at least one element, because the first sprite becomes the starting icon.
    /// </summary>
    public void Setup(PartType type, int id, Sprite[] Icons)
	{
		_ItemType = type;
		_Id = id;
		_spriteIcons = Icons;
		_Icon.sprite = Icons[0];
        _Icon.SetNativeSize();
        _UpgradeRemindImage.SetActive(false);
	}

    private void Start()
    {
        // Loaded before UpdateContent because the star requirement text built there adds this
        // word.
        txtStar = GameManager.Instance.GetGameTextByID(126).ToUpper();
		UpdateContent();
        GUIManager.Instance.AddClickEvent(_ButtonUpgradeGold, OnUpgradeGold);
        GUIManager.Instance.AddClickEvent(_ButtonUpgradeDiamond, OnUpgradeDiamond);
        GUIManager.Instance.AddClickEvent(_ButtonUnlockGold, OnUnlockGold);
        GUIManager.Instance.AddClickEvent(_ButtonUnlockDiamond, OnUnlockDiamond);
		GUIManager.Instance.AddClickEvent(_ButtonTrial, OnTrialTest);
        GUIManager.Instance.AddClickEvent(m_ButtonCraft, OnShowCraftPopup);
		EventManager.StartListening ("ShowTutInButtonUpgradeGold", ShowTutInButtonUpgradeGold);
        // Any sender of this event makes every listening card redraw from the profile.
        EventManager.StartListening("UpdateShopInfo", UpdateContent);
    }

    /// <summary>
    /// Each case stores the unlock condition before LoadState runs, because the locked branch reads
    /// it. Any other part type leaves the card unchanged.
    /// </summary>
    public void UpdateContent()
    {
        switch (_ItemType)
        {
            case PartType.MAIN:
                _txtInfo.text = GameManager.Instance.GetGameData().GetUpgradeInfomation(PartType.MAIN, _Id).ToUpper();
                _txtTitle.text = GameManager.Instance.GetGameData().GetMachineTitle(_ItemType, _Id).ToUpper();
                _UnlockCondition = ProfileManager.Instance.GetMyProfile().GetUnlockMainCoditionById(_Id);
                LoadState(ProfileManager.Instance.GetMyProfile().IsUnlockMainShip(_Id));
                break;
            case PartType.SUB:
                _UnlockCondition = ProfileManager.Instance.GetMyProfile().GetUnlockSubCoditionById(_Id);
                _txtInfo.text = GameManager.Instance.GetGameData().GetUpgradeInfomation(PartType.SUB, _Id).ToUpper();
                _txtTitle.text = GameManager.Instance.GetGameData().GetMachineTitle(_ItemType, _Id).ToUpper();
                LoadState(ProfileManager.Instance.GetMyProfile().IsUnlockSubShip(_Id));
                break;
            case PartType.COREPOWER:
                _UnlockCondition = ProfileManager.Instance.GetMyProfile().GetUnlockCorePowerCoditionById(_Id);
                _txtInfo.text = GameManager.Instance.GetGameData().GetUpgradeInfomation(PartType.COREPOWER, _Id).ToUpper();
                _txtTitle.text = GameManager.Instance.GetGameData().GetMachineTitle(_ItemType, _Id).ToUpper();
                LoadState(ProfileManager.Instance.GetMyProfile().IsUnlockCorePower(_Id));
                break;
        }
    }

    /// <summary>
    /// A one-time listener: it removes itself after the first call, and only card 1 shows the hint.
    /// </summary>
    void ShowTutInButtonUpgradeGold()
	{
		if (_Id == 1 && _TutButtonUpgrade != null)
			_TutButtonUpgrade.SetActive (true);
		EventManager.StopListening ("ShowTutInButtonUpgradeGold", ShowTutInButtonUpgradeGold);
	}

	/// <summary>
	/// The craft bar is refreshed whether the part is locked or not.
	/// </summary>
	void LoadState(bool isunlock)
	{
        UpdateCraft();
		IsUnlock = isunlock;
		if (IsUnlock)
		{
			_ButtonTrial.gameObject.SetActive (false);
            if (LockImage != null)
            {
                LockImage.SetActive(false);
            }
            // UnLock shopItem LayoutPanel
            _PanelContainer.color = Color.white;
            _Icon.color = Color.white;
            _UnLockLayout.SetActive(false);
            _UpgradeLayout.SetActive(true);
            UpdateUpgradeInfo();

            // Unlocked cards show their background effects in white with their tweens playing;
            // locked cards turn them black and pause them.
            for (int i = 0; i < m_BGFxs.Length; i++)
            {
                Image img = m_BGFxs[i];
                img.color = Color.white;
                DG.Tweening.DOTweenAnimation anim = img.GetComponent<DG.Tweening.DOTweenAnimation>();
                if (anim != null)
                    anim.DOPlay();
            }
        }
		else
		{
            _ButtonTrial.gameObject.SetActive(true);
			_UnLockLayout.SetActive (true);
			_UpgradeLayout.SetActive (false);
			// Fills the shared price and star fields with unlock costs, which the unlock buttons
			// later read.
			LoadUnlockCondition (_UnlockCondition);
			// The same index is used for _BGStars, so that array must be at least as long as
			// _Stars.
			for(int i = 0; i < _Stars.Length; i ++)
			{
				_Stars[i].SetActive(false);
                _BGStars[i].SetActive(false);
			}
            for (int i = 0; i < m_BGFxs.Length; i++)
            {
                Image img = m_BGFxs[i];
                img.color = Color.black;
                DG.Tweening.DOTweenAnimation anim = img.GetComponent<DG.Tweening.DOTweenAnimation>();
                if (anim != null)
                    anim.DOPause();
            }

            for (int i = 0; i < _LevelTiles.Length; i++)
			{
				_LevelTiles[i].SetActive(false);
			}
		}
	}

    /// <summary>
    /// Copies gold, gem and star costs from the condition into the shared fields and shows the two
    /// prices.
    /// </summary>
    void LoadUnlockCondition(UnlockCondition uc)
    {
        int goldPrice = uc.goldValue;
        int diamond = uc.gemValue;
        _starCondition = uc.starValue;
        _goldPrice = goldPrice;
        _txtGoldUnlockPrice.text = goldPrice.ToString();
        _diamondPrice = diamond;
        _txtDiamondUnlockPrice.text = diamond.ToString();

        // The requirement text appears only when a star cost exists and the player lacks it; a
        // starValue of 0 hides it.
        if (_starCondition > 0 && !ProfileManager.Instance.IsEnoughStar(_starCondition))
        {
            _txtGoldUnlockCondition.text = "["+GameManager.Instance.GetGameTextByID(106).ToUpper() + " " + _starCondition.ToString() + " "+txtStar+"]";
            _txtGoldUnlockPrice.gameObject.SetActive(true);
        }
        else
        {
            _txtGoldUnlockCondition.gameObject.SetActive(false);
        }
		// _levelUpgrade may still hold an earlier or default value here; at 0 the power shown is
		// for level 2.
		UpgradePower ();
    }

    /// <summary>
    /// The reminder is forced off when the player cannot pay _goldPrice, whatever the caller
    /// passes.
    /// </summary>
    public void ShowRemindEffect(bool isActive)
    {
        if (!ProfileManager.Instance.GetMyProfile().IsEnoughGold(_goldPrice))
        {
            isActive = false;
        }
        _UpgradeRemindImage.SetActive(isActive);
    }

	/// <summary>
	/// Rebuilds the upgrade view from the part's rank and level and refreshes the prices.
	/// </summary>
	void UpdateUpgradeInfo()
	{
        MachinePart part = ProfileManager.Instance.GetMyProfile().GetMachinePartById(_Id, _ItemType);
        m_Rank = part.rank;
        if (m_Rank >= 2)
        {
            m_MaxLevel = 60;
            m_MaxStar = 6;
        } else
        {
            m_MaxStar = 4;
        }
        // Shows m_MaxStar slots (star and background); the loop below then lights only the stars
        // that were earned.
        UpdateStar();
		// Refreshes _levelUpgrade and both prices before the star and tile values are derived from
		// them.
		GetLevelUpgrade ();
		
        // Example: level 23 gives 22/10 = 2 stars and 22%10 = 2, which lights tiles 0 to 2.
        int star = (_levelUpgrade - 1) / 10;
        int level = (_levelUpgrade - 1) % 10;
        // At the maximum level, e.g. 40, the division gives 3 stars; the count is raised to
        // m_MaxStar and the upgrade layout is hidden.
        if (_levelUpgrade == m_MaxLevel)
        {
            star = m_MaxStar;
            _UpgradeLayout.gameObject.SetActive(false);
        }


        for (int i = 0; i < _Stars.Length; i++)
        {
            if (i < star)
            {
                GameObject obj = _Stars[i];
                obj.SetActive(true);
            }
            else
            {
                GameObject obj = _Stars[i];
                obj.SetActive(false);
            }
        }

        
        // Uses <= so at least one tile is lit; level 1 lights tile 0.
        for (int i = 0; i < _LevelTiles.Length; i++)
		{
			if (i <= level) 
				_LevelTiles[i].SetActive(true);
			else 
				_LevelTiles[i].SetActive(false);
		}

        // A star cost applies only at the last tile of a band (level 9). For example, level 10
        // gives star 0 and reads starUpgrade[0], so starUpgrade needs m_MaxStar entries.
        _starCondition = 0;
        if (star < m_MaxStar)
        {
            _starCondition = (level == 9) ? _UnlockCondition.starUpgrade[star] : 0;
        }

        if (_starCondition <= 0)
        {
            _txtGoldUpgradeCondition.gameObject.SetActive(false);
        }
        else
        {
            if (!ProfileManager.Instance.IsEnoughStar(_starCondition))
            {
                _txtGoldUpgradeCondition.text = "[" + GameManager.Instance.GetGameTextByID(106).ToUpper() + " " + _starCondition.ToString() + " " + txtStar+"]";
                _txtGoldUpgradeCondition.gameObject.SetActive(true);
            }
            else
            {
                _txtGoldUpgradeCondition.gameObject.SetActive(false);
            }
            
        }
        
        // Shows the prices that GetLevelUpgrade computed.
        UpdatePrice(_goldPrice, _diamondPrice);
        ShowUpgradeHelper();

        ShowRemindEffect(true);
		UpgradePower ();

        // Repeats the free-price toggle from UpdatePrice, and also brings the diamond button back
        // for a paid price, which UpdatePrice does not.
        if (_goldPrice == 0)
        {
            _PanelFreeText.SetActive(true);
            _PanelPrice.SetActive(false);
            _ButtonUpgradeDiamond.gameObject.SetActive(false);
        }
        else
        {
            _PanelFreeText.SetActive(false);
            _PanelPrice.SetActive(true);
            _ButtonUpgradeDiamond.gameObject.SetActive(true);
        }
    }
	/// <summary>
	/// Shows power for the next level: lv is level minus 1 with a minimum of 1, then 1 is added.
	/// Level 5 shows 5, and levels 1 and 2 both show 2.
	/// </summary>
	void UpgradePower()
	{
		int lv = (_levelUpgrade - 1 <= 0) ? 1 : _levelUpgrade - 1;
		switch (_ItemType) {
		case PartType.MAIN:
			_txtPower.text = GameManager.Instance.GetGameData().GetAttackMainShipPoint(_Id, lv+1, m_Rank).ToString();
			break;
		case PartType.SUB:
			int attack = GameManager.Instance.GetGameData().GetAttackSubShipPoint(_Id, lv+1, m_Rank);
			_txtPower.text = attack.ToString();
			break;
		case PartType.COREPOWER:
            _txtPower.text = GameManager.Instance.GetGameData().GetPowerCorePoint(_Id, lv+1, m_Rank).ToString();
			break;
		}
	}

    /// <summary>
    /// With no part in the profile, the bar shows 0/40 and empty progress.
    /// </summary>
    void UpdateCraft()
    {
        MachinePart part = ProfileManager.Instance.GetMyProfile().GetMachinePartById(_Id, _ItemType);
        if (part != null)
        {
            m_UICraftProgressBar.SetTextProgress(part.GetProgressRankString());
            SetRankProgress(part.GetRankProgress());
        }
        else
        {
            m_UICraftProgressBar.SetTextProgress(0 + "/" + 40);
            SetRankProgress(0);
        }
    }

	/// <summary>
	/// Runs only on a MAIN part whose level has just entered a new band of ten. Level 11 gives star
	/// 1, so icon 1 is shown after a one-second delay.
	/// </summary>
	void ShowEff()
	{
        int star = (_levelUpgrade - 1) / 10;
        int level = (_levelUpgrade - 1) % 10;

        if (_levelUpgrade > 1 && level == 0 && _ItemType == PartType.MAIN)
		{
            StartCoroutine(UpdateIcon(star));
        }
	}

	IEnumerator UpdateIcon(int lv)
	{
		yield return new WaitForSeconds (1);
        // Clamps to the last sprite so a band higher than the icon count keeps the last icon.
        if (lv >= _spriteIcons.Length)
        {
            lv = _spriteIcons.Length - 1;
        }
        _Icon.sprite = _spriteIcons [lv];
        _Icon.SetNativeSize();
	}

    /// <summary>
    /// Dereferences the profile part directly, so the part must exist. Diamond price is always
    /// derived from the gold price.
    /// </summary>
    void GetLevelUpgrade()
    {
		switch (_ItemType) {
		case PartType.MAIN:
			_levelUpgrade = ProfileManager.Instance.GetMyProfile ().GetMachinePartById (_Id, PartType.MAIN).level;
			_goldPrice = GameManager.Instance.GetUpgradePrice(_Id, _levelUpgrade, PartType.MAIN);
			_diamondPrice = GameManager.Instance.GetGameData().ConvertGoldToDiamond(_goldPrice);
			break;
		case PartType.SUB:
			_levelUpgrade = ProfileManager.Instance.GetMyProfile ().GetMachinePartById (_Id, PartType.SUB).level;
			_goldPrice = GameManager.Instance.GetUpgradePrice(_Id, _levelUpgrade, PartType.SUB);
			_diamondPrice = GameManager.Instance.GetGameData().ConvertGoldToDiamond(_goldPrice);
			break;
		case PartType.COREPOWER:
			_levelUpgrade = ProfileManager.Instance.GetMyProfile ().GetMachinePartById (_Id, PartType.COREPOWER).level;
			_goldPrice = GameManager.Instance.GetUpgradePrice(_Id, _levelUpgrade, PartType.COREPOWER);
			_diamondPrice = GameManager.Instance.GetGameData().ConvertGoldToDiamond(_goldPrice);
			break;
		}
    }
     
   /// <summary>
   /// Shows or hides both the star and background slots past m_MaxStar.
   /// </summary>
   public void UpdateStar()
    {
        for (int i = 0; i < _Stars.Length; i++)
        {
            if (i < m_MaxStar)
            {
                _Stars[i].SetActive(true);
                _BGStars[i].SetActive(true);
            }
            else
            {
                _Stars[i].SetActive(false);
                _BGStars[i].SetActive(false);
            }
        }
    }

    /// <summary>
    /// A gold price of 0 shows the free panel instead of prices and hides the diamond button.
    /// </summary>
    public void UpdatePrice(int goldPrice, int diamondPrice)
    {
        string price = goldPrice.ToString();
        if (goldPrice == 0)
        {
            _PanelFreeText.SetActive(true);
            _PanelPrice.SetActive(false);
            _ButtonUpgradeDiamond.gameObject.SetActive(false);
        }
        else
        {
            _PanelFreeText.SetActive(false);
            _PanelPrice.SetActive(true);
            _txtGoldUpgradePrice.text = goldPrice.ToString();
            _txtDiamondUpgradePrice.text = diamondPrice.ToString();  
        }
    }

    /// <summary>
    /// Each helper appears when the star requirement is met and the player can pay in that
    /// currency.
    /// </summary>
    void ShowUpgradeHelper()
    {
        if (ProfileManager.Instance.GetMyProfile().IsEnoughStar(_starCondition) && ProfileManager.Instance.GetMyProfile().IsEnoughGold(_goldPrice))
        {
            _UpgradeHelperGold.SetActive(true);
        }
        else
        {
            _UpgradeHelperGold.SetActive(false);
        }
        if (ProfileManager.Instance.GetMyProfile().IsEnoughStar(_starCondition) && ProfileManager.Instance.GetMyProfile().IsEnoughDiamond(_diamondPrice))
        {
            _UpgradeHelperGem.SetActive(true);
        }
        else
        {
            _UpgradeHelperGem.SetActive(false);
        }
    }
	/// <summary>
	/// Stars are checked before gold, so a player short of both sees the star popup.
	/// </summary>
	public void OnUnlockGold()
	{
        if (!ProfileManager.Instance.GetMyProfile().IsEnoughStar(_starCondition))
        {
            ShowNotEnoughStar();
        }
        else if (!ProfileManager.Instance.GetMyProfile().IsEnoughGold(_goldPrice))
        {
            ShowPopupNotEnoughMoneyGold();
        }
        else
        {
            OnUnlock(() =>
           {
               ProfileManager.Instance.ConsumeGold(_goldPrice, GameData.GetConsumeChannelFromShopItem(_ItemType), true);
           });
        }

       
	}
	/// <summary>
	/// Only the gem balance is checked on this path.
	/// </summary>
	public void OnUnlockDiamond()
	{
        if (!ProfileManager.Instance.GetMyProfile().IsEnoughDiamond(_diamondPrice))
        {
            ShowPopupNotEnoughMoneyGem();
        }
        else
        {
            OnUnlock(() =>
           {
               ProfileManager.Instance.ConsumeGem(_diamondPrice, GameData.GetConsumeChannelFromShopItem(_ItemType), true);
           });
        }
      
	}
    /// <summary>
    /// The callback spends currency first, then the profile marks the part unlocked and
    /// LoadState(true) switches the card to its upgrade view.
    /// </summary>
    void OnUnlock(UnityAction callback)
    {
        callback();
        switch (_ItemType)
        {
            case PartType.MAIN:
                ProfileManager.Instance.GetMyProfile().UnlockMainShip(_Id);
                LoadState(true);
                ShowPopupUnlockSuccess();
                break;
            case PartType.SUB:
                ProfileManager.Instance.GetMyProfile().UnlockSubShip(_Id);
                LoadState(true);
                ShowPopupUnlockSuccess();
                break;
            case PartType.COREPOWER:
                ProfileManager.Instance.GetMyProfile().UnlockCorePower(_Id);
                LoadState(true);
                ShowPopupUnlockSuccess();
                break;
        }
    }

    public void ShowPopupUnlockSuccess()
    {
        PopupUnlockSkill_ShipSucess popupUnlock = (PopupUnlockSkill_ShipSucess)GUIManager.Instance.GetUICanvasByID(UIID.UnlockSkill_ShipSucess);
        // The popup text is game text 76 followed by the card title, with the current icon.
        popupUnlock.SetView(GameManager.Instance.GetGameTextByID(76) + " "+ _txtTitle.text, _Icon.sprite);
        GUIManager.Instance.ShowUIPopup(popupUnlock);
        popupUnlock.Show();
    }

	/// <summary>
	/// A press on card 1 while the tutorial hint is visible hides the hint and reports that step as
	/// done.
	/// </summary>
	public void OnUpgradeGold()
    {
		if (_Id == 1 && _TutButtonUpgrade != null && _TutButtonUpgrade.activeInHierarchy) {
			_TutButtonUpgrade.SetActive (false);
			EventManager.TriggerEvent ("ShowTutInButtonUpgradeGoldDone");
		}

        if (!ProfileManager.Instance.GetMyProfile().IsEnoughStar(_starCondition))
        {
            ShowNotEnoughStar();
        }
        else if (!ProfileManager.Instance.GetMyProfile().IsEnoughGold(_goldPrice))
        {
            ShowPopupNotEnoughMoneyGold();
        }
        else
        {
            OnUpgrade(() =>
            {
                ProfileManager.Instance.ConsumeGold(_goldPrice,GameData.GetConsumeChannelFromShopItem(_ItemType), true);
            });
        }
    }
	public void OnUpgradeDiamond()
	{
        if (!ProfileManager.Instance.GetMyProfile().IsEnoughDiamond(_diamondPrice))
        {
            ShowPopupNotEnoughMoneyGem();
        }
        else
        {
            OnUpgrade(() =>
            {
                ProfileManager.Instance.ConsumeGem(_diamondPrice, GameData.GetConsumeChannelFromShopItem(_ItemType), true);
            });
        }
	}
    /// <summary>
    /// Currency is spent, then the part is upgraded in the profile. UpdateUpgradeInfo must run
    /// before ShowEff because ShowEff reads the new _levelUpgrade.
    /// </summary>
    void OnUpgrade(UnityAction callback)
    {
        callback();
        switch (_ItemType)
        {
            case PartType.MAIN:
                ProfileManager.Instance.UpgradePart(_Id, PartType.MAIN);
                break;
            case PartType.SUB:
                ProfileManager.Instance.UpgradePart(_Id, PartType.SUB);
                break;
            case PartType.COREPOWER:
                ProfileManager.Instance.UpgradePart(_Id, PartType.COREPOWER);
                break;
        }
        UpdateUpgradeInfo();
        ShowEff();
    }
	/// <summary>
	/// Starts a trial of this part on level 1 in normal mode and spends one life. Loading scene
	/// "Level_1" then shows the in-game panel.
	/// </summary>
	public void OnTrialTest()
	{
		TRIAL_TYPE trialType = TRIAL_TYPE.NONE;
		switch (_ItemType) {
		case PartType.MAIN:
            trialType = TRIAL_TYPE.MAIN_SHIP;
			break;
		case PartType.SUB:
            trialType = TRIAL_TYPE.SUB_SHIP;
			break;
		case PartType.COREPOWER:
            trialType = TRIAL_TYPE.CORE_POWER;
			break;
		}
		ProfileManager.Instance.GetMyProfile ().SetTrial (_Id, trialType);
       	int levelId = 1;
        ProfileManager.Instance.SetCurrentPlayMode(PlayMode.PM_TRIAL);
		ProfileManager.Instance.GetMyProfile ().SetCurrentGameMode (GameMode.NORMAL);
        ProfileManager.Instance.GetMyProfile().SetSelectedLevel(levelId);
        ProfileManager.Instance.GetMyProfile().ConsumeLife(1);
        SoundManager.Instance.PlayButtonClick(transform.position);
        string levelKey = "Level_" + levelId;
		GameManager.Instance.ChangeScene (levelKey, () => {
            GUIManager.Instance.ShowUIPanel(UIID.INGAME);
        });
    }

    /// <summary>
    /// Game text 85 is used as a format string, and _starCondition fills its placeholder.
    /// </summary>
    public void ShowNotEnoughStar()
    {
        PopupMessage popUp = (PopupMessage)GUIManager.Instance.GetUICanvasByID(UIID.MESSAGE);
        string title = GameManager.Instance.GetGameTextByID(83).ToUpper();
        string message = GameManager.Instance.GetGameTextByID(85).ToUpper();
        message = string.Format(message, _starCondition);
        popUp.SetupOKState(title, message);
        popUp.SetTextState(3);
        popUp.SetImage(GameManager.Instance.m_StarIcon);
        GUIManager.Instance.ShowUIPopup(popUp);
    }
    /// <summary>
    /// Links the message popup to the upgrade shop and in-app canvases before showing the
    /// not-enough-gold state.
    /// </summary>
    private void ShowPopupNotEnoughMoneyGold()
    {
        PanelShop shopCanvas = (PanelShop)GUIManager.Instance.GetUICanvasByID(UIID.UPGRADE);
        PopupInAppManager poErr = (PopupInAppManager)GUIManager.Instance.GetUICanvasByID(UIID.InApp);
        PopupMessage popUp = (PopupMessage)GUIManager.Instance.GetUICanvasByID(UIID.MESSAGE);
        popUp.SetUICanvas(shopCanvas, poErr);
        popUp.SetupStateErrorMoney();
        GUIManager.Instance.ShowUIPopup(popUp);
    }

    private void ShowPopupNotEnoughMoneyGem()
    {
        PanelShop shopCanvas = (PanelShop)GUIManager.Instance.GetUICanvasByID(UIID.UPGRADE);
        PopupInAppManager poErr = (PopupInAppManager)GUIManager.Instance.GetUICanvasByID(UIID.InApp);
        PopupMessage popUp = (PopupMessage)GUIManager.Instance.GetUICanvasByID(UIID.MESSAGE);
        popUp.SetUICanvas(shopCanvas, poErr);
        popUp.SetupStateErrorGem();
        GUIManager.Instance.ShowUIPopup(popUp);
    }

    /// <summary>
    /// Rank 2 and above shows one message and a locked part shows another; only an unlocked part
    /// below rank 2 opens the rank-upgrade popup.
    /// </summary>
    public void OnShowCraftPopup()
    {
        if (m_Rank >= 2)
        {
            PopupMessage popUpMessage = (PopupMessage)GUIManager.Instance.GetUICanvasByID(UIID.MESSAGE);
            string title = GameManager.Instance.GetGameTextByID(202);
            string message = GameManager.Instance.GetGameTextByID(201);
            popUpMessage.SetupOKState(title, message);
            popUpMessage.SetImage(GameManager.Instance.m_ErrorIcon);
            GUIManager.Instance.ShowUIPopup(popUpMessage);
        } else
        {
            if (!IsUnlock)
            {
                PopupMessage popUpMessage = (PopupMessage)GUIManager.Instance.GetUICanvasByID(UIID.MESSAGE);
                string title = GameManager.Instance.GetGameTextByID(83);
                string message = GameManager.Instance.GetGameTextByID(301);
                popUpMessage.SetupOKState(title, message);
                popUpMessage.SetImage(GameManager.Instance.m_ErrorIcon);
                GUIManager.Instance.ShowUIPopup(popUpMessage);
            }
            else
            {
                PopupUpgradeRank popUpMessage = (PopupUpgradeRank)GUIManager.Instance.GetUICanvasByID(UIID.UPGRADE_RANK);
                popUpMessage.Setup(_Id, _ItemType);
                GUIManager.Instance.ShowUIPopup(popUpMessage);
            }

        }
    }

    /// <summary>
    /// Passes the fraction that UpdateCraft supplies, 0 when the part is missing.
    /// </summary>
    void SetRankProgress(float f)
    {
        m_UICraftProgressBar.SetProgress(f);
    }
}
