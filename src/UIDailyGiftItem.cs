using UnityEngine;
using UnityEngine.UI;

// One day of the daily gift calendar: the main gold or gem reward and a second item. Child 4 is
// the claimed mark that PopupDailyGift shows on past days.
public class UIDailyGiftItem : MonoBehaviour
{
    public Image m_ImageLayout;
    public Text m_LabelDay;
    public Image m_ImageItem;
    public Text m_LabelItemAmount;
    public GameObject m_ClaimedMark;
    public Image m_ImageMain;
    public Text m_LabelMainAmount;

    public void SetLayoutImage(Sprite layout)
    {
        m_ImageLayout.sprite = layout;
    }

    public void SetUp(int day, Sprite itemSprite, int itemAmount, Sprite mainSprite, int mainAmount)
    {
        m_LabelDay.text = "DAY " + day;
        m_ImageItem.sprite = itemSprite;
        m_ImageItem.SetNativeSize();
        m_LabelItemAmount.text = "x" + itemAmount;
        m_ImageMain.sprite = mainSprite;
        m_ImageMain.SetNativeSize();
        m_LabelMainAmount.text = mainAmount.ToString();
    }
}
