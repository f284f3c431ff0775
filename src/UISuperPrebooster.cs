using UnityEngine;
using UnityEngine.UI;

// One super booster (shield or boom) in the map details. Each tap takes one more for the next game
// up to the VIP carry limit; a tap at the limit, or with none left, puts them all back. With none
// owned or taken, a tap buys its pack with gold and takes one.
public class UISuperPrebooster : MonoBehaviour
{
    public Button m_Button;
    public Text m_LabelAmount;
    public Text m_LabelUsing;
    public GameObject m_ActiveView;

    private SuperPreBoosterType m_Type;

    void Start()
    {
        GUIManager.Instance.AddClickEvent(m_Button, OnSelect);
    }

    // amount is how many are left to take.
    public void Setup(SuperPreBoosterType type, int amount)
    {
        m_Type = type;
        m_LabelAmount.text = amount.ToString();
    }

    public void UpdateActiveState()
    {
        int usingAmount = ProfileManager.Instance.GetMyProfile().GetUsingSuperPreBooster()[m_Type];
        m_ActiveView.SetActive(usingAmount > 0);
        m_LabelUsing.text = "x" + usingAmount;
    }

    void OnSelect()
    {
        PlayerProfile profile = ProfileManager.Instance.GetMyProfile();
        int usingAmount = profile.GetUsingSuperPreBooster()[m_Type];
        if (usingAmount == 0 && profile.GetTempSuperPreBooster(m_Type) == 0)
        {
            PreBoosterPackageInfo info = GameManager.Instance.GetGameData().GetSuperPreBoosterPackageInfo(m_Type);
            if (!ProfileManager.Instance.IsEnoughGold(info.GetPrice()))
            {
                GUIManager.Instance.ShowAskOpenGoldShop();
                return;
            }
            ProfileManager.Instance.ConsumeGold(info.GetPrice(), CONSUME_CHANNEL.NONE, true);
            ProfileManager.Instance.AddSuperPreBooster(m_Type, info.amount);
        }
        if (usingAmount < profile.GetMaxCarriableSuperBooster(m_Type) && profile.GetTempSuperPreBooster(m_Type) > 0)
        {
            profile.ActiveSuperBooster(m_Type, 1);
        }
        else
        {
            profile.ClearActiveSuperBooster(m_Type);
        }
        Setup(m_Type, profile.GetTempSuperPreBooster(m_Type));
        UpdateActiveState();
    }
}
