using UnityEngine;
using UnityEngine.UI;

// One card row of the card popup: the card's name, description and total bonus, and its three
// levels, each with its picture, value, required stars and VIP tier. A level not owned yet can be
// bought with gold, or with gems when gold is short, once its stars and VIP tier are reached.
public class CardElement : MonoBehaviour
{
    public Text m_LabelName;
    public Text m_LabelDescription;
    public Text m_LabelTotal;
    // One entry per card level, level 1 first.
    public Image[] m_ImageCards;
    public Image[] m_ImageVips;
    public Text[] m_LabelValues;
    public Text[] m_LabelStars;
    public Text[] m_LabelPrices;
    public Button[] m_ButtonBuys;
    public GameObject[] m_UnlockedMarks;

    private int m_CardID;
    private int[] m_Stars = new int[3];
    private int[] m_Vips = new int[3];
    private int[] m_Prices = new int[3];
    private int[] m_DiamondPrices = new int[3];

    void Start()
    {
        for (int i = 0; i < m_ButtonBuys.Length; i++)
        {
            int level = i + 1;
            GUIManager.Instance.AddClickEvent(m_ButtonBuys[i], () => OnBuy(level));
        }
    }

    public void SetupName(string cardName)
    {
        m_LabelName.text = cardName;
    }

    public void SetupDescription(string description)
    {
        m_LabelDescription.text = description;
    }

    public void SetLabelTotal(string total)
    {
        m_LabelTotal.text = total;
    }

    public void SetupCard(int id, int level, Sprite cardSprite, Sprite vipSprite, string value, int star, int vip, int price, int diamondPrice)
    {
        int i = level - 1;
        m_CardID = id;
        m_Stars[i] = star;
        m_Vips[i] = vip;
        m_Prices[i] = price;
        m_DiamondPrices[i] = diamondPrice;
        m_ImageCards[i].sprite = cardSprite;
        m_ImageVips[i].sprite = vipSprite;
        m_LabelValues[i].text = value;
        m_LabelStars[i].text = star.ToString();
        m_LabelPrices[i].text = price.ToString();
        bool isUnlocked = ProfileManager.Instance.GetMyProfile().IsUnlockCard(id, level);
        m_UnlockedMarks[i].SetActive(isUnlocked);
        m_ButtonBuys[i].gameObject.SetActive(!isUnlocked);
    }

    void OnBuy(int level)
    {
        int i = level - 1;
        PlayerProfile profile = ProfileManager.Instance.GetMyProfile();
        if (profile.IsUnlockCard(m_CardID, level))
        {
            return;
        }
        if (!ProfileManager.Instance.IsEnoughStar(m_Stars[i]) || profile.GetVipRank() < m_Vips[i])
        {
            PopupMessage popup = GUIManager.Instance.GetUICanvasByID(UIID.MESSAGE) as PopupMessage;
            popup.SetupOKState(GameManager.Instance.GetGameTextByID(83), "Need " + m_Stars[i] + " stars and VIP " + m_Vips[i], null);
            popup.SetImage(GameManager.Instance.m_ErrorIcon);
            GUIManager.Instance.ShowUIPopup(popup, false);
            return;
        }
        if (ProfileManager.Instance.IsEnoughGold(m_Prices[i]))
        {
            ProfileManager.Instance.ConsumeGold(m_Prices[i], CONSUME_CHANNEL.NONE, true);
        }
        else if (ProfileManager.Instance.IsEnoughDiamond(m_DiamondPrices[i]))
        {
            ProfileManager.Instance.ConsumeGem(m_DiamondPrices[i], CONSUME_CHANNEL.NONE, true);
        }
        else
        {
            GUIManager.Instance.ShowAskOpenGoldShop();
            return;
        }
        // Unlocking raises "UpdateCardInfo", which refreshes every row.
        profile.UnlockCard(m_CardID, level);
    }
}
