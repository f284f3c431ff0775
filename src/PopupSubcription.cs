/*
 * Shows a premium subscription offer and starts its purchase. Setup picks the 10-day or 30-day
 * layout. The 10-day path loads an IAP package by a fixed product ID and fills the price and gem
 * amounts; the 30-day path sets only the image and title. OnBuy marks a purchase in progress,
 * shows the loading overlay and asks the profile to buy. The broadcast BuyIAPSuccess event then
 * closes this popup and opens the daily-benefit popup, whose callback in turn opens the reselect
 * popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupSubcription : UICanvas {
    public Button m_ButtonBuy;
    public Image m_ImagePremium;
    public Text m_TextTitle;
    public Text m_TextOneTimeGem;
    public Text m_TextDailyGem;
    public Text m_TextTotalGem;
    public Text m_TextPrice;
    public UIPremiumSub7Days m_UIPremiumSub7Days;
    public GameObject m_LoadingEffect;

    private IAPPackage m_IAPPackage;
    /// <summary>
    /// Set only by OnBuy and cleared by OnClose or OnBuyIAPFail. BuyIAPSuccess is broadcast, so
    /// this flag is what ties a success to a purchase started here.
    /// </summary>
    private bool isBuying;
    public Sprite[] m_PremiumSprites;
    private void Awake() {
        Init(ignoreHideAction: false);
        EventManager.StartListening("TurnOnLoading", TurnOnLoading);
        EventManager.StartListening("TurnOffLoading", TurnOffLoading);
        EventManager.StartListening("BuyIAPSuccess", OnBuyIAPSuccess);
        GUIManager.Instance.AddClickEvent(m_ButtonBuy, OnBuy, false);
    }

    public void Setup(SUBSCRIPTION_TYPE st) {
        // Clears any loading state left from an earlier attempt before showing a new offer.
        TurnOffLoading();
        switch (st) {
            case SUBSCRIPTION_TYPE.PREMIUM_10_DAYS:
                SetupPremiumSubsciption10Days();
                break;
            case SUBSCRIPTION_TYPE.PREMIUM_30_DAYS:
                SetupPremiumSubsciption30Days();
                break;
        }
    }

    private void SetupPremiumSubsciption10Days() {
        m_IAPPackage = GameManager.Instance.GetGameData().GetIAPPackageByProductID("com.infinite.shooting.galaxy.attack.iap.premium1");
        m_ImagePremium.sprite = m_PremiumSprites[0];


        // Fetches a localized format string by ID; its placeholder gets the package's subsTime
        // here and a literal 30 in the 30-day layout.
        string txtDescription = GameManager.Instance.GetGameTextByID(270);
        txtDescription = string.Format(txtDescription, m_IAPPackage.subsTime);
        m_TextTitle.text = txtDescription;


        m_TextPrice.text = m_IAPPackage.GetCurrentPrice();
        // Package entry 0 is shown as the one-time gem amount and entry 1 as the daily amount; the
        // total comes from the package itself.
        m_TextOneTimeGem.text = m_IAPPackage.m_ItemPackages[0].GetAmount().ToString();
        m_TextDailyGem.text = m_IAPPackage.m_ItemPackages[1].GetAmount().ToString();
        m_TextTotalGem.text = m_IAPPackage.GetTotalEarn().ToString();
    }
    private void SetupPremiumSubsciption30Days() {
        m_ImagePremium.sprite = m_PremiumSprites[1];

        string txtDescription = GameManager.Instance.GetGameTextByID(270);
        txtDescription = string.Format(txtDescription, 30);
        m_TextTitle.text = txtDescription;
    }
    private void TurnOnLoading() {
        IsAvoidBackKey = true;
        m_LoadingEffect.SetActive(true);
    }
    private void TurnOffLoading() {
        IsAvoidBackKey = false;
        m_LoadingEffect.SetActive(false);
    }
    public void OnBuy() {
        isBuying = true;
        IsAvoidBackKey = true;

        TurnOnLoading();
        ProfileManager.Instance.BuyIAPItem(m_IAPPackage.productID);
    }

    public override void OnClose() {
        base.OnClose();
        isBuying = false;
    }

    private void OnBuyIAPSuccess() {
        // Success events for purchases not started from this popup are ignored.
        if (isBuying) {
            // The OnClose override clears isBuying, so a repeated success event does nothing more.
            OnClose();
            PopupDailyBenefit m_PopupBenefit = GUIManager.Instance.GetUICanvasByID(UIID.DAILY_BENEFIT) as PopupDailyBenefit;
            // The reselect popup is set up and shown only when the benefit popup invokes this
            // callback.
            m_PopupBenefit.Setup(() => {
                PopupReSelect m_PopupReSelect = GUIManager.Instance.GetUICanvasByID(UIID.RESELECT) as PopupReSelect;
                m_PopupReSelect.Setup();
                GUIManager.Instance.ShowUIPopup(m_PopupReSelect, true);
            });
            GUIManager.Instance.ShowUIPopup(m_PopupBenefit, true);
        }
    }

    public void OnBuyIAPFail() {
        isBuying = false;
        IsAvoidBackKey = false;
    }
}
