using UnityEngine;
using UnityEngine.UI;

// The sale part of the special offer popup: the pack icon and contents, the sale price against
// the regular one, the VIP points and the sale badge.
public class UISpecialOfferSale : MonoBehaviour
{
    public Image m_ImageIcon;
    public Text m_LabelItem;
    public Text m_LabelPrice;
    public Text m_LabelPriceOrigin;
    public Text m_LabelVip;
    public Text m_LabelSale;
    public RectTransform m_SaleBadge;

    public void Setup(Sprite icon, string item, string price, string priceOrigin, string vip, string sale)
    {
        m_ImageIcon.sprite = icon;
        m_ImageIcon.SetNativeSize();
        m_LabelItem.text = item;
        m_LabelPrice.text = price;
        m_LabelPriceOrigin.text = priceOrigin;
        m_LabelVip.text = vip;
        m_LabelSale.text = "-" + sale;
    }

    // Each pack's art has its own size, so the badge is placed per pack.
    public void SetLocalPosAndScale(Vector2 position, Vector3 scale)
    {
        m_SaleBadge.anchoredPosition = position;
        m_SaleBadge.localScale = scale;
    }
}
