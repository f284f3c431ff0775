using UnityEngine;
using UnityEngine.UI;

// Offered when the fighter falls in a match: the profile's free revive first, else a watched
// video brings it back; no ends the match as lost.
public class PopupAskRevive : UICanvas
{
    public Button m_ButtonRevive;
    public Button m_ButtonNo;

    void Awake()
    {
        Init(false);
        GUIManager.Instance.AddClickEvent(m_ButtonRevive, OnRevive);
        GUIManager.Instance.AddClickEvent(m_ButtonNo, OnNo);
    }

    public void OnRevive()
    {
        PlayerProfile profile = ProfileManager.Instance.GetMyProfile();
        if (profile.HasFreeReviveTime())
        {
            profile.ConsumeFreeReviveTime();
            OnClose();
            GameManager.Instance.Revive(0);
            return;
        }
        AdsManager.Instance.ShowRewardVideo(() =>
        {
            OnClose();
            GameManager.Instance.Revive(2);
        });
    }

    public void OnNo()
    {
        OnClose();
        GameManager.Instance.Lose(0f);
    }
}
