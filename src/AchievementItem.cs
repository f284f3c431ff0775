using UnityEngine;
using UnityEngine.UI;

// One achievement row: title, progress and gem reward of the current tier, and a claim button once
// the tier's goal is met. Claiming pays the gems and moves on to the next tier.
public class AchievementItem : MonoBehaviour
{
    public Text m_LabelTitle;
    public Text m_LabelProgress;
    public Image m_ImageProgress;
    public Text m_LabelReward;
    public Button m_ButtonClaim;
    public GameObject m_CompletedMark;

    private int m_ID;

    void Start()
    {
        GUIManager.Instance.AddClickEvent(m_ButtonClaim, OnClaim);
    }

    public void SetAchievement(int id)
    {
        m_ID = id;
    }

    public void CheckAchievement()
    {
        Achievement achievement = ProfileManager.Instance.AchievementManager.GetAchievementByID(m_ID);
        if (achievement == null)
        {
            gameObject.SetActive(false);
            return;
        }
        bool isCompletedAll = achievement.IsCompletedAll();
        m_LabelTitle.text = achievement.GetTitle();
        m_LabelProgress.text = achievement.getProgressString();
        m_ImageProgress.fillAmount = achievement.getProgress();
        m_LabelReward.text = "+" + achievement.reward;
        bool isReady = achievement.IsCompleted() && !achievement.isClaimed;
        m_ButtonClaim.gameObject.SetActive(isReady);
        m_ButtonClaim.interactable = isReady;
        m_CompletedMark.SetActive(isCompletedAll);
    }

    void OnClaim()
    {
        Achievement achievement = ProfileManager.Instance.AchievementManager.GetAchievementByID(m_ID);
        if (achievement == null || !achievement.IsCompleted() || achievement.isClaimed)
        {
            return;
        }
        ProfileManager.Instance.AddGem(achievement.reward, CURRENCY_CHANNEL.DAILY_MISSION, true);
        achievement.claimReward();
        // The last tier stays claimed; any other moves on to the next goal.
        if (!achievement.IsCompletedAll())
        {
            achievement.onUpLevel();
        }
        CheckAchievement();
        EventManager.TriggerEvent("CheckQuestOrAchievementClaim");
    }
}
