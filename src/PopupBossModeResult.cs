/*
 * Shows the boss-event result popup. Setup picks the win or loss title animation and stores the
 * outcome. OnOpened reads the level and boss event points from GameManager and fills score and
 * gold through InitResult; on the first opening it also counts both numbers up on screen. Home and
 * back go through IsShowRate, which keeps a saved play counter and picks either a rating popup or
 * an interstitial ad before going home, so Setup has to run before those buttons are used.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Events;
using System;
using UnityEngine.SocialPlatforms;
using UnityEngine.Purchasing;

public class PopupBossModeResult : UICanvas
{
    public Spine.Unity.SkeletonGraphic m_TitleAnimation;

    public Text _txtScore;
    public Text _txtGold;
    public Button _btHome, _btShop;

    private double _score;
    private int _gold;

    /// <summary>
    /// Set on the first OnOpened, so the count-up coroutine runs once per instance; later openings
    /// write the final numbers straight into the texts.
    /// </summary>
    private bool isShowed;

    /// <summary>
    /// Guard for OnButtonHandler: the first accepted press sets it, and later presses through that
    /// handler return at once.
    /// </summary>
    private bool IsChoose;

    /// <summary>
    /// Stored by Setup; IsShowRate offers the rating prompt only after a win.
    /// </summary>
    private bool _IsWin;

    /// <summary>
    /// Read in OnOpened; IsShowRate uses it to offer the rating prompt on every fifth level.
    /// </summary>
    private int currentLevel;

    private int _playCount;



    void Awake()
    {
        Init(false);
    }

    /// <summary>
    /// Score and gold both take the current boss event points, with gold truncated to int: 1234.8
    /// points give a score of 1234.8 and gold of 1234.
    /// </summary>
    public void SetupBossModeRewards(int bossDamagePoint)
    {
        _score = GameManager.Instance.m_bossEventPoint;
        _gold = (int)GameManager.Instance.m_bossEventPoint;
    }

    void Start()
    {
        GUIManager.Instance.AddClickEvent(_btHome, OnHome);
        GUIManager.Instance.AddClickEvent(_btShop, OnOpenUpgradeShop);
    }

    /// <summary>
    /// The score always comes from the boss event points, and gold is the passed value. The shop
    /// button's first child is shown only when the profile's IsGoodToUpgrade check passes.
    /// </summary>
    public void InitResult(int _mminute, int _msecond, double _mscore, int _mgold)
    {
        _score = GameManager.Instance.m_bossEventPoint;
        _gold = _mgold;
        if (ProfileManager.Instance.GetMyProfile().IsGoodToUpgrade())
        {
            _btShop.transform.GetChild(0).gameObject.SetActive(true);
        }
        else
        {
            _btShop.transform.GetChild(0).gameObject.SetActive(false);
        }

    }

    /// <summary>
    /// Waits one second, then counts score and then gold up from zero. Each step adds a tenth of
    /// the target and waits 0.05 s, so a score of 250 shows 25, 50 … 250. A target of zero or less
    /// skips its loop and leaves the text unchanged.
    /// </summary>
    IEnumerator ShowResult()
    {
        yield return new WaitForSeconds(1f);

        double _sc = 0;
        while (_sc < _score)
        {
            if (_sc < _score)
            {
                _sc = _sc + (float)_score / 10f;
            }
            // The clamp makes the last step land exactly on the target, even when float steps
            // overshoot or leave a small remainder.
            if (_sc > _score)
            {
                _sc = _score;
            }
            _txtScore.text = (int)_sc + "";
            yield return new WaitForSeconds(0.05f);

        }
        // Starts every DOTween tween registered under this id once the score count ends.
        DOTween.Play("PanelScore");

        float _g = 0;
        while (_g < _gold)
        {
            if (_g < _gold)
            {
                _g = _g + _gold / 10f;
            }
            if (_g > _gold)
            {
                _g = _gold;
            }
            _txtGold.text = (int)_g + "";
            yield return new WaitForSeconds(0.05f);

        }
        DOTween.Play("PaneGold");
    }

    /// <summary>
    /// Plays the click sound, then scales the target to 0.9 and back to 1 over 0.1 s each. The
    /// action runs only when both tweens finish.
    /// </summary>
    private void OnButtonHandler(Transform _Target, UnityAction action)
    {
        if (IsChoose) return;
        IsChoose = true;
        SoundManager.Instance.PlayButtonClick(_Target.position);
        _Target.transform.DOScale(new Vector3(0.9f, 0.9f, 1f), 0.1f).SetEase(Ease.Linear).OnComplete(() =>
        {
            _Target.transform.DOScale(new Vector3(1f, 1f, 1f), 0.1f).SetEase(Ease.Linear).OnComplete(() =>
            {
                action();
            });
        });
    }

    /// <summary>
    /// Initializes the skeleton when it has no animation state yet, so SetAnimation has something
    /// to act on. The title then loops victory2 or defeat2 on track 0, and a failure is caught so
    /// the title is left as it was.
    /// </summary>
    public void Setup(bool isWin, int rewardAmount)
    {
        if(m_TitleAnimation.AnimationState == null){
            m_TitleAnimation.Initialize(false);
        }
        if (isWin)
        {
            try{
                m_TitleAnimation.AnimationState.SetAnimation(0,"victory2", true);
            }catch(Exception e){

            }
        }
        else
        {
            try{
                m_TitleAnimation.AnimationState.SetAnimation(0, "defeat2", true);
            }catch(Exception e){

            }
        }
        SetupBossModeRewards(rewardAmount);
    
        var hasTutorialPlayed = PlayerPrefs.GetInt("IsFirstFinish") == 0 ? true : false;
        hasTutorialPlayed = false;



        _IsWin = isWin;
    }

    /// <summary>
    /// Splits the in-stage seconds by Constant.SECONDS_TO_MINUTE. With a value of 60, 125 s gives
    /// minute 2 and second 5.
    /// </summary>
    public override void OnOpened()
    {
        base.OnOpened();
        currentLevel = GameManager.Instance.GetCurrentLevel();

        GameMode mode = ProfileManager.Instance.GetMyProfile().GetSelectedGameModeByLevel(currentLevel);
        double currentLevelTime = GameManager.Instance.GetInStageTime();
        int second = (int)(currentLevelTime % Constant.SECONDS_TO_MINUTE);
        int minute = (int)(currentLevelTime / Constant.SECONDS_TO_MINUTE);

        double currentLevelScore = GameManager.Instance.m_bossEventPoint;
        int currentLevelGold = (int)GameManager.Instance.m_bossEventPoint;
        InitResult(minute, second, currentLevelScore, currentLevelGold);
        if (!isShowed)
        {
            isShowed = true;
            StartCoroutine(ShowResult());
        }
        else
        {
            _txtScore.text = (int)_score + "";
            _txtGold.text = _gold + "";
        }


        string title = (GameManager.Instance.GetGameTextByID(86) + " " + currentLevel).ToUpper();
    }

    /// <summary>
    /// Goes home from the rating popup's callback or the interstitial's callback. Each press also
    /// advances the saved play count in IsShowRate.
    /// </summary>
    public void OnHome()
    {
        if (IsShowRate())
        {
            PopupRateGame popupGame = GUIManager.Instance.GetUICanvasByID(UIID.RateGame) as PopupRateGame;
            popupGame.SetCallback(delegate {
                GameManager.Instance.OnHome();
            });
            GUIManager.Instance.ShowUIPopup(popupGame, true);
        }
        else
        {
            AdsManager.Instance.ShowInterstitial(delegate {
                GameManager.Instance.OnHome();
            }, true);
        }
    }

    public void OnHomeNxtMatch()
    {
        GameManager.Instance.OnHomeNextMatch();
    }

    public void OnNext()
    {
        if (IsShowRate())
        {
            PopupRateGame popupGame = GUIManager.Instance.GetUICanvasByID(UIID.RateGame) as PopupRateGame;
            popupGame.SetCallback(delegate {
                GameManager.Instance.OnHome();
            });
            GUIManager.Instance.ShowUIPopup(popupGame, true);
        }
        else
        {
            AdsManager.Instance.ShowInterstitial(delegate {
                GameManager.Instance.OnHome();
            }, true);
        }
    }
    /// <summary>
    /// Same choice between rating popup and ad as OnHome, but the callback opens the map details
    /// popup instead.
    /// </summary>
    public void OnReplay()
    {
        if (IsShowRate())
        {
            PopupRateGame popupGame = GUIManager.Instance.GetUICanvasByID(UIID.RateGame) as PopupRateGame;
            popupGame.SetCallback(delegate {
                CallbackReplay();
            });
            GUIManager.Instance.ShowUIPopup(popupGame, true);
        }
        else
        {
            AdsManager.Instance.ShowInterstitial(delegate {
                CallbackReplay();
            }, true);
        }
    }

    public void OnOpenUpgradeShop()
    {
        PanelIngame panelIngame = GUIManager.Instance.GetUICanvasByID(UIID.INGAME) as PanelIngame;
        panelIngame.m_HUDInfo.SetActive(true);

        PanelShop goShop = GUIManager.Instance.GetUICanvasByID(UIID.UPGRADE) as PanelShop;
        GUIManager.Instance.ShowUIPopup(goShop, true);

        GameManager.Instance.m_AnalyticsManager.LogScene("UpgradeShop");
    }

    private void CallbackReplay()
    {
        PanelIngame panelIngame = GUIManager.Instance.GetUICanvasByID(UIID.INGAME) as PanelIngame;
        panelIngame.m_HUDInfo.SetActive(true);
        PopupMapDetails popupIngame = GUIManager.Instance.GetUICanvasByID(UIID.MAP_DETAILS) as PopupMapDetails;
        popupIngame.Setup();
        GUIManager.Instance.ShowUIPopup(popupIngame, true);

    }

    /// <summary>
    /// Returns false without touching the counter once Rate_Game is nonzero. Otherwise every call
    /// increments and saves PlayCount. It returns true on a win at a positive level divisible by 5,
    /// or on a win when the count hits a multiple of 10. A loss at a multiple of 10 saves the count
    /// minus one, so a stored 9 becomes 10, drops back to 9 and hits 10 again on the next call.
    /// </summary>
    public bool IsShowRate()
    {
        if (PlayerPrefs.GetInt("Rate_Game", 0) != 0) return false;

        _playCount = PlayerPrefs.GetInt("PlayCount");
        _playCount++;
        PlayerPrefs.SetInt("PlayCount", _playCount);
        if (currentLevel > 0 && currentLevel % 5 == 0 && _IsWin)
            return true;
        else if (_playCount > 0 && _playCount % 10 == 0)
        {
            if (_IsWin) return true;
            else
            {
                PlayerPrefs.SetInt("PlayCount", _playCount - 1);
                return false;
            }
        }
        else return false;
    }

    public void OnShare()
    {
    }

    public void OnDoubleCoin()
    {
    }

    /// <summary>
    /// The back key acts like the Home button.
    /// </summary>
    public override void OnBack()
    {
        OnHome();
    }
}
