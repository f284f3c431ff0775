/*
 * Drives the end-of-stage result popup. Setup(isWin) chooses the title animation and buttons and
 * resets the counters to zero. OnOpened then reads time, score, kill percent and gold from the
 * game and profile managers, stores them through InitResult, and on the first open after Setup
 * starts two coroutines: ShowResult counts each number up on screen, and SetupMission fills the
 * star missions and their rewards. Home, Next and Replay first show either the rate prompt or an
 * interstitial, then run their real action. Float cross ads are shown when the counting starts and
 * hidden when the popup closes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Spine.Unity;
using DG.Tweening;
using CrossAdPlugin;

/// <summary>
/// Result screen canvas; its open/close/back hooks override UICanvas.
/// </summary>
public class PopupResult : UICanvas
{
	/// <summary>
	/// Shown only while the DOUBLE_COIN pre-booster is in use, as set in Setup.
	/// </summary>
	public GameObject _DoubleGoldSignal;
	public SkeletonGraphic m_TitleAnimation;
	public Text _txtLevel;
	public Text _txtModePlay;
	public Text _txtTime;
	public Text _txtScore;
	public Text _txtKillEnemy;
	public Text _txtGold;


	/// <summary>
	/// Parallel to m_ImageCompletedMissions and _StateMissionReward: index i is star mission i (0
	/// passed level, 1 destroy all, 2 undamaged).
	/// </summary>
	public Text[] m_LabelMissions;
	public GameObject[] m_ImageCompletedMissions;

	public Button _btHome;
	public Button _btNext;
	public Button _btReplay;
	public Button _btShop;
	public Color _colorMissonComplete;

	/// <summary>
	/// Child 0 is shown when the profile has ever had double gold, child 1 when the DOUBLE_COIN
	/// pre-booster is active this stage.
	/// </summary>
	public Transform _LayoutX2;
	/// <summary>
	/// Per mission: child 0 is the already-rewarded mark, child 1 a Text holding the reward amount.
	/// </summary>
	public Transform[] _StateMissionReward;

	/// <summary>
	/// Needs at least as many entries as the profile has main quests, or InitMainQuest goes out of
	/// range.
	/// </summary>
	public UIMainQuestIngame[] m_UIMainQuestIngames;

	/// <summary>
	/// Targets the ShowResult counters climb to; written only by InitResult.
	/// </summary>
	private int _timeminute;
	private int _timesecond;
	private double _score;
	private int _killenemy;
	private int _gold;
	/// <summary>
	/// Keeps the result coroutines from starting twice; cleared by Setup, set by OnOpened.
	/// </summary>
	private bool isShowed;
	/// <summary>
	/// Set by the first OnButtonHandler call and not cleared anywhere in this class, so later calls
	/// are ignored.
	/// </summary>
	private bool IsChoose;
	private bool _IsWin;
	private int currentLevel;
	private int _playCount;

	/// <summary>
	/// Registers for the three named events; the handlers run whenever another part of the game
	/// triggers them.
	/// </summary>
	private void Awake()
	{
		Init (false);
		EventManager.StartListening ("ShowCrossAds", OnShowCrossAds);
		EventManager.StartListening ("HideCrossAds", OnHideCrossAds);
		EventManager.StartListening ("ShowSpecialOffer", OnShowSpecialOffer);
	}

	private void OnShowSpecialOffer()
	{
		//Show Starter Pack
		if (!ProfileManager.Instance.GetMyProfile().IsGoodToShowOffer()) {
			return;
		}
		// Value 1 offers the first unbought starter pack, value 2 opens the special offer popup;
		// any other value does nothing.
		int openPackChance = PlayerPrefs.GetInt("IsCheckTimeOpenPack");
		List<IAPPackage> listOfferPack = new List<IAPPackage>();
		if (openPackChance == 1) {
			// Candidates are checked in the fixed order 9, 1, 10, 11, so the offered pack is the
			// first of these not yet bought.
			IAPPackage ip1 = GameManager.Instance.GetGameData().GetIAPPackByID(9);
			IAPPackage ip2 = GameManager.Instance.GetGameData().GetIAPPackByID(1);
			IAPPackage ip3 = GameManager.Instance.GetGameData().GetIAPPackByID(10);
			IAPPackage ip4 = GameManager.Instance.GetGameData().GetIAPPackByID(11);
			if (!ProfileManager.Instance.GetMyProfile().IsBoughtPack(ip1.packID)) {
				listOfferPack.Add(ip1);
			}
			if (!ProfileManager.Instance.GetMyProfile().IsBoughtPack(ip2.packID)) {
				listOfferPack.Add(ip2);
			}
			if (!ProfileManager.Instance.GetMyProfile().IsBoughtPack(ip3.packID)) {
				listOfferPack.Add(ip3);
			}
			if (!ProfileManager.Instance.GetMyProfile().IsBoughtPack(ip4.packID)) {
				listOfferPack.Add(ip4);
			}
			if (listOfferPack.Count == 0) {
				return;
			}
			IAPPackage _ipk = listOfferPack[0];
			StarterPack _PanelIAPStarterPack = GUIManager.Instance.GetUICanvasByID (UIID.IAPStarterPack) as StarterPack;
			_PanelIAPStarterPack.SetRootManager (null);
			_PanelIAPStarterPack.InitPack ();
			_PanelIAPStarterPack.SelectPack (_ipk, true);
		}
		else if (openPackChance == 2) {
			int currLevel = ProfileManager.Instance.GetMyProfile().GetSaleIdCurrent();
			// -1 means there is no current sale to show.
			if (currLevel == -1) {
				return;
			}
			PopupSpecialOffer _offer = GUIManager.Instance.GetUICanvasByID (UIID.SpecialOffer) as PopupSpecialOffer;
			_offer.LoadPack ();
			GUIManager.Instance.ShowUIPopup (_offer, true);
		}
	}

	/// <summary>
	/// Only stores values; the screen changes later, when ShowResult reads them.
	/// </summary>
	public void InitResult(int _mminute, int _msecond, double _mscore, int _mkill, int _mgold)
	{
		_timeminute = _mminute;
		_timesecond = _msecond;
		_score = _mscore;
		_killenemy = _mkill;
		_gold = _mgold;
	}

	public void InitMainQuest()
	{
		List<BaseQuest> quests = ProfileManager.Instance.GetMyProfile().GetMainQuests();
		// Quest i goes to slot i; slots past the quest count are left as they were.
		for(int i=0;i<quests.Count;i++)
		{
			BaseQuest quest = quests[i];
			UIMainQuestIngame mainQuestIngame = m_UIMainQuestIngames[i];
			mainQuestIngame.Setup(quest);
		}
	}

	public void OnShowCrossAds()
	{
		CrossAdsManager.Instance.ShowFloatAds();
	}

	public void OnHideCrossAds()
	{
		CrossAdsManager.Instance.HideFloatAds();
	}

	/// <summary>
	/// Plays four count-ups in order (kills, score, time, gold); each ends with the named DOTween
	/// animation and a 0.2 s pause. A target of zero skips its loop, leaving the "0" Setup wrote.
	/// </summary>
	private IEnumerator ShowResult()
    {
		OnShowCrossAds ();
        yield return new WaitForSeconds(1.0f);
		//Show Double Coin at Heads Up Info
        if (ProfileManager.Instance.GetMyProfile().IsHasDoubleGoldEver())
        {
            _LayoutX2.GetChild(0).gameObject.SetActive(true);
        }
        else
        {
            _LayoutX2.GetChild(0).gameObject.SetActive(false);
        }
        if (GameManager.Instance.IsUsingPreBooster(PreBoosterType.DOUBLE_COIN))
        {
            _LayoutX2.GetChild(1).gameObject.SetActive(true);
        }
        else
        {
            _LayoutX2.GetChild(1).gameObject.SetActive(false);
        }
        float _k = 0;
        while (_k < _killenemy)
        {
            // Each tick adds a tenth of the target and clamps at it. For 37 the shown values are
            // 3, 7, 11 … 33, 37, about ten ticks 0.05 s apart; the value is a percent from the
            // destroy-all quest.
            if (_k < _killenemy)
                _k += _killenemy / 10f;
            if (_k > _killenemy)
                _k = _killenemy;
            _txtKillEnemy.text = ((int)_k) + "%";
            yield return Yielders.Get(0.05f);
        }
        DOTween.Play("PanelKillEnemy");
        yield return Yielders.Get(0.2f);

        double _sc = 0;
        while (_sc < _score)
        {
            if (_sc < _score)
                _sc += (float)_score / 10f;
            if (_sc > _score)
                _sc = _score;
            _txtScore.text = ((int)_sc) + "";
            yield return Yielders.Get(0.05f);
        }
        DOTween.Play("PanelScore");
        yield return Yielders.Get(0.2f);

        float shownMinutes = 0, shownSeconds = 0;
        // Minutes and seconds step separately, and the loop runs until both reach their targets.
        // For 2:45 the steps are 0.2 min and 4.5 s per tick.
        while (shownMinutes < _timeminute || shownSeconds < _timesecond)
        {
            if (shownMinutes < _timeminute)
                shownMinutes += _timeminute / 10f;
            if (shownMinutes > _timeminute)
                shownMinutes = _timeminute;
            if (shownSeconds < _timesecond)
                shownSeconds += _timesecond / 10f;
            if (shownSeconds > _timesecond)
                shownSeconds = _timesecond;
            // Only minutes are zero-padded; seconds print as is, so 2 min 5 s shows "02:5'".
            if (shownMinutes < 10)
            {
                _txtTime.text = "0" + (int)shownMinutes + ":" + (int)shownSeconds + "'";
            }
            else
            {
                _txtTime.text = (int)shownMinutes + ":" + (int)shownSeconds + "'";
            }
            yield return Yielders.Get(0.05f);
        }
        DOTween.Play("PanelTime");
        yield return Yielders.Get(0.2f);

        float _g = 0;
        while (_g < _gold)
        {
            if (_g < _gold)
                _g += _gold / 10f;
            if (_g > _gold)
                _g = _gold;
            _txtGold.text = ((int)_g) + "";
            yield return Yielders.Get(0.05f);
        }
        DOTween.Play("PaneGold");
    }

	void Start () 
	{
		// Next and Replay are wired only outside PVP, so in PVP they get no click handler here.
		GUIManager.Instance.AddClickEvent(_btHome,OnHome, false);
        if (ProfileManager.Instance.GetCurrentPlayMode() != PlayMode.PM_PVP)
        {
            GUIManager.Instance.AddClickEvent(_btNext, OnNext, false);
            GUIManager.Instance.AddClickEvent(_btReplay, OnReplay, false);
        }
	}

    /// <summary>
    /// Shrinks the target to 0.9 and back, 0.1 s each, and runs the action only when the second
    /// tween completes.
    /// </summary>
    void OnButtonHandler(Transform _Target,UnityAction action)
    {
        if (IsChoose)
            return;
        IsChoose = true;
        SoundManager.Instance.PlayButtonClick(_Target.position);
        _Target.transform.DOScale(new Vector3(0.9f, 0.9f, 1), 0.1f).SetEase(Ease.Linear).OnComplete(() =>
        {
            _Target.transform.DOScale(new Vector3(1, 1, 1), 0.1f).SetEase(Ease.Linear).OnComplete(() =>
            {
                action();
            });
        });
            
    }

    public void Setup(bool isWin)
    {
        currentLevel = GameManager.Instance.GetCurrentLevel();
        // Later overwritten with false, so the branches below always take the !isFirstTime path
        // and never write IsFirstFinish.
        bool isFirstTime = PlayerPrefs.GetInt("IsFirstFinish") == 0 ? true : false;
        // The Spine graphic may not have built its state yet; it must exist before SetAnimation is
        // called.
        if (m_TitleAnimation.AnimationState == null)
        {
			m_TitleAnimation.Initialize(false);
        }
		isFirstTime = false;
        // A win shows Next; a loss hides Next and shows Shop. Both choices are skipped in PVP.
        if (isWin)
        {
            _IsWin = true;
			m_TitleAnimation.AnimationState.SetAnimation(0, "victory2",true);
            if (ProfileManager.Instance.GetCurrentPlayMode() != PlayMode.PM_PVP)
            {
                if (!isFirstTime)
                {
                    _btNext.gameObject.SetActive(true);
                }
                else
                {
                    PlayerPrefs.SetInt("IsFirstFinish", 1);
                    _btHome.gameObject.SetActive(true);
                    _btNext.gameObject.SetActive(false);
                    _btReplay.gameObject.SetActive(false);
                    _btShop.gameObject.SetActive(false);
                }
            }

        }
        else
        {
            _IsWin = false;
            m_TitleAnimation.AnimationState.SetAnimation(0, "defeat2",true);
            if (ProfileManager.Instance.GetCurrentPlayMode() != PlayMode.PM_PVP)
            {
                if (!isFirstTime)
                {
                    _btNext.gameObject.SetActive(false);
                    _btShop.gameObject.SetActive(true);
                }
                else
                {
                    PlayerPrefs.SetInt("IsFirstFinish", 1);
                    _btHome.gameObject.SetActive(true);
                    _btNext.gameObject.SetActive(false);
                    _btReplay.gameObject.SetActive(false);
                }
            }
            // Child 0 of the shop button is turned on only when the profile says an upgrade is
            // affordable.
            if (ProfileManager.Instance.GetMyProfile().IsGoodToUpgrade())
            {
                _btShop.transform.GetChild(0).gameObject.SetActive(true);
            }
            else
            {
                _btShop.transform.GetChild(0).gameObject.SetActive(false);
            }
        }

        //Set Signal Gold banusI
        if (ProfileManager.Instance.IsUsingPreBooster(PreBoosterType.DOUBLE_COIN))
        {
            _DoubleGoldSignal.SetActive(true);
        }
        else
        {
            _DoubleGoldSignal.SetActive(false);
        }
        
        // Game text 86 plus the level number, upper-cased.
        string txt = GameManager.Instance.GetGameTextByID(86) + " " + currentLevel;
        txt = txt.ToUpper();
        _txtLevel.text = txt;
        // Resets the labels so the count-ups start from zero on every new result.
        _txtKillEnemy.text = "0";
        _txtScore.text = "0";
        _txtTime.text = "00:00'";
        _txtGold.text = "0";
        // Lets the next OnOpened start the coroutines again.
        isShowed = false;
        InitMainQuest ();
    }

    /// <summary>
    /// Gathers the final numbers when the popup opens, so Setup must run first to set currentLevel
    /// and clear isShowed.
    /// </summary>
    public override void OnOpened()
    {
        base.OnOpened();
        GameMode gmd = ProfileManager.Instance.GetMyProfile().GetSelectedGameModeByLevel(currentLevel);
        // Mode label: CRAZY red, HARD yellow, anything else green (82, 255, 68); it is left as it
        // was in PVP.
        if (ProfileManager.Instance.GetCurrentPlayMode() != PlayMode.PM_PVP)
        {
            if (gmd == GameMode.CRAZY)
            {
                _txtModePlay.text = GameManager.Instance.GetGameTextByID(3);
                _txtModePlay.color = Color.red;
            }
            else if (gmd == GameMode.HARD)
            {
                _txtModePlay.text = GameManager.Instance.GetGameTextByID(2);
                _txtModePlay.color = Color.yellow;
            }
            else
            {
                _txtModePlay.text = GameManager.Instance.GetGameTextByID(1);
                _txtModePlay.color = Utilss.GetColor(82, 255, 68);
            }
            _txtModePlay.gameObject.SetActive(true);
        }
        double _currentTime = GameManager.Instance.GetInStageTime();
        // Splits stage seconds into minutes and remainder; with 60 there, 165 s gives 2 and 45.
        int _mmi = (int)(_currentTime / Constant.SECONDS_TO_MINUTE);
        int _mse = (int)(_currentTime % Constant.SECONDS_TO_MINUTE);
        double _mscore =GameManager.Instance.GetCurrentScores();
        int _mkill = ProfileManager.Instance.questManager.m_DestroyAllQuest.GetProgressPercent();
        int _mgold = ProfileManager.Instance.GetMyProfile().GetInStageGoldEarn();
        InitResult(_mmi, _mse, _mscore, _mkill, _mgold);
        // If OnOpened runs again before the next Setup, the numbers are refreshed but not
        // re-animated.
        if (!isShowed)
        {
            isShowed = true;
            StartCoroutine(ShowResult());
            StartCoroutine(SetupMission());
        }
    }

    /// <summary>
    /// The rate popup and the interstitial both end in GameManager.OnHome; only one of them is
    /// shown.
    /// </summary>
    public void OnHome()
    {
        if (IsShowRate())
        {
            PopupRateGame ppRate = GUIManager.Instance.GetUICanvasByID(UIID.RateGame)as PopupRateGame;
            ppRate.SetCallback(()=>
            {
                GameManager.Instance.OnHome();
            });
            GUIManager.Instance.ShowUIPopup(ppRate,true);
        }
        else
        {
            AdsManager.Instance.ShowInterstitial(()=>
            {
                GameManager.Instance.OnHome();
            },true);
        }
    }

    /// <summary>
    /// Goes to the same GameManager.OnHome as the home button.
    /// </summary>
    public void OnNext()
    {
        if (IsShowRate())
        {
            PopupRateGame ppRate = GUIManager.Instance.GetUICanvasByID(UIID.RateGame) as PopupRateGame;
            ppRate.SetCallback(() =>
            {
                GameManager.Instance.OnHome();
            });
            GUIManager.Instance.ShowUIPopup(ppRate, true);
        }
        else
        {
            AdsManager.Instance.ShowInterstitial(() =>
            {
                GameManager.Instance.OnHome();
            }, true);
        }
    }

    /// <summary>
    /// Replay goes back through the map details popup instead of straight into the level.
    /// </summary>
    public void OnReplay()
    {
        if (IsShowRate())
        {
            PopupRateGame ppRate = GUIManager.Instance.GetUICanvasByID(UIID.RateGame) as PopupRateGame;
            ppRate.SetCallback(() =>
            {
                CallbackReplay();
            });
            GUIManager.Instance.ShowUIPopup(ppRate, true);
        }
        else
        {
            AdsManager.Instance.ShowInterstitial(() =>
            {
                CallbackReplay();
            },true);
        }
    }

    /// <summary>
    /// Turns the in-game HUD info back on before selecting upgrade tab 1 on the main control
    /// buttons.
    /// </summary>
    public void OnOpenUpgradeShop()
    {
        PanelIngame panelInGame = GUIManager.Instance.GetUICanvasByID(UIID.INGAME) as PanelIngame;
        panelInGame.m_HUDInfo.SetActive(true);
        GUIManager.Instance.m_PanelMainButton.GetComponent<UIMainControlButton>().OnSelectUpgrade(1);
    }

    private void CallbackReplay()
    {
        PanelIngame panelInGame = GUIManager.Instance.GetUICanvasByID(UIID.INGAME) as PanelIngame;
        panelInGame.m_HUDInfo.SetActive(true);
        PopupMapDetails mapDetail = GUIManager.Instance.GetUICanvasByID(UIID.MAP_DETAILS) as PopupMapDetails;
        mapDetail.Setup();
        GUIManager.Instance.ShowUIPopup(mapDetail, true);
    }

    /// <summary>
    /// Has a side effect: every call after the game has been rated stops early, and every other
    /// call adds one to the saved PlayCount. Calling it twice for one click counts twice.
    /// </summary>
    public bool IsShowRate()
    {
        if (PlayerPrefs.GetInt("Rate_Game",0) != 0)
        {
            return false;
        }
        _playCount = PlayerPrefs.GetInt("PlayCount");
        _playCount++;
        PlayerPrefs.SetInt("PlayCount", _playCount);
        // Winning on level 5, 10, 15 … asks for a rating whatever PlayCount is. Both sides of &
        // are bools, so the result matches &&.
        if (currentLevel > 0 && currentLevel % 5 == 0 & _IsWin)
        {
            return true;
        }
        else if (_playCount > 0 && _playCount % 10 == 0)
        {
            // On every tenth play only a win asks. A loss steps the count back, e.g. 20 is saved
            // as 19, so the next play reaches 20 again.
            if (_IsWin)
            {
                return true;
            }
            else
            {
                //Decrease playcount
                PlayerPrefs.SetInt("PlayCount", _playCount-1);
                return false;
            }
        }
        return false;
    }

	public void OnShare()
	{
	}

	public void OnDoubleCoin()
	{   
	}
	/// <summary>
	/// Runs alongside ShowResult. starProgress must not have more entries than the mission arrays,
	/// and the target ID is picked from the index.
	/// </summary>
	private IEnumerator SetupMission()
    {
		int level = ProfileManager.Instance.GetMyProfile().GetSelectedLevel();
		GameMode gm = ProfileManager.Instance.GetMyProfile().GetCurrentGameMode();
		var starProgress = ProfileManager.Instance.GetMyProfile().GetStarProgressByLevelAndMode(level,gm);
		for (int i = 0; i < starProgress.Count; i++) 
		{
			var missionTargetID = MissionTargetID.PASSED_LEVEL;
			if(i == 1)
			{
				missionTargetID = MissionTargetID.DESTROY_ALL;
			}
			else if(i ==2)
			{
				missionTargetID = MissionTargetID.UNDAMAGED;
			}
			int reward = GameManager.Instance.GetGameData().GetMissionReward(level,gm,missionTargetID);
			_StateMissionReward [i].GetChild (1).GetComponent<Text> ().text = string.Empty+reward;
			var point = starProgress [i];
			// A point of 1 means the star is earned; any other value shows the mission as not
			// done, with its reward text.
			if (point == 1) 
			{
				m_LabelMissions [i].color = Color.yellow;
				m_ImageCompletedMissions [i].gameObject.SetActive(true);

				int isJustFinshed = ProfileManager.Instance.questManager.IsJustFinished(missionTargetID);
				// 0 flips from the reward amount to the rewarded mark with RewardEffect; 1 shows
				// the mark straight away. Other values leave the children as they were.
				if(isJustFinshed == 0) //Is Finshed but not reward
				{
					// Starts the mark upside down because RewardEffect grows it from a Y scale of
					// -1.
					_StateMissionReward [i].GetChild (0).gameObject.transform.localScale = new Vector3(1,-1,1);
					_StateMissionReward [i].GetChild (0).gameObject.SetActive(false);
					_StateMissionReward [i].GetChild (1).gameObject.SetActive(true);
					StartCoroutine(RewardEffect(i));
				}
				else if(isJustFinshed == 1)
				{
					_StateMissionReward [i].GetChild (0).gameObject.SetActive(true);
					_StateMissionReward [i].GetChild (0).gameObject.transform.localScale = new Vector3(1,1,1);
					_StateMissionReward [i].GetChild (1).gameObject.SetActive(false);
				}
				// Only completed missions wait 0.5 s, so earned stars show one after another.
				yield return Yielders.Get (0.5f);
			} 
			else 
			{
				m_LabelMissions [i].color = Color.white;
				m_ImageCompletedMissions [i].gameObject.SetActive(false);
				_StateMissionReward [i].GetChild (0).gameObject.SetActive(false);
				_StateMissionReward [i].GetChild (1).gameObject.SetActive(true);
			}
		}
    }

	/// <summary>
	/// Squashes the reward text's Y scale from 1 toward 0 in 0.1 steps of about a frame each, swaps
	/// which child is active, then unflips the mark from -1 up to 1 in 0.1 steps.
	/// </summary>
	private IEnumerator RewardEffect(int mission)
	{
        float _scale = 1;
        Transform t= _StateMissionReward[mission].GetChild(1);
        while (_scale > 0)
        {
            t.localScale = new Vector3(1, _scale, 1);
            _scale -= 0.1f;
            yield return new WaitForSeconds(Time.deltaTime);
        }
    
        _StateMissionReward[mission].GetChild(0).gameObject.SetActive(true);
        _StateMissionReward[mission].GetChild(1).gameObject.SetActive(false);

        _scale = -1;
        t = _StateMissionReward[mission].GetChild(0);
        while (_scale <= 1)
        {
            if (_scale > 1)
                _scale = 1;
            t.localScale = new Vector3(1, _scale, 1);
            _scale += 0.1f;
            yield return new WaitForSeconds(Time.deltaTime);
        }
		yield return null;
	}

    /// <summary>
    /// Back acts like the home button, including its rate or ad step.
    /// </summary>
    public override void OnBack()
    {
        OnHome();
    }

    /// <summary>
    /// Hides the float cross ads that ShowResult showed.
    /// </summary>
    public override void OnClose()
    {
        base.OnClose();
        OnHideCrossAds();
    }
}
