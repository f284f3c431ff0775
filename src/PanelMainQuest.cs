/*
 * Drives a slide-in main-quest panel. Setup copies the profile's current main quests into the
 * UIMainQuest rows and into a local array. The toggle button swaps between open and close
 * handlers, and Update polls the array about once a second to show a badge while any quest is
 * complete. Broadcast events refresh the content or lock the panel; while it is locked, close
 * requests are dropped, and Setup clears the lock.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class PanelMainQuest : UICanvas {
    public UIMainQuest[] m_UIMainQuests;
    public BaseQuest[] m_MainQuests;

    public Animator m_MainQuestAnimator;
    public Button m_ButtonMainQuest;
    public GameObject m_Notification, m_PanelBlack;

    /// <summary>
    /// Set by the LockMainQuest event and cleared by UnlockMainQuest or by any Setup call; only
    /// OnCloseMainQuest reads it.
    /// </summary>
    private bool IsLockedPanel = false;
    /// <summary>
    /// Seconds until the next completion scan; it starts at zero, so the first Update scans at
    /// once.
    /// </summary>
    private float m_CheckingCooldownTime;

    private void Awake() {
        Init(ignoreHideAction: false);
        // Open is the first handler bound; OnOpenMainQuest and OnCloseMainQuest later clear the
        // button's listeners and replace it.
        GUIManager.Instance.AddClickEvent(m_ButtonMainQuest, OnClickOpenMainQuest, false);


        // The lambda calls Setup with its default isAutoOpen of true, so a content refresh that
        // finds a completed quest also opens the panel.
        EventManager.StartListening("UpdateMainQuestContent", () => {
            Setup();
        });
        EventManager.StartListening("LockMainQuest", () => {
            LockMainQuestPanel();
        });
        EventManager.StartListening("UnlockMainQuest", () => {
            UnlockMainQuestPanel();
        });
    }

    private void Update() {
        m_CheckingCooldownTime -= Time.deltaTime;
        // Scans at most about once a second. The first completed quest turns the badge on and ends
        // the scan early; if none is found, the badge is turned off. Example: with a deltaTime of
        // 0.016 s, it takes about 63 frames to bring 1 down to 0.
        if (m_CheckingCooldownTime <= 0) {
            m_CheckingCooldownTime = 1;
            foreach (BaseQuest quest in m_MainQuests) {
                if (quest.IsCompleted()) {
                    m_Notification.SetActive(true);
                    return;
                }
            }
            m_Notification.SetActive(false);
        }
    }


    public void Setup(bool isAutoOpen = true) {
        IsLockedPanel = false;
        var quests = ProfileManager.Instance.GetMyProfile().GetMainQuests();
        // Rebuilt on every call so its length matches the profile's quest count. m_UIMainQuests
        // must have at least that many rows, since index i is used for both.
        m_MainQuests = new BaseQuest[quests.Count];
        int questMasterLevel = ProfileManager.Instance.GetMyProfile().m_MainQuestLevel;
        // One skip price, based on the profile's main-quest level, is shared by every row.
        int finishPrice = GameManager.Instance.GetGameData().GetSkipQuestPrice(questMasterLevel);
        bool isAnyCompleted = false;
        for (int i = 0; i < quests.Count; i++) {
            var quest = quests[i];
            var ui = m_UIMainQuests[i];
            ui.Setup(quest, quest.inUserID, quest.GetDescription(), quest.rewards.GetAmount(), quest.rewards.item, finishPrice, quest.IsCompleted());
            m_MainQuests[i] = quest;
            if (quest.IsCompleted()) {
                isAnyCompleted = true;
            }
        }

        // Only the event path opens the panel here; the button path passes false and opens it
        // directly.
        if (isAnyCompleted && isAutoOpen) {
            StartCoroutine(OnWaitingOpen());
        }
    }

    private IEnumerator OnWaitingOpen() {
        yield return Yielders.Get(0.2f);
        OnOpenMainQuest();
    }

    public void OnOpenMainQuest() {
        m_MainQuestAnimator.SetTrigger("Show");
        // Listeners are cleared before re-adding so the button toggles: after opening, its next
        // click runs OnCloseMainQuest.
        m_ButtonMainQuest.onClick.RemoveAllListeners();
        GUIManager.Instance.AddClickEvent(m_ButtonMainQuest, OnCloseMainQuest, false);
        m_PanelBlack.SetActive(true);
    }

    private void OnClickOpenMainQuest() {
        Setup(false);
        OnOpenMainQuest();
    }

    public void OnCloseMainQuest() {
        // While locked, the close is dropped and the button keeps its close handler, so a later
        // click tries again.
        if (IsLockedPanel) {
            return;
        }
        m_MainQuestAnimator.SetTrigger("Hide");
        m_ButtonMainQuest.onClick.RemoveAllListeners();
        GUIManager.Instance.AddClickEvent(m_ButtonMainQuest, OnClickOpenMainQuest, false);
        m_PanelBlack.SetActive(false);
    }

    private void LockMainQuestPanel() {
        IsLockedPanel = true;
    }

    private void UnlockMainQuestPanel() {
        IsLockedPanel = false;
    }
}
