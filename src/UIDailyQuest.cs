using UnityEngine;
using UnityEngine.UI;

// One row of the daily quests: description, progress and reward, with a claim button once the
// quest is done and a done mark after the claim. An unused row is shown locked.
public class UIDailyQuest : MonoBehaviour
{
    public Text m_LabelDescription;
    public Text m_LabelProgress;
    public Image m_ImageProgress;
    public Image m_ImageReward;
    public Text m_LabelRewardAmount;
    public Button m_ButtonClaim;
    public GameObject m_ClaimedMark;
    public GameObject m_LockView;

    private BaseQuest m_Quest;

    void Start()
    {
        GUIManager.Instance.AddClickEvent(m_ButtonClaim, OnClaim);
    }

    public void Setup(BaseQuest quest)
    {
        m_Quest = quest;
        m_LockView.SetActive(false);
        m_LabelDescription.text = quest.GetDescription();
        m_LabelProgress.text = quest.GetProgressString();
        m_ImageProgress.fillAmount = Mathf.Clamp01(quest.GetProgress());
        m_ImageReward.sprite = GameManager.Instance.GetItemSpriteByID(quest.rewards.item);
        m_LabelRewardAmount.text = quest.GetRewardAmount().ToString();
        int status = quest.GetStatus();
        m_ButtonClaim.gameObject.SetActive(status == 1);
        m_ButtonClaim.interactable = status == 1;
        m_ClaimedMark.SetActive(status == 2);
    }

    public void SetLock()
    {
        m_Quest = null;
        m_LockView.SetActive(true);
        m_ButtonClaim.gameObject.SetActive(false);
        m_ClaimedMark.SetActive(false);
    }

    // The popup's progress bar follows claimed quests, so it is told after each claim.
    void OnClaim()
    {
        if (m_Quest == null || m_Quest.GetStatus() != 1)
        {
            return;
        }
        ProfileManager.Instance.DailyQuestManager.ClaimDailyQuest(m_Quest.subID);
        ProfileManager.Instance.ProcessItemPack(m_Quest.rewards, PACK_SOURCE.DAILY_MISSION, true, m_Quest.GetBonusPercent());
        Setup(m_Quest);
        EventManager.TriggerEvent("OnCheckDailyQuestProgress");
    }
}
