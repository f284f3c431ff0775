/*
 * Keeps one persistent GUIManager that finds, creates, shows and hides UI canvases and drives the
 * first scene load. A canvas is resolved by UIID in a fixed order: the registry filled through
 * RegisterUI, then a matching child of the main canvas, then a new instance of the prefab that
 * GetPrefab picks. Open popups are kept in a list used as a stack whose last entry is the one on
 * top. Showing a popup hides the current top, and hiding one can re-show the entry below it.
 * Update sends the Escape key to the top popup's OnBack, or opens the quit popup in the main menu.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GUIManager : MonoBehaviour
{
    /// <summary>
    /// Registry from the int value of a UIID to its canvas; filled by RegisterUI and emptied one
    /// entry at a time by RemoveUICanvas.
    /// </summary>
    private GUIMap m_GUIMap;
    private static GUIManager _instance;
    /// <summary>
    /// Open popups in the order they were opened; the last entry is the top one that
    /// GetCurrentPopup returns and that Escape goes to.
    /// </summary>
    private List<UICanvas> m_CurrentOpenedPopup = new List<UICanvas>();
    /// <summary>
    /// Open panels in the order they were shown; an already listed panel is not moved when shown
    /// again.
    /// </summary>
    private List<UICanvas> m_CurrentOpenPanel = new List<UICanvas>();
    private UICanvas m_PreviousPopup;
    private UICanvas m_PreviousPanel;
    /// <summary>
    /// While true, Update ignores the Escape key; set only through HoldBackkey.
    /// </summary>
    private bool IsHoldBackkey;
    public RectTransform m_CenterPosition;
    public RectTransform m_LeftPosition;
    public RectTransform m_RightPosition;
    public RectTransform m_TopPosition;
    public RectTransform m_BottonPosition;
    public GameObject m_PopupReselect;
    public GameObject m_PopupAskReselect;
    public GameObject m_PopupAskRevive;
    public GameObject m_PopupBox;
    public GameObject m_PopupMapDetails;
    public GameObject m_PopupAskLife;
    public GameObject m_PopupIAP;
    public GameObject m_PopupStarterPack;
    public GameObject m_PopupRateMe;
    public GameObject m_PopupError;
    public GameObject m_PopupUpgradeShop;
    public GameObject m_PopupGameRankingBoard;
    public GameObject m_PopupCard;
    public GameObject m_PopupSkill;
    public GameObject m_PopupQuest;
    public GameObject m_PopupDailyBenefit;
    public GameObject m_PopupResult;
    public GameObject m_PopupEndResult;
    public GameObject m_PopupOnlineRewards;
    public GameObject m_PopupPvPResult;
    public GameObject m_PopupPvpWarning;
    public GameObject m_PopupPvpConfirmQuit;
    public GameObject m_PopupBuyPreBooster;
    public GameObject m_PopupVip;
    public GameObject m_PopupTutorial;
    public GameObject m_PopupUnlockShipSuccess;
    public GameObject m_PopupSettings;
    public GameObject m_PopupSpecialPack;
    public GameObject m_PopupUpgradeRemind;
    public GameObject m_PopupSpecialOffer;
    public GameObject m_PopupSpin;
    public GameObject m_PopupSubscription;
    public GameObject m_PopupRewards;
    public GameObject m_PopupRewardVideo;
    public GameObject m_PopupRegisterName;
    public GameObject m_PopupBossResult;
    public GameObject m_PopupRankingBoard;
    public GameObject m_PopupQuitGame;
    public GameObject m_PopupUpgradeRank;
    public GameObject m_PanelMainButton;
    public GameObject m_BossRank;
    public GameObject m_MainCanvas;
    public GameObject m_SubCanvas;
    public GameObject m_PopupLoading;
    public GameObject m_PopupPauseCampain;
    public GameObject m_PopupPauseEndless_Trial;
    /// <summary>
    /// Gives out the live list, so changes made by callers show up in the stack; the setter swaps
    /// in a new list.
    /// </summary>
    public List<UICanvas> CurrentOpenedPopup
    {
        get
        {
            return m_CurrentOpenedPopup;
        }

        set
        {
            m_CurrentOpenedPopup = value;
        }
    }
    public static GUIManager Instance
    {
        get
        {
            return _instance;
        }
    }
    /// <summary>
    /// The GUIMap is built here, before any RegisterUI call can reach it. DontDestroyOnLoad keeps
    /// this object and the sub canvas alive through the Single-mode load of InitScene. m_MainCanvas
    /// is searched for by name and is not kept alive the same way, so FindMainCanvas must run again
    /// whenever a new scene brings its own main canvas.
    /// </summary>
    private void Awake()
    {
        m_GUIMap = new GUIMap();
        _instance = this;
        DontDestroyOnLoad(gameObject);
        DontDestroyOnLoad(m_SubCanvas);
        FindMainCanvas();
    }
    /// <summary>
    /// Registering a second canvas under an ID that is already present replaces the first, so the
    /// latest registration wins.
    /// </summary>
    public void RegisterUI(UICanvas uicanvas)
    {
        int id = (int)uicanvas.ID();
        UICanvas uIcanvasParam = null;

        if (m_GUIMap.TryGetValue(id, out uIcanvasParam))
        {
            m_GUIMap[id] = uicanvas;
        }
        else
        {
            m_GUIMap.Add((int)uicanvas.ID(), uicanvas);
        }
    }
    void Start()
    {
        StartCoroutine(LoadScreen());
    }
    private AsyncOperation async;
    private bool isLoadInitScene;
    /// <summary>
    /// Subscribes to activeSceneChanged before the load starts, so the handler sees the switch to
    /// InitScene. With allowSceneActivation false, Unity holds progress at 0.9 until activation is
    /// allowed. The loop waits one frame at a time until that point and then lets the scene
    /// activate.
    /// </summary>
    System.Collections.IEnumerator LoadScreen()
    {

        SceneManager.activeSceneChanged += OnSceneChanged1;

        async = SceneManager.LoadSceneAsync("InitScene", LoadSceneMode.Single);

        async.allowSceneActivation = false;
        while (async.progress < 0.9f)
        {
            yield return null;
        }

        async.allowSceneActivation = true;
    }

    /// <summary>
    /// The handler stays subscribed for the whole app, and the flag makes ChangeToStartMenu run
    /// only on the first scene change it sees.
    /// </summary>
    void OnSceneChanged1(Scene scene1, Scene scene2)
    {
        if (!isLoadInitScene)
        {
            isLoadInitScene = true;
            GameManager.Instance.ChangeToStartMenu();
        }
    }


    /// <summary>
    /// Escape goes to the top popup's OnBack unless that popup sets IsAvoidBackKey. With no popup
    /// open, or when the top popup ignores the back key, the quit popup opens only if the scene
    /// name contains "MainMenu". The quit popup is opened without closing the current top, so it
    /// sits over it.
    /// </summary>
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) && !IsHoldBackkey)
        {
            UICanvas uicanvasParam = GUIManager.Instance.GetCurrentPopup();
            if (uicanvasParam != null && !uicanvasParam.IsAvoidBackKey)
            {
                uicanvasParam.OnBack();
            }
            else
            {
                if (GameManager.Instance.GetScenename().Contains("MainMenu"))
                {
                    PopupQuitGame popupQuitGame = GUIManager.Instance.GetUICanvasByID(UIID.QuitGame) as PopupQuitGame;
                    GUIManager.Instance.ShowUIPopup(popupQuitGame, false);
                    return;
                }
            }
        }
    }
    public void HoldBackkey(bool _isHold)
    {
        IsHoldBackkey = _isHold;
    }
    public UICanvas GetUICanvasByID(UIID uid)
    {
        return GetUICanvasByID((int)uid);
    }
    /// <summary>
    /// The lookup order is the registry, then a direct child of m_MainCanvas with the name from
    /// GetUIName (activated and returned), then a new instance of the prefab from GetPrefab. The
    /// instance is parented to the main canvas with local position zero and scale one. It is not
    /// added to m_GUIMap here, so a later call finds it in the map only once RegisterUI has been
    /// called with it. The result is null when the ID has no prefab.
    /// </summary>
    public UICanvas GetUICanvasByID(int id)
    {
        UICanvas uicanvasParam = null;
        m_GUIMap.TryGetValue(id, out uicanvasParam);
        if (uicanvasParam == null)
        {
            string uiName = GetUIName((UIID)id);
            GameObject existingObj = FindObject(m_MainCanvas, uiName);
            if (existingObj != null)
            {
                existingObj.gameObject.SetActive(true);
                return existingObj.GetComponent<UICanvas>();
            }
            GameObject prefab = GetPrefab((UIID)id);
            if (prefab == null)
            {
                return null;
            }
            GameObject gObj = Instantiate(prefab, m_MainCanvas.transform.position, Quaternion.identity, m_MainCanvas.transform);
            RectTransform rectTransform = gObj.GetComponent<RectTransform>();
            rectTransform.SetParent(m_MainCanvas.GetComponent<RectTransform>());
            rectTransform.localPosition = new Vector3(0f, 0f, 0f);
            rectTransform.localScale = new Vector3(1f, 1f, 1f);
            return gObj.GetComponent<UICanvas>();
        }
        return uicanvasParam;
    }
    /// <summary>
    /// Checks only the direct children of parent, not deeper ones, and returns the first whose name
    /// matches exactly.
    /// </summary>
    public GameObject FindObject(GameObject parent, string name)
    {
        if (parent == null)
        {
            return null;
        }
        foreach (Transform child in parent.transform)
        {
            if (child.name == name)
            {
                return child.gameObject;
            }
        }

        return null;
    }
    public string GetUIName(UIID uiid)
    {
        return string.Empty;
    }
    /// <summary>
    /// UIIDs with no case here, including INGAME, return null, so GetUICanvasByID can only find
    /// those through the registry or the scene.
    /// </summary>
    public GameObject GetPrefab(UIID uid)
    {
        GameObject objResult = null;
        switch (uid)
        {
            case UIID.ASK_LIFE:
                objResult = m_PopupAskLife;
                break;
            case UIID.ASK_REVIVE:
                objResult = m_PopupAskRevive;
                break;
            case UIID.BOSS_MODE_RESULT:
                objResult = m_PopupBossResult;
                break;
            case UIID.BOX:
                objResult = m_PopupBox;
                break;
            case UIID.BUY_PREBOOSTER:
                objResult = m_PopupBuyPreBooster;
                break;
            case UIID.CARD:
                objResult = m_PopupCard;
                break;
            case UIID.DAILY_QUEST:
                objResult = m_PopupQuest;
                break;
            case UIID.DAILY_BENEFIT:
                objResult = m_PopupDailyBenefit;
                break;
            case UIID.RESELECT:
                objResult = m_PopupReselect;
                break;
            case UIID.MAP_DETAILS:
                objResult = m_PopupMapDetails;
                break;
            case UIID.GAME_RANKING_BOARD:
                objResult = m_PopupGameRankingBoard;
                break;
            case UIID.InApp:
                objResult = m_PopupIAP;
                break;
            case UIID.IAPStarterPack:
                objResult = m_PopupStarterPack;
                break;
            case UIID.ASK_RESELECT:
                objResult = m_PopupAskReselect;
                break;
            case UIID.RANKING_BOARD:
                objResult = m_PopupRankingBoard;
                break;
            case UIID.RateGame:
                objResult = m_PopupRateMe;
                break;
            case UIID.MESSAGE:
                objResult = m_PopupError;
                break;
            case UIID.ONLINE_REWARDS:
                objResult = m_PopupOnlineRewards;
                break;
            case UIID.PAUSE:
                objResult = m_PopupPauseCampain;
                break;
            case UIID.PAUSE_ENDLESS:
                objResult = m_PopupPauseEndless_Trial;
                break;
            case UIID.PVP_RESULT:
                objResult = m_PopupPvPResult;
                break;
            case UIID.PVP_WARNING_RESULT:
                objResult = m_PopupPvpWarning;
                break;
            case UIID.PVP_CONFIRM_QUIT:
                objResult = m_PopupPvpConfirmQuit;
                break;
            case UIID.QuitGame:
                objResult = m_PopupQuitGame;
                break;
            case UIID.Tutorial:
                objResult = m_PopupTutorial;
                break;
            case UIID.UnlockSkill_ShipSucess:
                objResult = m_PopupUnlockShipSuccess;
                break;
            case UIID.SETTING:
                objResult = m_PopupSettings;
                break;
            case UIID.SPECIAL_PACK:
                objResult = m_PopupSpecialPack;
                break;
            case UIID.SpecialOffer:
                objResult = m_PopupSpecialOffer;
                break;
            case UIID.SPIN:
                objResult = m_PopupSpin;
                break;
            case UIID.SUBCRIPTION:
                objResult = m_PopupSubscription;
                break;
            case UIID.REWARDS:
                objResult = m_PopupRewards;
                break;
            case UIID.REWARD_VIDEO:
                objResult = m_PopupRewardVideo;
                break;
            case UIID.PVP_REGISTER_NAME:
                objResult = m_PopupRegisterName;
                break;
            case UIID.RESULT:
                objResult = m_PopupResult;
                break;
            case UIID.RESULT_ENDLESS:
                objResult = m_PopupEndResult;
                break;
            case UIID.UPGRADE_REMIND:
                objResult = m_PopupUpgradeRemind;
                break;
            case UIID.UPGRADE:
                objResult = m_PopupUpgradeShop;
                break;
            case UIID.UPGRADE_SKILL:
                objResult = m_PopupSkill;
                break;
            case UIID.UPGRADE_RANK:
                objResult = m_PopupUpgradeRank;
                break;
            case UIID.VIP_RANK:
                objResult = m_PopupVip;
                break;
            case UIID.BOSS_RANK:
                objResult = m_BossRank;
                break;
        }
        return objResult;
    }
    public void ShowUIPanel(UIID id)
    {
        UICanvas uicanvasParam = GetUICanvasByID((int)id);
        ShowUIPanel(uicanvasParam, m_MainCanvas.transform.position, false);
    }
    /// <summary>
    /// Shows the canvas for id as a panel, then reaches into its PanelMainMenu, switches the mode
    /// selector to PvP and hands the PvP panel's PhotonGUIManager to pnm.Launch. The canvas for id
    /// must carry a PanelMainMenu whose selector and PvP panel are set, since none of these
    /// references is null-checked.
    /// </summary>
    public void ShowUIInPanel(UIID id, PvPNextMatch pnm)
    {
        UICanvas uicanvasParam = GetUICanvasByID((int)id);
        ShowUIPanel(uicanvasParam, m_MainCanvas.transform.position, false);
        PanelMainMenu mainMenu = uicanvasParam.GetComponent<PanelMainMenu>();
        UISelectPlayModeController select = mainMenu._UISelectPlayModeController;
        select.OnChangeToPvPMode();
        PhotonGUIManager photonGUI = select._PanelPvP.GetComponent<PhotonGUIManager>();
        Singleton<FlagManager>.Instance.LoadData(string.Empty);
        pnm.Launch(photonGUI);
    }
    public void ShowUIPanel(UIID id, Vector3 position)
    {
        UICanvas uicanvasParam = GetUICanvasByID((int)id);
        ShowUIPanel(uicanvasParam, position, false);
    }
    public void ShowUIPanel(UICanvas panel)
    {
        ShowUIPanel(panel, m_MainCanvas.transform.position, false);
    }
    /// <summary>
    /// The new top panel is recorded as previous before this one is added. The panel is always put
    /// at local position zero whatever position is passed.
    /// </summary>
    public void ShowUIPanel(UICanvas panel, Vector3 position, bool isLocalPositon = false)
    {
        if (panel == null)
        {
            return;
        }
        if (m_CurrentOpenPanel.Count > 0)
        {
            m_PreviousPanel = m_CurrentOpenPanel[m_CurrentOpenPanel.Count - 1];
        }

        panel.ShowPanel();
        Vector3 newPosition = Vector3.zero;

        newPosition.z = 0;
        panel.RectTransform.localPosition = newPosition;

        if (!m_CurrentOpenPanel.Contains(panel))
        {
            m_CurrentOpenPanel.Add(panel);
        }
    }
    public void HideUIPanel(UIID id)
    {
        UICanvas uicanvasParam = GetUICanvasByID((int)id);
        HideUIPanel(uicanvasParam);
    }
    /// <summary>
    /// Hides the panel and parks it 14 units left of the main canvas in world space, then drops it
    /// from the open-panel list.
    /// </summary>
    public void HideUIPanel(UICanvas panel)
    {
        if(panel == null) { return; }
        panel.Hide();
        panel.SetPosition(m_MainCanvas.transform.position + new Vector3(-14, 0f, 0f));
        if (m_CurrentOpenPanel.Contains(panel))
        {
            m_CurrentOpenPanel.Remove(panel);
        }
    }
    /// <summary>
    /// Like the other UIID overloads, this does not raise "PopupOpen"; only ShowUIPopup(UICanvas,
    /// bool) raises it.
    /// </summary>
    public void ShowUIPopup(UIID id, bool isClosePrevious = true)
    {
        UICanvas uicanvasParam = GetUICanvasByID((int)id);
        ShowUIPopup(uicanvasParam, GetCenterPosition(), isClosePrevious);
    }
    public void ShowUIPopup(UIID id, Vector3 position)
    {
        UICanvas uicanvasParam = GetUICanvasByID((int)id);
        ShowUIPopup(uicanvasParam, position, true);
    }
    public void ShowUIPopup(UICanvas popup, bool isClosePrevious = true)
    {
        ShowUIPopup(popup, GetCenterPosition(), isClosePrevious);
        EventManager.TriggerEvent("PopupOpen");
    }
    /// <summary>
    /// If a popup is already open, the top one is recorded as previous. When isClosePreviousPopup
    /// is set, it is hidden with isOpenPrevious false, and it leaves the list only if its
    /// IsAutoRemove is set. For example, with [A, B] open and C shown, B is hidden and the list
    /// becomes [A, B, C], or [A, C] when B auto-removes. A popup already in the list keeps its
    /// place and is not moved to the top.
    /// </summary>
    public void ShowUIPopup(UICanvas popup, Vector3 position, bool isClosePreviousPopup = true)
    {
        if (popup == null)
        {
            return;
        }
        if (m_CurrentOpenedPopup.Count > 0)
        {
            m_PreviousPopup = m_CurrentOpenedPopup[m_CurrentOpenedPopup.Count - 1];
            if (isClosePreviousPopup)
            {
                HideUIPopup(m_PreviousPopup, m_PreviousPopup.IsAutoRemove, false);
            }
        }
        popup.ShowPopup();

        popup.SetLocalPosition(position);

        if (!m_CurrentOpenedPopup.Contains(popup))
        {
            m_CurrentOpenedPopup.Add(popup);
            CleanOpenPopup();
        }
    }
    /// <summary>
    /// Only starts the slide animations: the list of open popups is left unchanged, so callers must
    /// update it, for example through AddOpenedCanvas or RemoveOpenedCanvas. IsSwitchRightToCenter
    /// brings popupIn in from the right and pushes popupOut to the left; false does the reverse.
    /// </summary>
    public void SwitchPopup(UICanvas popupIn, UICanvas popupOut, bool IsSwitchRightToCenter)
    {
        if (popupIn == null)
        {
            return;
        }
        if (popupOut == null)
        {
            return;
        }

        popupIn.ShowPopupToSwitch();
        if (IsSwitchRightToCenter)
        {
            popupIn.MoveRightToCenter();
            popupOut.MoveCenterToLeft();
        }
        else
        {
            popupIn.MoveLeftToCenter();
            popupOut.MoveCenterToRight();
        }

    }
    /// <summary>
    /// Turns the GameObject off directly instead of calling HidePopup. It raises no "PopupClose"
    /// event and re-shows no earlier popup.
    /// </summary>
    public void HideUIPopupImmediate(UICanvas popup)
    {
        popup.gameObject.SetActive(false);
        if (m_CurrentOpenedPopup.Contains(popup))
        {
            m_CurrentOpenedPopup.Remove(popup);
            CleanOpenPopup();
        }
    }
    public void HideUIPopup(UIID id, bool isClosed)
    {
        UICanvas uicanvasParam = GetUICanvasByID((int)id);
        HideUIPopup(uicanvasParam, isClosed);
    }
    /// <summary>
    /// The popup leaves the list when isClosed or isOpenPrevious is true. With both false it stays
    /// listed while hidden, which is how ShowUIPopup keeps a covered popup that can come back. With
    /// isOpenPrevious true the new top is shown again through ShowUIPopup with closing on. Because
    /// that top is also the recorded previous, it is first hidden and then shown again.
    /// "PopupClose" is raised whenever popup is not null.
    /// </summary>
    public void HideUIPopup(UICanvas popup, bool isClosed, bool isOpenPrevious = true)
    {
        if (popup == null)
        {
            return;
        }
        popup.HidePopup();
        if (isClosed || isOpenPrevious)
        {
            if (m_CurrentOpenedPopup.Contains(popup))
            {
                m_CurrentOpenedPopup.Remove(popup);
                CleanOpenPopup();
            }
        }
        if (isOpenPrevious)
        {
            if (m_CurrentOpenedPopup.Count > 0)
            {
                UICanvas uic = m_CurrentOpenedPopup[m_CurrentOpenedPopup.Count - 1];
                ShowUIPopup(m_CurrentOpenedPopup[m_CurrentOpenedPopup.Count - 1], true);
            }
        }

        EventManager.TriggerEvent("PopupClose");
    }
    /// <summary>
    /// popup2 is taken out of the list first so ShowUIPopup appends it again as the new top.
    /// Otherwise the Contains check would leave it at its old place below other popups.
    /// </summary>
    public void HideUIPopupAndOpenOther(UICanvas popup1, UICanvas popup2)
    {
        if (popup1 != null)
        {
            popup1.HidePopup();
            if (m_CurrentOpenedPopup.Contains(popup1))
            {
                m_CurrentOpenedPopup.Remove(popup1);
                CleanOpenPopup();
            }
        }

        if (m_CurrentOpenedPopup.Contains(popup2))
        {
            m_CurrentOpenedPopup.Remove(popup2);
            CleanOpenPopup();
        }
        ShowUIPopup(popup2, true);
    }
    /// <summary>
    /// Every listed popup is hidden and parked 14 units left of the main canvas before the list is
    /// emptied. Unlike HideUIPopup, no "PopupClose" event is raised.
    /// </summary>
    public void HideAllUIPopup()
    {
        int l = this.m_CurrentOpenedPopup.Count;
        for (int i = 0; i < l; i++)
        {
            UICanvas p = m_CurrentOpenedPopup[i];
            p.Hide();
            p.SetPosition(m_MainCanvas.transform.position + new Vector3(-14, 0f, 0f));
        }
        m_CurrentOpenedPopup.Clear();
    }
    public GameObject GetMainCanvas()
    {
        return this.m_MainCanvas;
    }
    /// <summary>
    /// Removes null entries in place. Because UICanvas is a Unity component, destroyed canvases
    /// also compare equal to null here. The index moves on only when an entry is kept, since
    /// RemoveAt shifts later entries down. For example, [A, null, null, B] becomes [A, B] after
    /// four checks.
    /// </summary>
    public void CleanOpenPopup()
    {
        int count = 0;
        while (count < m_CurrentOpenedPopup.Count)
        {
            if (m_CurrentOpenedPopup[count] == null)
            {
                m_CurrentOpenedPopup.RemoveAt(count);
            }
            else
            {
                count++;
            }
        }
    }
    public void ClearAllOpenedPopupList()
    {
        m_CurrentOpenedPopup.Clear();
    }
    public void ClearAllOpenedPanelList()
    {
        m_CurrentOpenPanel.Clear();
    }
    public void RemoveOpenedCanvas(UICanvas popup)
    {
        if (m_CurrentOpenedPopup.Contains(popup))
        {
            m_CurrentOpenedPopup.Remove(popup);
            CleanOpenPopup();
        }
    }
    public void AddOpenedCanvas(UICanvas uicanvas)
    {
        if (!m_CurrentOpenedPopup.Contains(uicanvas))
        {
            m_CurrentOpenedPopup.Add(uicanvas);
            CleanOpenPopup();
        }
    }
    /// <summary>
    /// Once removed, the next GetUICanvasByID for this ID goes back to the scene search and prefab
    /// steps.
    /// </summary>
    public bool RemoveUICanvas(UICanvas uicanvas)
    {
        if (m_GUIMap.ContainsKey((int)uicanvas.ID()))
        {
            m_GUIMap.Remove((int)uicanvas.ID());
            return true;
        }
        return false;
    }
    /// <summary>
    /// Re-shows the top popup with closing on. Since the top is also the popup being shown, it is
    /// hidden first and then shown again, and it is dropped from the list and re-added if its
    /// IsAutoRemove is set.
    /// </summary>
    public void ShowPreviousPopup()
    {
        if (m_CurrentOpenedPopup.Count > 0)
        {
            UICanvas uic = m_CurrentOpenedPopup[m_CurrentOpenedPopup.Count - 1];
            ShowUIPopup(m_CurrentOpenedPopup[m_CurrentOpenedPopup.Count - 1], true);
        }
    }
    public UICanvas GetCurrentPopup()
    {
        int count = m_CurrentOpenedPopup.Count;
        if (count > 0)
        {
            return m_CurrentOpenedPopup[count - 1];
        }
        return null;
    }
    public Vector3 GetCenterPosition()
    {
        return Vector3.zero;
    }
    /// <summary>
    /// GameObject.Find returns only an active object named exactly "MainCanvas", or null when there
    /// is none.
    /// </summary>
    public void FindMainCanvas()
    {

        m_MainCanvas = GameObject.Find("MainCanvas");
    }
    private PanelIngame m_PanelIngame;
    /// <summary>
    /// The cached panel is fetched again if it is missing or its Unity object has been destroyed,
    /// since Unity's null check covers both.
    /// </summary>
    public PanelIngame GetPanelIngame()
    {
        if (m_PanelIngame == null)
        {
            m_PanelIngame = GetUICanvasByID(UIID.INGAME) as PanelIngame;
        }
        return m_PanelIngame;
    }
    public PopupInAppManager GetIAPPopup()
    {
        PopupInAppManager myPopup = GetUICanvasByID(UIID.InApp) as PopupInAppManager;
        return myPopup;
    }
    /// <summary>
    /// The message popup opens over the current popup without closing it. Its second button's
    /// callback shows the IAP popup, which closes the message as the previous top, and then opens
    /// the gem tab. The first button gets no callback.
    /// </summary>
    public void ShowAskOpenShop()
    {
        PopupMessage myPopup = (GUIManager.Instance.GetUICanvasByID(UIID.MESSAGE) as PopupMessage);
        String title = GameManager.Instance.GetGameTextByID(61);
        String content = GameManager.Instance.GetGameTextByID(104);
        String b1 = GameManager.Instance.GetGameTextByID(63);
        String b2 = GameManager.Instance.GetGameTextByID(101);
        myPopup.Setup2ButtonState(title, content, b1, b2, null, delegate ()
        {
            PopupInAppManager iAPMenu = GUIManager.Instance.GetUICanvasByID(UIID.InApp) as PopupInAppManager;
            iAPMenu.Setup();
            GUIManager.Instance.ShowUIPopup(iAPMenu, true);
            iAPMenu.OpenTabGem();
        });
        myPopup.SetTextState(1);
        GUIManager.Instance.ShowUIPopup(myPopup, false);
    }
    /// <summary>
    /// Each call adds one more listener, so wiring the same button twice plays the sound and calls
    /// the callback twice. A click shrinks the button to 0.9 over 0.05 s. Only when that tween
    /// completes does it start the 0.05 s return to 1 and call _callback. With _isFlip the x scale
    /// goes from -0.9 to -1, so a mirrored button stays mirrored.
    /// </summary>
    public void AddClickEvent(Button _bt, UnityAction _callback, bool _isFlip = false)
    {
        int tx = 1;
        if(_isFlip)
        {
            tx = -1;
        }
        _bt.onClick.AddListener(() =>
        {
            SoundManager.Instance.PlayButtonClick(_bt.transform.position);
            _bt.transform.DOScale(new Vector3(0.9f*tx, 0.9f, 1f), 0.05f).OnComplete(() =>
            {
                _bt.transform.DOScale(new Vector3(1f*tx, 1f, 1f), 0.05f);
                if (_callback != null)
                {
                    _callback();
                }
            });
        });
    }
    public void ShowAskOpenGemShop()
    {
        PopupMessage myPopup = (GUIManager.Instance.GetUICanvasByID(UIID.MESSAGE) as PopupMessage);
        myPopup.SetupStateErrorGem();
        GUIManager.Instance.ShowUIPopup(myPopup, false);
    }
    public void ShowAskOpenGoldShop()
    {
        PopupMessage myPopup = (GUIManager.Instance.GetUICanvasByID(UIID.MESSAGE) as PopupMessage);
        myPopup.SetupStateErrorMoney();
        GUIManager.Instance.ShowUIPopup(myPopup, false);
    }
    public void ShowPanelMainButtons(bool isShow)
    {
        if (m_PanelMainButton != null)
        {
            m_PanelMainButton.SetActive(isShow);
        }
    }
    public void ShowLoading(bool isShow)
    {
        m_PopupLoading.SetActive(isShow);
    }
    /// <summary>
    /// Each lookup goes through GetUICanvasByID, so a canvas that is not registered yet may be
    /// created here. The canvases only leave the open-popup list and are not hidden.
    /// </summary>
    public void RemoveMainPopups()
    {
        PopupCard popupCard = GetUICanvasByID(UIID.CARD) as PopupCard;
        RemoveOpenedCanvas(popupCard);
        PopupQuest popupQuest = GetUICanvasByID(UIID.DAILY_QUEST) as PopupQuest;
        RemoveOpenedCanvas(popupQuest);
        PanelShop panelShop = GetUICanvasByID(UIID.UPGRADE) as PanelShop;
        RemoveOpenedCanvas(panelShop);
        PopupUpgradeSkill popupSkill = GetUICanvasByID(UIID.UPGRADE_SKILL) as PopupUpgradeSkill;
        RemoveOpenedCanvas(popupSkill);
        PopupInAppManager popupShop = GetUICanvasByID(UIID.SHOP) as PopupInAppManager;
        RemoveOpenedCanvas(popupShop);
    }
    /// <summary>
    /// Needs at least one popup in the list, because GetCurrentPopup is read without a null check.
    /// The HUD and main buttons are hidden while the top popup is a result, revive or endless
    /// result screen, and shown for any other top popup.
    /// </summary>
    public void UpdateUIMainFunctionIngame()
    {
        if (GetCurrentPopup().m_ID != UIID.RESULT
        && GetCurrentPopup().m_ID != UIID.ASK_REVIVE
        && GetCurrentPopup().m_ID != UIID.RESULT_ENDLESS)
        {
            GetPanelIngame().m_HUDInfo.gameObject.SetActive(true);
            ShowPanelMainButtons(true);
        }
        else
        {
            GetPanelIngame().m_HUDInfo.gameObject.SetActive(false);
            ShowPanelMainButtons(false);
        }
    }

    /// <summary>
    /// Each new GUIMap gets the next value of a static counter shared by all instances as its m_ID,
    /// so the first one made has 0 and the next 1.
    /// </summary>
    internal class GUIMap : Dictionary<int, UICanvas>
    {
        public static int m_NextID = 0;
        public int m_ID;
        public GUIMap()
        {
            m_ID = m_NextID;
            m_NextID++;
        }
    }
}
