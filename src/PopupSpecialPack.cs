/*
 * Setup fills the popup and must run before OnBuy, because it stores the product ID that OnBuy
 * hands to the shop's purchase popup. The labels come from the package found by that ID, except
 * the price, which the caller passes in as text. Buying closes this popup right after the purchase
 * is started.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

// Details of one gun pack from the shop: its title, description, contents and price, with a buy
// button that starts the purchase through the shop.
public class PopupSpecialPack : UICanvas
{
    public Text m_LabelTitle;
    public Text m_LabelDescription;
    public Text m_LabelPrice;
    public Text m_LabelItems;
    public Button m_ButtonBuy;
    public Button m_ButtonClose;

    private string m_ProductID;

    void Awake()
    {
        Init(false);
        GUIManager.Instance.AddClickEvent(m_ButtonBuy, OnBuy);
        GUIManager.Instance.AddClickEvent(m_ButtonClose, OnClose);
    }

    public void Setup(UnityAction closeCallback, string productID, string price)
    {
        CloseCallback = closeCallback;
        m_ProductID = productID;
        IAPPackage iap = GameManager.Instance.GetGameData().GetIAPPackageByProductID(productID);
        m_LabelTitle.text = iap.GetTitle().ToUpper();
        m_LabelDescription.text = iap.GetDescription();
        m_LabelPrice.text = price;
        string items = string.Empty;
        foreach (ItemPackage item in iap.GetItemPacks())
        {
            // Each item pack adds one line, so an amount of 5 gives "+5 ", then the item, then a
            // line break; the last line ends with a break too.
            items += "+" + item.GetAmount() + " " + item.item + "\n";
        }
        m_LabelItems.text = items;
    }

    void OnBuy()
    {
        GUIManager.Instance.GetIAPPopup().OnInAPP(m_ProductID, true);
        OnClose();
    }
}
