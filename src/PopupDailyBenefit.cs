using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

// Shows the daily gems that the premium membership gives; the caller's callback runs on close.
public class PopupDailyBenefit : UICanvas
{
    public Text m_LabelAmount;
    public Button m_ButtonOK;

    void Awake()
    {
        Init(false);
        GUIManager.Instance.AddClickEvent(m_ButtonOK, OnClose);
    }

    public void Setup(UnityAction closeCallback)
    {
        CloseCallback = closeCallback;
        // Pack 18 is the premium membership whose daily gems ProfileManager pays.
        IAPPackage premium = GameManager.Instance.GetGameData().GetIAPPackByID(18);
        m_LabelAmount.text = "+" + premium.GetDailySubRewards().GetAmount();
    }
}
