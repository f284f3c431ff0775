/*
 * Sells one pre-booster pack for gold. Setup maps an index to a PreBoosterType, looks up its
 * package info and fills the icon, texts, amount and price. OnBuy reads that info again, checks
 * the gold, charges it, adds the pack's amount to the profile and raises "UpdatePreBooster" before
 * closing. Setup must run before OnBuy, since m_Type is set only there.
 */
using UnityEngine;
using UnityEngine.UI;

// Buys a pack of one pre-booster with gold from the map details; the map details refresh on
// "UpdatePreBooster".
public class PopupBuyPrebooster : UICanvas
{
    public Image m_ImageIcon;
    public Text m_LabelTitle;
    public Text m_LabelDescription;
    public Text m_LabelAmount;
    public Text m_LabelPrice;
    public Button m_ButtonBuy;
    public Button m_ButtonClose;

    private PreBoosterType m_Type;

    void Awake()
    {
        Init(false);
        GUIManager.Instance.AddClickEvent(m_ButtonBuy, OnBuy);
        GUIManager.Instance.AddClickEvent(m_ButtonClose, OnClose);
    }

    public void Setup(int index)
    {
        // The index is cast as it stands, so callers must pass values in PreBoosterType order.
        m_Type = (PreBoosterType)index;
        PreBoosterPackageInfo info = GameManager.Instance.GetGameData().GetPreBoosterPackagedInfo(m_Type);
        m_ImageIcon.sprite = GameManager.Instance.GetItemSpriteByID(GetItem(m_Type));
        m_LabelTitle.text = info.GetTitle();
        m_LabelDescription.text = info.GetDescription();
        m_LabelAmount.text = "x" + info.amount;
        m_LabelPrice.text = info.GetPrice().ToString();
    }

    Item GetItem(PreBoosterType type)
    {
        switch (type)
        {
            case PreBoosterType.DOUBLE_COIN:
                return Item.BOOSTER_DOUBLEGOLD;
            case PreBoosterType.MAGNET:
                return Item.BOOSTER_MAGNET;
            case PreBoosterType.MAX_HP:
                return Item.BOOSTER_HP;
        }
        // Any type not listed above gets the BOOSTER_B icon.
        return Item.BOOSTER_B;
    }

    public void OnBuy()
    {
        PreBoosterPackageInfo info = GameManager.Instance.GetGameData().GetPreBoosterPackagedInfo(m_Type);
        int price = info.GetPrice();
        if (!ProfileManager.Instance.IsEnoughGold(price))
        {
            // With too little gold nothing is charged, and this popup stays open behind the gold
            // shop prompt.
            GUIManager.Instance.ShowAskOpenGoldShop();
            return;
        }
        ProfileManager.Instance.ConsumeGold(price, CONSUME_CHANNEL.NONE, true);
        ProfileManager.Instance.AddPreBooster(m_Type, info.amount);
        EventManager.TriggerEvent("UpdatePreBooster");
        OnClose();
    }
}
