/*
 * Shows the PvP match result popup. In PvP play mode, Setup takes the estimated rating change for
 * a win or a loss, sets the title animation and fills the point and reward texts for the betting
 * currency. OnOpened then loads match time, match points, kills and gold earned, and counts them
 * up on the first opening. Home, next-match and replay go through IsShowRate, which keeps a saved
 * play counter and chooses between a rating popup and an interstitial ad. Setup must run before
 * those actions, because the rating rule reads the win flag it stores.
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

public class PopupPvPResult : UICanvas
{

    public Spine.Unity.SkeletonGraphic m_TitleAnimation;

    public Text _txtPvpPoint;

    public Text _txtTime;

    public Text _txtScore;

    public Text _txtKillEnemy;

    public Button _btHome, _nxtMatch;

    /// <summary>
    /// Count-up targets written by InitResult and read by ShowResult.
    /// </summary>
    private int _timeminute, _timesecond;
    private double _score;
    private int _killenemy, _gold;

    /// <summary>
    /// Set on the first OnOpened so ShowResult runs once per instance; there is no else branch, so
    /// later openings keep the texts from the first run.
    /// </summary>
    private bool isShowed;

    public Text m_TextPvPPoint;

    public Text m_TextRewards;

    public Text m_TextCurrencyName;

    public Image m_ImageReward;

    /// <summary>
    /// Set by the first press accepted in OnButtonHandler, which then ignores every later press.
    /// </summary>
    private bool IsChoose;

    private bool _IsWin;

    private int currentLevel;

    private int _playCount;


    void Awake()
    {
        Init(false);
    }

    /// <summary>
    /// Only GEM and GOLD change the icon and currency label; any other mode keeps the sprite and
    /// text already there. SetNativeSize resizes the image to the new sprite's pixel size.
    /// </summary>
    public void SetupPvPRewards(int pvpPoint, int rewardAmount, BettingMode bettingMode)
    {
        Color pvpPointColor = Color.red;

        if (bettingMode == BettingMode.GEM)
        {
            m_ImageReward.sprite = GameManager.Instance.m_GemIcon;
            m_ImageReward.SetNativeSize();
            m_TextCurrencyName.text = GameManager.Instance.GetGameTextByID(235);
        }
        else if (bettingMode == BettingMode.GOLD)
        {
            m_ImageReward.sprite = GameManager.Instance.m_GoldIcon;
            m_ImageReward.SetNativeSize();
            m_TextCurrencyName.text = GameManager.Instance.GetGameTextByID(236);
        }

        var pvpPointSign = string.Empty;
        var rewardPointSign = "+";
        // A positive change gets a plus sign and green, and the reward gets a plus. Zero or below
        // shows red with the number's own minus, and the reward gets a minus. For example, -12 and
        // 50 give "-12" in red and "-50", while 0 and 50 give "0" and "-50".
        if (pvpPoint > 0)
        {
            pvpPointSign = "+";
            pvpPointColor = Color.green;
        }
        else
        {
            rewardPointSign = "-";
            pvpPointColor = Color.red;
        }


        m_TextPvPPoint.text = pvpPointSign + pvpPoint.ToString();
        m_TextPvPPoint.color = pvpPointColor;

        m_TextRewards.text = rewardPointSign + rewardAmount.ToString();
    }


    /// <summary>
    /// Only the PvP point text is written here at once; time, score and kills are filled in by
    /// ShowResult.
    /// </summary>
    public void InitResult(int _mminute, int _msecond, double _mscore, int _mkill, int _mgold)
    {
        _timeminute = _mminute;
        _timesecond = _msecond;
        _score = _mscore;
        _killenemy = _mkill;
        _gold = _mgold;

        _txtPvpPoint.text = _score.ToString();
    }

    /// <summary>
    /// After one second, minutes and seconds count up together, each adding a tenth of its target
    /// every 0.05 s and clamped at the target. The loop runs while either value is short, so 3 min
    /// 40 s takes about ten steps.
    /// </summary>
    IEnumerator ShowResult()
    {
        yield return new WaitForSeconds(1f);

        float shownMinutes = 0;
        float shownSeconds = 0;
        while (shownMinutes < _timeminute || shownSeconds < _timesecond)
        {
            if (shownMinutes < _timeminute)
            {
                shownMinutes = shownMinutes + _timeminute / 10f;
            }
            if (shownMinutes > _timeminute)
            {
                shownMinutes = _timeminute;
            }

            if (shownSeconds < _timesecond)
            {
                shownSeconds = shownSeconds + _timesecond / 10f;
            }

            if (shownSeconds > _timesecond)
            {
                shownSeconds = _timesecond;
            }
            // Only minutes are zero-padded, so 3 min 7 s shows as "03:7'".
            if(shownMinutes < 10)
            {
                _txtTime.text = "0" + (int)shownMinutes + ":" + (int)shownSeconds + "'";
            }
            else
            {
                _txtTime.text = (int)shownMinutes + ":" + (int)shownSeconds + "'";
            }
            yield return new WaitForSeconds(0.05f);

        }

        DOTween.Play("PanelTime");

        // Score and kills count up one after the other in the same way, each followed by its own
        // DOTween id.
        double _sc = 0;
        while (_sc < _score)
        {
            if (_sc < _score)
            {
                _sc = _sc + (float)_score / 10f;
            }
            if (_sc > _score)
            {
                _sc = _score;
            }
            _txtScore.text = (int)_sc + "";
            yield return new WaitForSeconds(0.05f);

        }
        DOTween.Play("PanelScore");

        float _k = 0;
        while (_k < _killenemy)
        {
            if (_k < _killenemy)
            {
                _k = _k + _killenemy / 10f;
            }
            if (_k > _killenemy)
            {
                _k = _killenemy;
            }
            _txtKillEnemy.text = (int)_k + "";
            yield return new WaitForSeconds(0.05f);

        }
        DOTween.Play("PanelKillEnemy");

        // This loop updates no text, so it only adds about ten 0.05 s waits before the PaneGold
        // tweens play.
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

            yield return new WaitForSeconds(0.05f);

        }
        DOTween.Play("PaneGold");
    }

    void Start()
    {
        GUIManager.Instance.AddClickEvent(_btHome, OnHome);
        GUIManager.Instance.AddClickEvent(_nxtMatch, OnHomeNxtMatch);

    }

    /// <summary>
    /// Scales the target down to 0.9 and back over 0.1 s each, then runs the action, so it fires
    /// about 0.2 s after the press.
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
    /// Creates the skeleton state if it is missing. Outside PvP play mode, only that and the stored
    /// win flag happen, and no title animation or reward text is set.
    /// </summary>
    public void Setup(bool isWin, int rewardAmount)
    {
        if(m_TitleAnimation.AnimationState == null){
            m_TitleAnimation.Initialize(false);
        }
                if (ProfileManager.Instance.GetCurrentPlayMode() == PlayMode.PM_PVP)
                {
                    // Friend matches hide the next-match button; the null check lets the popup
                    // work without that button assigned.
                    if (GameManager.Instance.pvpNextMatch.gameMode == PhotonGUIManager.GameMode.PVP_Friend
                    && _nxtMatch != null)
                    {
                        //disable next button if player vs player with friends
                        _nxtMatch.gameObject.SetActive(false);
                    }

                    int pvpPoint = 0;

                    if (isWin == true)
                    {
                        // The popup shows the estimated win gain, or the negated estimated loss,
                        // from player data rather than a value computed here.
                        pvpPoint = ProfileManager.Instance.playerData.estimated_point_win;
                        try
                        {
                            m_TitleAnimation.AnimationState.SetAnimation(0,"victory2", true);
                        }catch(Exception e){

                        }
                        
                    }
                    else
                    {
                        pvpPoint = -ProfileManager.Instance.playerData.estimated_point_lose;
                        try{
                            m_TitleAnimation.AnimationState.SetAnimation(0, "defeat2", true);
                        }catch(Exception e){

                        }
                        
                    }

                    // The betting mode is stored as an int in player data and cast to the enum.
                    BettingMode bettingMode = (BettingMode)ProfileManager.Instance.playerData.betting_mode;
                    Debug.Log("Betting Mode = " + bettingMode.ToString());
                    //估计结果
                    SetupPvPRewards(pvpPoint, rewardAmount, bettingMode);
                }

                var hasTutorialPlayed = PlayerPrefs.GetInt("IsFirstFinish") == 0 ? true : false;
        hasTutorialPlayed = false;

        _IsWin = isWin;
    }

    /// <summary>
    /// Gathers the InitResult inputs each time the popup opens: stage time split by
    /// Constant.SECONDS_TO_MINUTE, match points, kills from the last endless-mode count, and
    /// in-stage gold.
    /// </summary>
    public override void OnOpened()
    {
        base.OnOpened();
        currentLevel = GameManager.Instance.GetCurrentLevel();

        GameMode mode = ProfileManager.Instance.GetMyProfile().GetSelectedGameModeByLevel(currentLevel);
        double currentLevelTime = GameManager.Instance.GetInStageTime();
        int minute = (int)(currentLevelTime / Constant.SECONDS_TO_MINUTE);
        int second = (int)(currentLevelTime % Constant.SECONDS_TO_MINUTE);
        double matchPoint = ProfileManager.Instance.playerData.match_point;
        int destroyedEnemy = ProfileManager.Instance.GetMyProfile().GetLastDestroyedEnemyEndlessMode();
        int goldEarn = ProfileManager.Instance.GetMyProfile().GetInStageGoldEarn();
        InitResult(minute, second, matchPoint, destroyedEnemy, goldEarn);
        if (!isShowed)
        {
            isShowed = true;
            StartCoroutine(ShowResult());
        }


        string title = (GameManager.Instance.GetGameTextByID(86) + " " + currentLevel).ToUpper();
    }

    /// <summary>
    /// Goes home from the rating popup's callback or the interstitial's callback. Each press
    /// advances the saved play count.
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
        else {
            AdsManager.Instance.ShowInterstitial(delegate {
                GameManager.Instance.OnHome();
            }, true);
        }
    }

    /// <summary>
    /// Calls GameManager directly, with no rating or ad step.
    /// </summary>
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
    /// When the rating prompt is due, the replay runs from the popup's callback.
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
        else {
            AdsManager.Instance.ShowInterstitial(delegate {
                GameManager.Instance.OnHome();
            }, true);
            CallbackReplay();
        }
    }

    /// <summary>
    /// Turns the in-game HUD info back on, sets up the shop with 1, shows it, and logs the scene to
    /// analytics.
    /// </summary>
    public void OnOpenUpgradeShop()
    {
        PanelIngame panelIngame = GUIManager.Instance.GetUICanvasByID(UIID.INGAME) as PanelIngame;
        panelIngame.m_HUDInfo.SetActive(true);

        PanelShop goShop = GUIManager.Instance.GetUICanvasByID(UIID.UPGRADE) as PanelShop;
        goShop.Setup(1);
        GUIManager.Instance.ShowUIPopup(goShop, true);

        GameManager.Instance.m_AnalyticsManager.LogScene("UpgradeShop");
    }

    /// <summary>
    /// Restores the in-game HUD info, then sets up and shows the map details popup.
    /// </summary>
    private void CallbackReplay()
    {
        PanelIngame panelIngame = GUIManager.Instance.GetUICanvasByID(UIID.INGAME) as PanelIngame;
        panelIngame.m_HUDInfo.SetActive(true);
        PopupMapDetails popupIngame = GUIManager.Instance.GetUICanvasByID(UIID.MAP_DETAILS) as PopupMapDetails;
        popupIngame.Setup();
        GUIManager.Instance.ShowUIPopup(popupIngame, true);

    }

    /// <summary>
    /// Same rule as the boss popup: stop once Rate_Game is set, and otherwise save PlayCount plus
    /// one on every call. It returns true on a win at every fifth positive level or at a count
    /// divisible by 10. A loss at a multiple of 10 saves the count minus one, so the multiple comes
    /// up again on the next call.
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
