/*
 * Shows the online-time rewards and lets the player claim them. Awake wires the close and claim
 * buttons, Setup loads the packages into m_Packages and fills each slot's sprite and amount, and
 * UpdateView redraws the time labels, claim buttons and claimed marks every frame. Setup must run
 * before the popup shows anything: until then m_Packages is empty and every loop does nothing.
 * OnClaim checks the state again, grants the package and redraws at once.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// Rewards for time spent online today. Slot i shows online package i (id i + 1): its reward and
// the time still to play, then a claim button once that time is reached.
public class PopupOnlineRewards : UICanvas
{
    /// <summary>
    /// Indexed in step with m_ButtonClaims, so each of these arrays needs at least as many entries
    /// as there are claim buttons.
    /// </summary>
    public Image[] m_ImageItems;
    public Text[] m_LabelAmounts;
    public Text[] m_LabelTimes;
    public Button[] m_ButtonClaims;
    public GameObject[] m_ClaimedMarks;
    public Button m_ButtonClose;

    private List<OnlinePackage> m_Packages = new List<OnlinePackage>();

    void Awake()
    {
        Init(false);
        GUIManager.Instance.AddClickEvent(m_ButtonClose, OnClose);
        for (int i = 0; i < m_ButtonClaims.Length; i++)
        {
            // A for loop shares one variable across iterations, so without this copy every button
            // would call OnClaim with the loop's final value.
            int index = i;
            GUIManager.Instance.AddClickEvent(m_ButtonClaims[i], () => OnClaim(index));
        }
    }

    public void Setup()
    {
        m_Packages = GameManager.Instance.GetGameData().GetOnlinePackages();
        // Slots beyond the package count, or packages beyond the button count, are left untouched.
        for (int i = 0; i < m_ButtonClaims.Length && i < m_Packages.Count; i++)
        {
            ItemPackage item = m_Packages[i].item;
            m_ImageItems[i].sprite = GameManager.Instance.GetItemSpriteByID(item.item);
            m_LabelAmounts[i].text = "x" + item.GetAmount();
        }
        UpdateView();
    }

    void Update()
    {
        UpdateView();
    }

    void UpdateView()
    {
        PlayerProfile profile = ProfileManager.Instance.GetMyProfile();
        double onlineTime = profile.GetCurrentOnlineTime();
        for (int i = 0; i < m_ButtonClaims.Length && i < m_Packages.Count; i++)
        {
            // Package ids start at 1, so slot 0 checks id 1.
            bool isClaimed = profile.IsClaimedOnlineRewards(i + 1);
            // Example: requiredTime 600 and onlineTime 450 give 150, so the countdown label shows
            // and the button stays hidden; at 0 or below the button shows instead.
            double timeLeft = m_Packages[i].requiredTime - onlineTime;
            m_ClaimedMarks[i].SetActive(isClaimed);
            m_ButtonClaims[i].gameObject.SetActive(!isClaimed && timeLeft <= 0);
            m_LabelTimes[i].gameObject.SetActive(!isClaimed && timeLeft > 0);
            if (timeLeft > 0)
            {
                m_LabelTimes[i].text = Utilss.GetTextCoolDown(timeLeft);
            }
        }
    }

    void OnClaim(int index)
    {
        PlayerProfile profile = ProfileManager.Instance.GetMyProfile();
        OnlinePackage package = m_Packages[index];
        // Repeats the view's checks because a click can land before the next redraw; an invalid
        // claim is ignored.
        if (profile.IsClaimedOnlineRewards(index + 1) || profile.GetCurrentOnlineTime() < package.requiredTime)
        {
            return;
        }
        profile.ClaimOnlineReward(index + 1);
        ProfileManager.Instance.ProcessItemPack(package.item, PACK_SOURCE.ONLINE, true);
        // Redraws now so the claimed mark appears without waiting for the next frame.
        UpdateView();
    }
}
