/*
 * Shows one VIP tier at a time, from 1 to 10: its permanent benefits, its claimable reward items,
 * progress toward it, a claim button, and markers for unclaimed tiers already reached on either
 * side. The viewed tier, m_CurrentVip, changes through the next and back buttons, the scroll-snap
 * callback and Setup. Every change redraws everything through UpdateVipInfo. Setup should run
 * before the popup is used, because it syncs the view with the profile's rank and hooks the snap
 * callback. Claiming records the tier in the profile and redraws.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.Events;
using System;

public class PopupVipRank : UICanvas
{
    /// <summary>
    /// The viewed tier, from 1 to 10. It can differ from the profile's actual rank.
    /// </summary>
    private int m_CurrentVip = 1;

    public Sprite[] m_Sprites;
    public Sprite[] m_CardSprites;
    public Sprite[] m_ButtonSprites;

    public GameObject m_PreviousNotification;
    public GameObject m_NextNotification;

    public GameObject m_UIClaimedRewardsPrefab;
    public GameObject m_UIBenefitPrefab;
    public GameObject m_PanelProgress;

    public Transform m_PanelClamedRewards;
    public Transform m_PanelPermanentBenefit;

    public ScrollSnapRect m_ScrollSnapRect;

    public Button m_ButtonNextVip;
    public Button m_ButtonBackVip;
    public Button m_ButtonClaim;

    public Text m_LabelRankName;
    public Text m_LabelInfo;
    public Text m_LabelProgress;
    public Text m_LabelClaimText;

    public Image m_ProgressImage;
    public Image m_ImageClaimed;

    /// <summary>
    /// Reused UI slots. Each list holds at least 3, and slots beyond the current package's count
    /// are hidden.
    /// </summary>
    public List<UIItemPack> m_UIBenefits = new List<UIItemPack>();
    public List<UIItemPack> m_UIClaimedItems = new List<UIItemPack>();

    private void Awake()
    {
        Init();
        m_ButtonBackVip.onClick.AddListener(OnBackVip);
        m_ButtonNextVip.onClick.AddListener(OnNextVip);
    }

    public void Setup()
    {
        int currentVip = ProfileManager.Instance.GetMyProfile().m_VipRank;
        
        if (currentVip == 0)
        {
            // Rank 0 has no page of its own, so the first tier is shown. Pages are 0-based, so VIP
            // 3 starts on page 2.
            currentVip = 1;
        }

        m_CurrentVip = currentVip;
        m_ScrollSnapRect.startingPage = m_CurrentVip - 1;
        m_ScrollSnapRect.m_SnapCallback = UpdateVipInfoByPage;
        UpdateVipInfo();
    }

    public void SetProgressBar(float progress)
    {
        // Progress scales the bar's width, so 0.5 shows half of it. Values above 1 are not clamped
        // here.
        m_ProgressImage.rectTransform.localScale = new Vector3(progress, 1, 1);
    }

    public void OnNextVip()
    {
        m_CurrentVip += 1;
        // At the upper limit the value is clamped and no redraw happens.
        if (m_CurrentVip > 10)
        {
            m_CurrentVip = 10;
        }
        else
        {
            UpdateVipInfo();
        }

    }

    public void OnBackVip()
    {
        m_CurrentVip -= 1;
        if (m_CurrentVip <= 0)
        {
            m_CurrentVip = 1;
        }
        else
        {
            UpdateVipInfo();
        }
        
    }

    private void UpdateVipInfoByPage(int page)
    {
        // Pages are 0-based, so page 0 maps to VIP 1.
        m_CurrentVip = page + 1;
        UpdateVipInfo();
    }

    private void UpdateVipInfo()
    {
        m_LabelRankName.text = "VIP " + m_CurrentVip;
        VipPackage vipPackage = GameManager.Instance.GetGameData().GetVipPackageByRank(m_CurrentVip);

        //Init permanent benefit
        while (m_UIBenefits.Count < 3)
        {
            var UIBenefit = Instantiate(m_UIBenefitPrefab, m_PanelPermanentBenefit) as GameObject;
            UIBenefit.transform.localScale = new Vector3(1, 1, 1);
            var uiItemPack = UIBenefit.GetComponent<UIItemPack>();
            m_UIBenefits.Add(uiItemPack);
        }

        var permanentBenefits = vipPackage.GetPermanentBenefitDescriptions();

        var normalColor = Utilss.GetColor(233, 233, 41);
        for (int i = 0; i < permanentBenefits.Count; i++)
        {
            m_UIBenefits[i].Setup(permanentBenefits[i]);
        }

        for (int i = 0; i < m_UIBenefits.Count; i++)
        {
            if (i <= permanentBenefits.Count - 1)
            {
                m_UIBenefits[i].gameObject.SetActive(true);
            }
            else
            {
                m_UIBenefits[i].gameObject.SetActive(false);
            }
        }

        //Init rewards
        var claimedItems = vipPackage.GetPackage();
        while (m_UIClaimedItems.Count < 3)
        {
            var UiClaimedItem = Instantiate(m_UIClaimedRewardsPrefab, m_PanelClamedRewards) as GameObject;
            UiClaimedItem.transform.localScale = new Vector3(1, 1, 1);
            var uiItemPack = UiClaimedItem.GetComponent<UIItemPack>();
            m_UIClaimedItems.Add(uiItemPack);
        }

        for (int j = 0; j < claimedItems.Count; j++)
        {
            var itemPackage = claimedItems[j];
            var uiIntempack = m_UIClaimedItems[j];
            // Card rewards use the card sprite set indexed by id2 - 1, together with a fixed text.
            // All other items take their sprite from the item enum's numeric value.
            if (itemPackage.item != Item.CARD && itemPackage.item != Item.RANDOM_CARD)
            {
                uiIntempack.Setup(m_Sprites[(int)itemPackage.item], "x" + itemPackage.GetAmount());
            }
            else
            {
                uiIntempack.Setup(m_CardSprites[itemPackage.id2 - 1], GameManager.Instance.GetGameTextByID(184));
            }

            if(itemPackage.item == Item.COIN || itemPackage.item == Item.GEM)
            {
                uiIntempack.SetScaleImage(new Vector3(0.9f, 0.9f, 1f));
            }
            else
            {
                uiIntempack.SetScaleImage(new Vector3(1, 1, 1));
            }
        }
        for (int i = 0; i < m_UIClaimedItems.Count; i++)
        {
            if (i <= claimedItems.Count - 1)
            {
                m_UIClaimedItems[i].gameObject.SetActive(true);
            }
            else
            {
                m_UIClaimedItems[i].gameObject.SetActive(false);
            }
        }

        int currentVipPoint = ProfileManager.Instance.GetMyProfile().m_VipPoint;
        int currentVipRank = ProfileManager.Instance.GetMyProfile().m_VipRank;
        int nextVipPoint = vipPackage.requiredVipPoint;

        // Covers the tier just above the player's rank; a rank of 0 counts as below VIP 1.
        // Example: 150 points toward a tier that requires 300 gives a half bar and "150/300".
        if (m_CurrentVip - currentVipRank == 1)
        {
            m_PanelProgress.gameObject.SetActive(true);
            float progress = (float)currentVipPoint / (float)nextVipPoint;
            SetProgressBar(progress);
            m_LabelInfo.gameObject.SetActive(false);
            m_LabelProgress.gameObject.SetActive(true);
            string progressInfo = currentVipPoint + "/" + nextVipPoint;
            SetLabelProgressInfo(progressInfo, Color.white);
        }
        else if (m_CurrentVip <= currentVipRank)
        {
            m_PanelProgress.gameObject.SetActive(true);
            SetProgressBar(1);
            m_LabelInfo.gameObject.SetActive(true);
            m_LabelProgress.gameObject.SetActive(false);
            string info = GameManager.Instance.GetGameTextByID(185) + "!";
            SetLabelInfo(info, Color.yellow);
        }
        else
        {
            m_PanelProgress.gameObject.SetActive(false);
            m_LabelInfo.gameObject.SetActive(true);
            m_LabelProgress.gameObject.SetActive(false);
            // For a tier further ahead, the label names the tier just before it. Viewing VIP 6
            // shows "Vip 5".
            string info = GameManager.Instance.GetGameTextByID(106) + " Vip " + (m_CurrentVip - 1);
            SetLabelInfo(info, Color.red);
        }
        
        // Listeners are removed first so that OnClaim is attached at most once, and only for
        // reached, unclaimed tiers.
        m_ButtonClaim.onClick.RemoveAllListeners();
        if (!ProfileManager.Instance.GetMyProfile().IsClaimedVip(m_CurrentVip))
        {
            m_LabelClaimText.text = GameManager.Instance.GetGameTextByID(150);
            m_ImageClaimed.gameObject.SetActive(false);

            if (m_CurrentVip <= currentVipRank)
            {
                m_ButtonClaim.image.sprite = m_ButtonSprites[0];
                m_ButtonClaim.onClick.AddListener(OnClaim);
                m_ButtonClaim.GetComponent<DOTweenAnimation>().DOPlay();
            }
            else
            {
                // A locked tier gets no listener, so clicking its button does nothing.
                m_ButtonClaim.image.sprite = m_ButtonSprites[1];
                m_ButtonClaim.GetComponent<DOTweenAnimation>().DOPause();
            }
                
        }
        else
        {
            m_ButtonClaim.image.sprite = m_ButtonSprites[2];
            m_ImageClaimed.gameObject.SetActive(true);
            m_LabelClaimText.text = GameManager.Instance.GetGameTextByID(186);
            m_ButtonClaim.GetComponent<DOTweenAnimation>().DOPause();
        }

        m_PreviousNotification.SetActive(false);
        // The left marker lights up if any lower tier is reached but unclaimed. The loop below
        // does the same for higher tiers up to 10.
        for (int previousVip = 1; previousVip < m_CurrentVip; previousVip++)
        {
            if (!ProfileManager.Instance.GetMyProfile().IsClaimedVip(previousVip) && currentVipRank >= previousVip)
            {
                m_PreviousNotification.SetActive(true);
                break;
            }
        }

        m_NextNotification.SetActive(false);
        for (int nextVip = m_CurrentVip + 1; nextVip <= 10; nextVip++)
        {
            if (!ProfileManager.Instance.GetMyProfile().IsClaimedVip(nextVip) && currentVipRank >= nextVip)
            {
                m_NextNotification.SetActive(true);
                break;
            }
        }
    }

    private void SetLabelProgressInfo(string des, Color c)
    {
        m_LabelProgress.text = des;
        m_LabelProgress.color = c;
    }

    private void SetLabelInfo(string s, Color c)
    {
        m_LabelInfo.text = s;
        m_LabelInfo.color = c;
    }

    public void OnClaim()
    {
        ProfileManager.Instance.GetMyProfile().ClaimVip(m_CurrentVip);
        // Redrawing switches the button to its claimed look and updates both markers.
        UpdateVipInfo();
    }
}
