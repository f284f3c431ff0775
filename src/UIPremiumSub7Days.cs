/*
 * Writes the one-time, daily and total reward amounts into labels, and formats game text 272 with
 * totalDays for the duration label.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPremiumSub7Days : MonoBehaviour {
    public Text m_TextOnetimeGift;
    public Text m_TextDailyReward;
    public Text m_TextTotalReward;
    public Text m_TextPremiumTime;

    public void Setup(int onetime, int daily, int total, int totalDays) {
        m_TextOnetimeGift.text = onetime.ToString();
        m_TextDailyReward.text = daily.ToString();
        m_TextTotalReward.text = total.ToString();
        string key = GameManager.Instance.GetGameTextByID(272);
        key = string.Format(key, totalDays);
        m_TextPremiumTime.text = key;
    }

}
