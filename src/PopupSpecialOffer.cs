/*
 * Shows the current special-offer IAP pack. LoadPack runs whenever the "UpdateOfferPack" event
 * fires: it reads the sale and regular pack lists and the profile's current sale ID.
 * LoadPackToView then looks that ID up in both lists and fills the sale group with the icon, item
 * text, sale price, regular price, VIP text and discount. The sale pack found there is kept in
 * pSale, which OnBuy later purchases, so LoadPack must have run before the buy button is pressed.
 * Both buttons play a click sound and a short press animation before their action runs, and Update
 * rewrites the cooldown text every frame.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class PopupSpecialOffer : UICanvas
{
    public Text txtCooldown;
    public Sprite[] SpritesItemSale;
    public Button m_ButtonBuy;
    public Button m_ButtonClose;
    public UISpecialOfferSale m_SaleOffGroup;
    private IAPPackage pSale;
    public List<IAPPackage> m_SaleList = new List<IAPPackage>();
    public List<IAPPackage> m_NoSaleList = new List<IAPPackage>();
    /// <summary>
    /// Stays -1 until LoadPack copies the profile's current sale ID; it then selects both the packs
    /// and the switch case in LoadPackToView.
    /// </summary>
    private int m_CurrentSaleID = -1;

    // Use this for initialization
    private void Awake()
    {
        Init(false);

        // The popup fills itself only through this event; neither Awake nor Start calls LoadPack
        // directly.
        EventManager.StartListening("UpdateOfferPack", LoadPack);
    }

    public void Start()
    {
        m_ButtonBuy.onClick.AddListener(() =>
        {
            OnButtonHandler(this.m_ButtonBuy.transform, OnBuy);
        });
        m_ButtonClose.onClick.AddListener(() =>
        {
            OnButtonHandler(this.m_ButtonClose.transform,OnClose);
        });
    }

    private void OnBuy()
    {
        // Buys the sale pack chosen by the last LoadPackToView, identified by its GetID value
        // rather than its packID.
        ProfileManager.Instance.BuyIAPItem(pSale.GetID());
    }

    // load pack
    public void LoadPack()
    {
		m_SaleList = GameManager.Instance.GetGameData().GetSaleIAPPackage();
        m_NoSaleList = GameManager.Instance.GetGameData().GetIAPList();
        m_CurrentSaleID = ProfileManager.Instance.GetMyProfile().GetSaleIdCurrent();
        LoadPackToView();
    }

    // load pack to view
    private void LoadPackToView()
    {
        // The same ID is looked up in both lists: the sale list gives the discounted pack, and the
        // regular list gives the price shown as the original. Each lookup returns null if the ID
        // is absent, so both lists are expected to hold that ID.
        pSale = GetPackByID(m_SaleList, m_CurrentSaleID);
        IAPPackage pOrigin = GetPackByID(m_NoSaleList, m_CurrentSaleID);

        Sprite icon = null;
        string item1 = string.Empty;
        string item2 = string.Empty;
        string price = pSale.GetCurrentPrice();
        string priceOrigin = pOrigin.GetCurrentPrice();
        string vip = string.Empty;
        // A pack with 10 VIP points ends up as "+ 10" followed by a space and game text 203.
        string vip2 = " " + GameManager.Instance.GetGameTextByID(203);
        // A sale percent of 50 becomes the label "50%".
        string sale = pSale.GetSalePercent().ToString() + "%";
        int gem = pSale.GetGemEarn();
        int gem2x = gem * 2;

        // Each case picks an icon from SpritesItemSale and a position and scale for the sale
        // group. An ID with no case leaves the icon null and the item and VIP strings empty. Cases
        // 6, 7 and 8 describe the pack by gems earned, with " GEM" appended.
        switch (m_CurrentSaleID)
        {
            case 6: // small pack
                item1 = "+ " + gem.ToString() + " GEM";
                item2 = "+ " + gem2x.ToString() + " GEM";
                vip = "+ " + pSale.GetVipPoint().ToString() + vip2;

                icon = SpritesItemSale[2];
                m_SaleOffGroup.SetLocalPosAndScale(new Vector2(0f, 35f), new Vector3(1.5f, 1.5f, 1f));
                break;
            case 7: // small pack
                item1 = "+ " + gem.ToString() + " GEM";
                item2 = "+ " + gem2x.ToString() + " GEM";
                vip = "+ " + pSale.GetVipPoint().ToString() + vip2;

                icon = SpritesItemSale[1];
                m_SaleOffGroup.SetLocalPosAndScale(new Vector2(0f, 35f), new Vector3(1.5f, 1.5f, 1f));
                break;
            case 8:// medium pack
                item1 = "+ " + gem.ToString() + " GEM";
                item2 = "+ " + gem2x.ToString() + " GEM";
                vip = "+ " + pSale.GetVipPoint().ToString() + vip2;

                icon = SpritesItemSale[0];
                m_SaleOffGroup.SetLocalPosAndScale(new Vector2(0f, 14), new Vector3(1.5f, 1.5f, 1f));
                break;
            case 15:// medium pack
                // Cases 13, 15, 16 and 17 show the amount of the sale pack's first item package
                // instead of GetGemEarn, with no " GEM" suffix. These packs therefore need at
                // least one item package.
                gem = pSale.GetItemPacks()[0].GetAmount();
                item1 = "+ " + gem;
                item2 = "+ " + gem2x;
                vip = "+ " + pSale.GetVipPoint().ToString() + vip2;

                icon = SpritesItemSale[4];
                m_SaleOffGroup.SetLocalPosAndScale(new Vector2(0f, 42f), new Vector3(1f, 1f, 1f));
                break;
            
            case 13:// medium pack
                gem = pSale.GetItemPacks()[0].GetAmount();
                item1 = "+ " + gem;
                item2 = "+ " + gem2x;
                vip = "+ " + pSale.GetVipPoint().ToString() + vip2;

                icon = SpritesItemSale[4];
                m_SaleOffGroup.SetLocalPosAndScale(new Vector2(0f, 42f), new Vector3(1f, 1f, 1f));
                break;
            
            case 16:// medium pack
                gem = pSale.GetItemPacks()[0].GetAmount();
                item1 = "+ " + gem;
                item2 = "+ " + gem2x;
                vip = "+ " + pSale.GetVipPoint().ToString() + vip2;

                icon = SpritesItemSale[3];
                m_SaleOffGroup.SetLocalPosAndScale(new Vector2(0f, 53f), new Vector3(1.8f, 1.8f, 1f));
                break;

            case 17:// medium pack
                gem = pSale.GetItemPacks()[0].GetAmount();
                item1 = "+ " + gem;
                item2 = "+ " + gem2x;
                vip = "+ " + pSale.GetVipPoint().ToString() + vip2;

                icon = SpritesItemSale[5];
                m_SaleOffGroup.SetLocalPosAndScale(new Vector2(12f, 55f), new Vector3(1.5f, 1.5f, 1f));
                break;
        }

        // The sale group is activated and filled only for SALE-type packs; for any other type it
        // keeps whatever state it already had.
        if (pSale.saleType == SALE_TYPE.SALE)
        {
            
            m_SaleOffGroup.gameObject.SetActive(true);
            m_SaleOffGroup.Setup(icon, item1, price, priceOrigin, vip, sale);
        }
    }

    /// <summary>
    /// get pack from List by id
    /// </summary>
    /// <param name="MyList"></param>
    /// <param name="ID"></param>
    /// <returns></returns>
    public IAPPackage GetPackByID(List<IAPPackage> MyList, int ID)
    {
        // Scans linearly by packID, and the first match wins, so duplicate IDs resolve to the
        // earlier entry. Null comes back when nothing matches or the list is empty.
        for (int i = 0; i < MyList.Count; i++)
        {
            IAPPackage mypack = MyList[i];
            if (ID == mypack.packID)
            {
                return mypack;
            }
        }
        return null;
    }

    // update
    void Update()
    {
        // Refreshed every frame so the countdown text tracks the profile's remaining sale time.
        txtCooldown.text = ProfileManager.Instance.GetMyProfile().GetSaleCooldownTime();
    }

    public void OnButtonHandler(Transform t, UnityAction callback )
    {
        SoundManager.Instance.PlayButtonClick(t.position);
        // The button shrinks to 90% over 0.1 s and grows back over another 0.1 s. Only then does
        // the callback run, so the action starts about 0.2 s after the click.
        t.DOScale(new Vector3(0.9f, 0.9f, 1f), 0.1f).OnComplete(
            () =>
            {
                t.DOScale(new Vector3(1f, 1f, 1f), 0.1f).OnComplete(
                    () =>
                    {
                        callback();
                    });
        });
    }

    /// <summary>
    /// close
    /// </summary>
    public override void OnClose()
    {
        base.OnClose();
    }
}
