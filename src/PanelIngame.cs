/*
 * Drives the in-game HUD: the booster arcs and super-time bar, the skill and super-booster
 * buttons, the gold and HP displays, the pause and PvP quit controls, and the win, defeat and
 * boss-warning Spine effects. Awake subscribes to EventManager events for the skill sprite, the
 * boss warning and the danger-time tween. Start then sets the panel up for the play mode it caches
 * in pm, and OnPause later uses pm to choose a popup. Update polls Escape, refreshes the gold and
 * super-time fill, and keeps the skill button above the fighter while slow mode is on. The
 * IsReadyPause and IsSlowMode flags are shared between per-frame code and short delayed
 * coroutines, so those waits decide which call's effect stands.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Collections;
using System.Collections.Generic;
using Spine;
using Spine.Unity;

using DG.Tweening;


public class PanelIngame : UICanvas
{
    /// <summary>
    /// Mode 2 makes Update fill m_SuperBarImage from the player's super time; mode 1 hides that bar
    /// in ChangeBoosterMode.
    /// </summary>
    public int m_BoosterMode = 1;

    public RectTransform m_NormalBarGroup;
    public RectTransform m_SuperBarGroup;
    public Button m_ButtonPause;
    public Button m_ButtonConfirmQuit;

    public Image m_BlackPanel;
    public Image m_SuperBarImage;
    public Image m_PreviousBoosterArc;
    public Image[] m_BoosterImages;
    public Image m_SkillButtonImage;
    public Image m_SkillCooldownButtonImage;
    public Text m_LabelGold;
    public Text m_LabelShieldAmount;
    public Text m_LabelBoomAmount;
    public Text m_LabelDestroyedEnemy;

    public GameObject m_ButtonSkill;
    public GameObject m_ButtonSuperShield;
    public GameObject m_ButtonSuperBoom;
    public GameObject m_PanelDestroyedEnemy;
    public UIPvPWarning m_UIPvPWarning;
    
    public UIHpBar m_UIHpBar;
    public SkeletonGraphic m_DefeatEffect;
    public SkeletonGraphic m_WinEffect;

    public Sprite[] m_SkillButtonSprites;

    public RectTransform m_LeftBorder;
    public RectTransform m_RightBorder;
    public RectTransform m_ButtonSkillLeftPosition;
    public RectTransform m_ButtonShieldLeftPosition;
    public RectTransform m_ButtonBoomLeftPosition;
    public UIShieldTime m_ShieldTime;
    public GameObject m_HUDInfo;
    public GameObject m_BossWarningPrefab;
    public SkeletonGraphic m_BossWarningEffect;
    public DOTweenAnimation m_HPProgressbarDOTWEEN;
    public UIPanelNotificationIngame m_UIPanelNotifiQuest;

    List<Vector3> m_SlowModeButtonSkillPos = new List<Vector3>();
    PlayMode pm;

    void Awake()
    {
        Init(false);

        // These handlers stay registered for the panel's lifetime; the events come from elsewhere
        // and run the methods below by name.
        EventManager.StartListening("UpdateSkillButton", UpdateSkillButton);
        EventManager.StartListening("BossWarning", ShowBossWarningEffect);
        EventManager.StartListening("ActiveDangerousTime", ActiveDangerousTime);
        EventManager.StartListening("DeactiveDangerousTime", DeactiveDangerousTime);
        
        GUIManager.Instance.HoldBackkey(false);
    }

    /// <summary>
    /// Copies only the x of the HUD border markers onto the camera controller's borders, so their y
    /// and z are kept.
    /// </summary>
    public void UpdateBorder()
    {
        Vector3 leftBorderPosition = GameManager.Instance.m_CameraController.m_LeftBorder.position;
        leftBorderPosition.x = m_LeftBorder.position.x;
        GameManager.Instance.m_CameraController.m_LeftBorder.position = leftBorderPosition;

        Vector3 rightBorderPosition = GameManager.Instance.m_CameraController.m_RightBorder.position;
        rightBorderPosition.x = m_RightBorder.position.x;
        GameManager.Instance.m_CameraController.m_RightBorder.position = rightBorderPosition;
    }
    
    void Start()
    {
        m_BlackPanel.gameObject.SetActive(false);
        m_HUDInfo.gameObject.SetActive(false);

        // Both handlers react only to the end of the track 0 intro, then loop a follow-up
        // animation on track 1.
        m_DefeatEffect.AnimationState.End += OnDefeatCompleted;
        m_WinEffect.AnimationState.End += OnWinCompleted;

        if(m_BossWarningEffect != null)
        {
            // Parks a preassigned warning effect at a distant position until ShowBossWarningEffect
            // places it in front of the camera.
            m_BossWarningEffect.transform.position = new Vector3(2000, 2000, 0);
        }
        if (GameManager.Instance.IsInGodMode())
        {
            m_UIHpBar.gameObject.SetActive(false);
            m_ButtonPause.gameObject.SetActive(false);
            m_NormalBarGroup.gameObject.SetActive(false);
            ShowSkillButton(false);
        }
        if (ProfileManager.Instance.GetCurrentPlayMode() == PlayMode.PM_PVP)
        {
            m_ButtonPause.gameObject.SetActive(false);
            m_UIHpBar.gameObject.SetActive(true);
        }

        UpdateSuperBoosterButton();

        pm = GameManager.Instance.GetCurrentPlayMode();
        if (pm == PlayMode.PM_ENDLESS || pm == PlayMode.PM_PVP)
        {
            ShowDestroyedEnemy(true);
        }
        else
        {
            ShowDestroyedEnemy(false);
        }

        // The quest notification is shown in story and endless play but not in boss event, PvP or
        // trial modes.
        if (pm != PlayMode.PM_BOSS_EVENT && pm != PlayMode.PM_PVP && pm != PlayMode.PM_TRIAL)
        {
            m_UIPanelNotifiQuest.Setup(); 
            m_UIPanelNotifiQuest.ShowOn();
        }
    }

    void ActiveDangerousTime()
    {
        // The HP progress bar tween plays only between the ActiveDangerousTime and
        // DeactiveDangerousTime events and pauses where it is.
        m_HPProgressbarDOTWEEN.DOPlay();
    }

    void DeactiveDangerousTime()
    {
        m_HPProgressbarDOTWEEN.DOPause();
    }
    

    private void OnDefeatCompleted(TrackEntry trackEntry)
    {
        if (trackEntry.trackIndex == 0)
        {
            m_DefeatEffect.AnimationState.SetAnimation(1, "defeat2", true);
        }
    }

    private void OnWinCompleted(TrackEntry trackEntry)
    {
        if (trackEntry.trackIndex == 0)
        {
            m_WinEffect.AnimationState.SetAnimation(1, "victory2", true);
        }
    }

    private void OnBossWarningCompleted(TrackEntry trackEntry)
    {

        if (trackEntry.trackIndex == 0)
        {
            m_BossWarningEffect.AnimationState.SetAnimation(1, "idle", true);
        }
    }

    public void OnWin()
    {
        GameManager.Instance.Win();
    }

    /// <summary>
    /// Shows the first booster images and hides the rest, tracking the last shown index for the
    /// blink. Example: booster 3 shows images 0 to 2, and if the previous booster was 2, image 2
    /// blinks. With booster 0 every image is hidden and showingBooster stays 0.
    /// </summary>
    public void UpdateBoosterBar(int booster)
    {
        int previousBooster = GameManager.Instance.GetPlayer().m_Fighter.GetPreviousBooster();

        int showingBooster = 0;
        for (int i = 0; i < m_BoosterImages.Length; i++)
        {
            Image img = m_BoosterImages[i];
            if (i < booster)
            {
                img.GetComponent<Animator>().SetTrigger("FadeOut");
                img.gameObject.SetActive(true);
                showingBooster = i;
            }
            else
            {
                img.gameObject.SetActive(false);
            }
        }

        if (booster > previousBooster)
        {
            StartCoroutine(OnBlinkArc(m_BoosterImages[showingBooster]));
        }
    }

    /// <summary>
    /// Blinks for up to 1.5 seconds of scaled time, stops early once the arc is hidden, then fades
    /// it out either way.
    /// </summary>
    IEnumerator OnBlinkArc(Image arc)
    {
        arc.GetComponent<Animator>().SetTrigger("Blink");

        float t = 0;
        while (t < 1.5f)
        {
            t += Time.deltaTime;
            if (!arc.gameObject.activeInHierarchy)
            {
                break;
            }
            yield return Yielders.EndOfFrame;
        }
        arc.GetComponent<Animator>().SetTrigger("FadeOut");
    }

    /// <summary>
    /// Guards Escape-key pausing: cleared when a pause starts and set again only after
    /// SetReadyPause(true) waits 0.2 seconds.
    /// </summary>
    bool IsReadyPause = true;
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // PvP has no pause, so Escape does nothing there.
            if (ProfileManager.Instance.GetCurrentPlayMode() != PlayMode.PM_PVP && IsReadyPause)
            {
                IsReadyPause = false;
                OnPause();
            }
        }

        m_LabelGold.text = ProfileManager.Instance.GetMyProfile().GetGold().ToString();
        if (m_BoosterMode == 2)
        {
            float maxTime = GameManager.Instance.GetPlayer().GetMaxSuperTime();
            float currentTime = GameManager.Instance.GetPlayer().GetCurrentSuperTime();
            // Example: 3 of 10 seconds of super time left gives a fill of 0.3.
            float per = currentTime / maxTime;
            m_SuperBarImage.fillAmount = per;
        }

        if (IsSlowMode)
        {
            // Repeats every frame so the skill button follows the fighter, two units above it, for
            // as long as slow mode lasts.
            m_ButtonSkill.transform.position = GameManager.Instance.GetPlayer().m_Fighter.transform.position + new Vector3(0, 2, 0);
        }
    }

    public void ChangeBoosterMode(int mode)
    {
        m_BoosterMode = mode;
        if (mode == 1)
        {
            // Any mode other than 1 shows the super bar, except in god mode.
            m_SuperBarGroup.gameObject.SetActive(false);
        }
        else if(!GameManager.Instance.IsInGodMode())
        {
            m_SuperBarGroup.gameObject.SetActive(true);
        }
    }

    public void OnPause()
    {
        SoundManager.Instance.PlayButtonClick(transform.position);
        // Normal speed is restored before pausing, so resuming never continues in slow motion.
        GameManager.Instance.NormalUp();
        GameManager.Instance.SetPauseGame(true);

        // Story and boss event use the plain pause popup, while endless and trial use the endless
        // variant. Any other mode is paused with no popup shown.
        if (pm == PlayMode.PM_STORY || pm == PlayMode.PM_BOSS_EVENT)
        {
            PopupPause pausePanel = GUIManager.Instance.GetUICanvasByID(UIID.PAUSE) as PopupPause;
            pausePanel.Setup();
            GUIManager.Instance.ShowUIPopup(pausePanel, true);
        }
        else if(pm == PlayMode.PM_ENDLESS || pm == PlayMode.PM_TRIAL)
        {
            PopupPauseEndless pausePanel = GUIManager.Instance.GetUICanvasByID(UIID.PAUSE_ENDLESS) as PopupPauseEndless;
            pausePanel.Setup();
            GUIManager.Instance.ShowUIPopup(pausePanel, true);
        }
    }

    public void OnConfirmQuit()
    {
        PopupPvPConfirmQuit confirmPanel = GUIManager.Instance.GetUICanvasByID(UIID.PVP_CONFIRM_QUIT) as PopupPvPConfirmQuit;
        GUIManager.Instance.ShowUIPopup(confirmPanel, true);
    }

    public void OnActiveSkill()
    {
        GameManager.Instance.ActiveSkill();
        GameManager.Instance.NormalUp();
        GameManager.Instance.GetPlayer().m_Fighter.SetActiveControll(true);
    }

    public void UpdateSkillButton()
    {
        int partID = ProfileManager.Instance.GetMyProfile().GetUsingPartID(PartType.COREPOWER);
        PartInfo partInfo = GameManager.Instance.GetGameData().GetPartInfo(partID, PartType.COREPOWER);
        // Sprites are indexed from the part id minus one, so part id 1 uses
        // m_SkillButtonSprites[0].
        m_SkillButtonImage.sprite = m_SkillButtonSprites[partInfo.id - 1];
    }

    /// <summary>
    /// Per is the remaining cooldown fraction: the overlay is shown while it is above zero and
    /// hidden at zero or below.
    /// </summary>
    public void SetSkillCooldownTime(float per)
    {
        m_SkillCooldownButtonImage.fillAmount = per;

        if(per <= 0)
        {
            m_SkillCooldownButtonImage.gameObject.SetActive(false);
        }
        else
        {
            m_SkillCooldownButtonImage.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// True between activating and deactivating slow mode; read by Update and by the delayed button
    /// reset.
    /// </summary>
    bool IsSlowMode = false;
    public void ActiveSlowMode(bool isActive)
    {
        // In PvP, slow mode only toggles the quit button: no black panel, no slowdown and
        // IsSlowMode is left unchanged.
        if (ProfileManager.Instance.GetCurrentPlayMode() == PlayMode.PM_PVP)
        {
            if (isActive)
            {
                ShowPvPQuitButton(true);
            }
            else
            {
                ShowPvPQuitButton(false);
            }
            return;
        }

        if (isActive)
        {
            IsSlowMode = true;
            if (!GameManager.Instance.IsInGodMode())
            {
                m_BlackPanel.gameObject.SetActive(true);
            }
            Vector3 pos = GameManager.Instance.GetPlayer().m_Fighter.transform.position;
            ChangeStateSkillButton(true, pos);
            GameManager.Instance.SlowDown();
        }
        else
        {
            m_BlackPanel.gameObject.SetActive(false);
            IsSlowMode = false;
            // The buttons return to their anchors 0.1 seconds later, and only if slow mode has not
            // been switched on again in the meantime.
            StartCoroutine(OnWaitingTurnOffPauseButton());
            GameManager.Instance.NormalUp();
        }
    }

    IEnumerator OnWaitingTurnOffPauseButton()
    {
        yield return Yielders.Get(0.1f);
        if (!IsSlowMode)
        {
            ChangeStateSkillButton(false, Vector3.zero);
        }
    }

    /// <summary>
    /// Loss, win and god mode override the request, so the skill button can't reappear after the
    /// match ends.
    /// </summary>
    public void ShowSkillButton(bool isShow)
    {
        if (GameManager.Instance.IsLoss)
        {
            isShow = false;
        }
        if (GameManager.Instance.IsWon)
        {
            isShow = false;
        }
        if (GameManager.Instance.IsInGodMode())
        {
            isShow = false;
        }
        if (m_ButtonSkill)
        {
            m_ButtonSkill.gameObject.SetActive(isShow);
        }
    }

    public void ShowPvPQuitButton(bool isShow)
    {
        if (GameManager.Instance.IsLoss)
        {
            isShow = false;
        }
        if (GameManager.Instance.IsWon)
        {
            isShow = false;
        }

        if (m_ButtonConfirmQuit)
        {
            m_ButtonConfirmQuit.gameObject.SetActive(isShow);
        }
    }

    /// <summary>
    /// Hiding the button also blocks Escape pausing at once; showing it re-enables Escape only
    /// after the 0.2 second delay.
    /// </summary>
    public void ShowPauseButton(bool isShow)
    {
        if (ProfileManager.Instance.GetMyProfile().GetCurrentPlayMode() == PlayMode.PM_PVP)
        {
            isShow = false;
        }
        if (m_ButtonPause)
        {
            m_ButtonPause.gameObject.SetActive(isShow);
            SetReadyPause(isShow);
        }
    }

    IEnumerator OnWaitingReadyPause()
    {
        yield return Yielders.Get(0.2f);
        IsReadyPause = true;
    }

    /// <summary>
    /// On show, the buttons fan out around pos. A fighter at (0,0,0) puts skill at (0,2), boom at
    /// (1.5,1.5) and shield at (-1.5,1.5). On hide, each button goes back to its anchor transform.
    /// </summary>
    public void ChangeStateSkillButton(bool isShow, Vector3 pos)
    {
        if (GameManager.Instance.IsLoss)
        {
            isShow = false;
        }

        if (isShow)
        {
            m_ButtonSkill.transform.position = pos + new Vector3(0, 2, 0);
            m_ButtonSuperBoom.transform.position = pos + new Vector3(1.5f, 1.5f, 0);
            m_ButtonSuperShield.transform.position = pos + new Vector3(-1.5f, 1.5f, 0);
        }
        else
        {
            m_ButtonSkill.transform.position = m_ButtonSkillLeftPosition.position;
            m_ButtonSuperBoom.transform.position = m_ButtonBoomLeftPosition.position;
            m_ButtonSuperShield.transform.position = m_ButtonShieldLeftPosition.position;
        }
    }

    /// <summary>
    /// The warning effect is instantiated from the prefab only once, the first time a boss exists
    /// and no effect is assigned; later calls reuse it. Each call moves it up from the camera
    /// position, sets z to 80, and plays "start" once before the two-second hide.
    /// </summary>
    public void ShowBossWarningEffect()
    {
        Vector3 posCamera = GameManager.Instance.GetMainCamera().transform.position;
        if (GameManager.Instance.IsHasBoss() && m_BossWarningEffect == null)
        {
            GameObject boss = Instantiate(m_BossWarningPrefab, Vector3.zero, Quaternion.identity, transform);
            boss.transform.localScale = new Vector3(1, 1, 1);
            RectTransform rtf = boss.GetComponent<RectTransform>();

            posCamera.z = 80;
            posCamera.y += 3;
            rtf.position = posCamera;
            m_BossWarningEffect = boss.GetComponent<SkeletonGraphic>();
            m_BossWarningEffect.AnimationState.End += OnBossWarningCompleted;
        }

        posCamera.z = 80;
        posCamera.y += 3;
        m_BossWarningEffect.gameObject.SetActive(true);
        m_BossWarningEffect.transform.position = posCamera;

        m_BossWarningEffect.AnimationState.SetAnimation(0, "start", false);
        StartCoroutine(OnWarningBoss());
    }

    IEnumerator OnWarningBoss()
    {
        yield return Yielders.Get(2f);
        m_BossWarningEffect.gameObject.SetActive(false);
    }

    public void ShowUIHPBossBar(bool isShow)
    {
        m_UIHpBar.gameObject.SetActive(isShow);
    }

    public void SetCurrentHpBar(float percentage)
    {
        m_UIHpBar.SetCurrentHpBar(percentage);

        // In PvP the percentage is truncated to an int for the shared player data, so 57.8 is sent
        // as 57, and then pushed for the local Photon player.
        if (ProfileManager.Instance.GetCurrentPlayMode() == PlayMode.PM_PVP)
        {
            ProfileManager.Instance.playerData.shipHP = (int)percentage;
            PhotonPlayerExtension.UpdatePlayerData(PhotonNetwork.player);
        }
    }

    /// <summary>
    /// Unlike ShowWin, a defeat also hides the super pre-booster buttons.
    /// </summary>
    public void ShowLose()
    {
        TurnOffPvPWarning();
        m_BlackPanel.gameObject.SetActive(true);
        ShowSkillButton(false);
        ShowSuperPreBooster(false);
        m_DefeatEffect.GetComponent<Animator>().SetTrigger("Appear");
    }

    public void ShowWin()
    {
        TurnOffPvPWarning();
        m_BlackPanel.gameObject.SetActive(true);
        ShowSkillButton(false);
        m_WinEffect.GetComponent<Animator>().SetTrigger("Appear");
    }

    /// <summary>
    /// Runs when the app is sent to the background. Outside PvP, and only when the game reports it
    /// is good to pause, it enters slow mode and opens the pause popup.
    /// </summary>
    void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            if (GameManager.Instance.IsGoodToPause())
            {
                if (ProfileManager.Instance.GetCurrentPlayMode() != PlayMode.PM_PVP)
                {
                    ActiveSlowMode(true);
                    OnPause();
                }
            }
        }
    }


    public void ActiveShieldTime(bool isActive)
    {
        if (isActive)
        {
            // The shield timer is attached to whatever object AIController reports as the player.
            GameObject fighter = AIController.Instance.FindingPlayer();
            m_ShieldTime.SetOwner(fighter);
            m_ShieldTime.SetActiveShieldTime(true);
        }
        else
        {
            m_ShieldTime.SetActiveShieldTime(false);
        }
    }

    public void SetShieldTimePer(int per)
    {
        m_ShieldTime.SetShieldTimePer(per);
    }

    public void OnActiveSuperShield()
    {
        GameManager.Instance.ActiveSuperShield();
        // Each use spends one stored booster from the profile, and the refresh then hides the
        // button once the count reaches zero.
        ProfileManager.Instance.GetMyProfile().UseSuperBooster(SuperPreBoosterType.SUPER_SHIELD, 1);
        UpdateSuperBoosterButton();
    }

    public void OnActiveSuperBoom()
    {
        GameManager.Instance.ActiveSuperBoom();
        ProfileManager.Instance.GetMyProfile().UseSuperBooster(SuperPreBoosterType.SUPER_BOOM, 1);
        UpdateSuperBoosterButton();
    }

    /// <summary>
    /// Showing calls the refresh, so a button whose stored count is zero is hidden again straight
    /// away.
    /// </summary>
    public void ShowSuperPreBooster(bool isShow)
    {
        m_ButtonSuperShield.SetActive(isShow);
        m_ButtonSuperBoom.SetActive(isShow);
        if (isShow)
        {
            UpdateSuperBoosterButton();
        }
    }

    public void ShowDestroyedEnemy(bool isShow)
    {
        m_PanelDestroyedEnemy.SetActive(isShow);
    }

    /// <summary>
    /// The dictionary must contain both booster keys, because its indexer throws on a missing key.
    /// A count of zero hides that button; any other count shows it with the number on its label.
    /// </summary>
    public void UpdateSuperBoosterButton()
    {
        Dictionary<SuperPreBoosterType, int> superPreBooster = ProfileManager.Instance.GetUsingSuperPreBooster();

        int shieldAmount = superPreBooster[SuperPreBoosterType.SUPER_SHIELD];
        if (shieldAmount == 0)
        {
            m_ButtonSuperShield.SetActive(false);
        }
        else
        {
            m_ButtonSuperShield.SetActive(true);
            m_LabelShieldAmount.text = shieldAmount.ToString();
        }

        int boomAmount = superPreBooster[SuperPreBoosterType.SUPER_BOOM];
        if (boomAmount == 0)
        {
            m_ButtonSuperBoom.SetActive(false);
        }
        else
        {
            m_ButtonSuperBoom.SetActive(true);
            m_LabelBoomAmount.text = boomAmount.ToString();
        }
    }

    public void TurnOnPvPWarning(bool isWin)
    {
        bool isShow = true;
        // After a win or loss the warning stays hidden, but Setup still runs with the result.
        if (GameManager.Instance.IsLoss || GameManager.Instance.IsWon)
        {
            isShow = false;
        }

        m_UIPvPWarning.gameObject.SetActive(isShow);
        m_UIPvPWarning.Setup(isWin);
    }

    public void TurnOffPvPWarning()
    {
        m_UIPvPWarning.gameObject.SetActive(false);
    }

    /// <summary>
    /// Disabling takes effect at once, while enabling waits 0.2 seconds so a single Escape press
    /// can't trigger several pauses in quick succession.
    /// </summary>
    public void SetReadyPause(bool isReady)
    {
        if (isReady)
        {
            StartCoroutine(OnWaitingReadyPause());
        }
        else
        {
            IsReadyPause = false;
        }
    }
}
