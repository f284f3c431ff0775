/*
 * Runs the in-app store popup, with three tabs (packs, gems, gold) whose cards are created once
 * and then refilled from game data each time Setup runs. Setup also runs on every "BuyIAPSuccess"
 * event, so the loaders reuse their pooled cards and only refresh prices, sale flags and
 * visibility. Real-money purchases go through OnInAPP to the profile manager behind a loading
 * panel, while gem-to-gold trades are settled locally in OnExchange. Update runs two countdowns
 * from timestamps stored in PlayerPrefs: a five-minute free-gem video cooldown and a starter-pack
 * timer whose length depends on a stored stage value.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using DG.Tweening;
using UnityEngine.Events;

public class PopupInAppManager : UICanvas
{
    public UIScrollContent m_UIScrollContent;
    public Button _btClose;
    public Button _btOpenTabPack;
    public Button _btOpenTabGem;
    public Button _btOpenTabGold;
    public Button _btGetGemFree;
    public Button _btRestorePurchase;
    public Text _txtCooldownFreeGem;
    public GameObject _LoadingPanel;
    /// <summary>
    /// Gold trade definitions from game data, refreshed on each LoadTradingGold; index i feeds the
    /// i-th entry of _IAPExchangeList.
    /// </summary>
    List<TradingGoldPack> _listTradingGoldPack;
    public GameObject _Pack;
    public GameObject _Gem;
    public GameObject _Gold;
    public IAPDoubleCoin m_IAPDoubleCoinPack;
    public Sprite[] _SpriteStateTabPack;
    public Sprite[] _SpriteStateTabGold;
    public Sprite[] _SpriteStateTabGem;
    public Sprite[] _SpriteGemIconContent;
    public Sprite[] _SpriteTradingGoldIcons;
    public Sprite[] _SpritePackages;
    public Transform m_TradingGemParent, m_TradingGemPrefab;
    public Transform m_TradingGoldParent, m_TradingGoldPrefab;
    public Transform m_PanelPacks;
    public GameObject m_UIIAPPackagePrefab;
    public GameObject m_UIIAPPackage2Prefab;

    /// <summary>
    /// Pool of starter-pack cards under m_PanelPacks; when the stored stage is 1, only element 0 is
    /// bound and counted down.
    /// </summary>
    List<UIIAPPackage> m_UIIAPPackages = new List<UIIAPPackage>();
    /// <summary>
    /// Pool of gun-pack cards, trimmed or grown to match the number of unbought gun packs on each
    /// load.
    /// </summary>
    List<UIIAPPackage> m_UIIAPGunPackages = new List<UIIAPPackage>();
    UIItemIAPPackage m_UISpinTicketPackage1;
    UIItemIAPPackage m_UISpinTicketPackage2;
    UIItemIAPPackage m_UINormalBoxesPackage;
    UIItemIAPPackage m_UINormalBoxesPackage2;
    UIItemIAPPackage m_UIEpicBoxesPackage;
    UIItemIAPPackage m_UIEpicBoxesPackage2;
    /// <summary>
    /// Gem deposit cards, filled once from m_TradingGemParent's children in reverse child order.
    /// </summary>
    List<IAPDesposit> m_TradingGemDesposits;
    List<IAPExchange> _IAPExchangeList;
    /// <summary>
    /// dLastView is when the free-gem video was last rewarded; dOpenPack is parsed from
    /// "TimeOpenPack" and drives the starter-pack countdown.
    /// </summary>
    DateTime dLastView, dCurrentView,dOpenPack;
    /// <summary>
    /// Flags that let Update recompute the two countdowns each frame; both start false.
    /// </summary>
    bool _EnableCooldownFreeGem, _EnableCooldownOpenPack;
    /// <summary>
    /// Starter-pack stage read from "IsCheckTimeOpenPack": 1 shows one chosen pack on a 3-day
    /// timer, 3 shows all on a 1-day timer, 2 and 4 use a 5-day timer.
    /// </summary>
    int checkTimeOpenPack;
    string strDiscount;
    /// <summary>
    /// One-time guards so the trading card slots are instantiated only on the first load.
    /// </summary>
    bool _IsInstanceTradingGold, IsIntanceGem;
    public delegate void CloseEvent();
    /// <summary>
    /// Raised by OnBack before the popup closes.
    /// </summary>
    public event CloseEvent _CloseCallback;

    /// <summary>
    /// Subscribes to the loading and purchase events once, when the component is first created; a
    /// successful purchase rebuilds every tab through Setup.
    /// </summary>
    void Awake()
    {
        Init();
        EventManager.StartListening("TurnOnLoading", TurnOnLoading);
        EventManager.StartListening("TurnOffLoading", TurnOffLoading);
        EventManager.StartListening("BuyIAPSuccess", OnBuyIAPSuccess);
        EventManager.StartListening("BuyIAPFail", OnBuyIapFail);

    }
    public void Start()
    {
        // Localized discount label with a trailing " : " separator; it is only assigned here.
        strDiscount = GameManager.Instance.GetGameTextByID((int)TextID.WEAPONS_ITEM_DISCOUNT) + " : ";
        GUIManager.Instance.AddClickEvent(_btGetGemFree, OnGetGemFree);
        GUIManager.Instance.AddClickEvent(_btOpenTabPack, OpenTabPack);
        GUIManager.Instance.AddClickEvent(_btOpenTabGem, OpenTabGem);
        GUIManager.Instance.AddClickEvent(_btOpenTabGold, OpenTabGold);
        // Outside the main menu scene, closing the store also refreshes the in-game main UI.
        if (GameManager.Instance.GetScenename().Contains("MainMenu"))
        {
            GUIManager.Instance.AddClickEvent(_btClose, OnBack);
        }
        else
        {
            GUIManager.Instance.AddClickEvent(_btClose, () =>
            {
                OnBack();
                GUIManager.Instance.UpdateUIMainFunctionIngame();
            });
        }
        // The restore-purchases button is hidden on Android and stays visible on other platforms.
        if (Application.platform == RuntimePlatform.Android)
        {
            _btRestorePurchase.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Invokes the close callback first, so listeners run before the popup is closed and the main
    /// popups are removed.
    /// </summary>
    public override void OnBack()
    {
        if (_CloseCallback != null)
        {
            _CloseCallback();
        }
        OnClose();
    }
    void OnBuyIAPSuccess()
    {
        Setup();
    }
    void OnBuyIapFail()
    {

    }
    /// <summary>
    /// Shows the loading panel until a "TurnOffLoading" or purchase event hides it.
    /// </summary>
    public void OnRestorePurchase()
    {
        TurnOnLoading();
        Purchaser.Instance.RestorePurchases();
    }
    /// <summary>
    /// Rebuilds all three tabs from current data; hiding the loading panel here is what ends the
    /// wait started by OnInAPP after a successful purchase.
    /// </summary>
    public void Setup()
    {
        EventManager.TriggerEvent("HideCrossAds");
        _LoadingPanel.SetActive(false);
        LoadPack();
        LoadTradingGold();
        LoadTradingGem();
    }
    /// <summary>
    /// The order sets creation order of new cards: boxes and spin tickets share the scroll content,
    /// while gun and starter packs share m_PanelPacks.
    /// </summary>
    void LoadPack()
    {
        LoadDoubleGold();
        LoadGunPack();
        LoadBoxPack();
        LoadSpinTicketPack();
        LoadStarterPack();
    }
    /// <summary>
    /// Shows two spin-ticket offers of 10 and 50 tickets; only the second can switch to a sale.
    /// </summary>
    void LoadSpinTicketPack()
    {
        // Cards are created only on the first call and reused afterwards, so repeated Setup calls
        // never duplicate them.
        if (m_UISpinTicketPackage1 == null)
        {
            GameObject go = Instantiate(m_UIIAPPackage2Prefab, Vector3.zero, Quaternion.identity, m_UIScrollContent.transform);
            go.transform.localScale = new Vector3(1f, 1f, 1f);
            m_UISpinTicketPackage1 = go.GetComponent<UIItemIAPPackage>();
        }
        // Id of the sale currently active for this profile; an offer is on sale when its packID
        // equals this id.
        int PackId = ProfileManager.Instance.GetMyProfile().GetSaleIdCurrent();
        IAPPackage iap = GameManager.Instance.GetGameData().GetIAPPackageByProductID("com.infinite.shooting.galaxy.attack.iap.spinticket1");
        String strinfo = " 10 " + GameManager.Instance.GetGameTextByID((int)TextID.SPIN_TICKETS);
        m_UISpinTicketPackage1.Setup(iap.productID, iap.GetTitle().ToUpper(), strinfo.ToUpper(), iap.GetCurrentPrice(), false, iap.GetSalePrice(),iap.GetSalePercent(), iap.vipPoint);
        m_UISpinTicketPackage1.SetImage(GetSpriteByName(iap.spriteName));

        if (m_UISpinTicketPackage2 == null)
        {
            GameObject go = Instantiate(m_UIIAPPackage2Prefab, Vector3.zero, Quaternion.identity, m_UIScrollContent.transform);
            go.transform.localScale = new Vector3(1f, 1f, 1f);
            m_UISpinTicketPackage2 = go.GetComponent<UIItemIAPPackage>();
        }
        iap = GameManager.Instance.GetGameData().GetIAPPackageByProductID("com.infinite.shooting.galaxy.attack.iap.spinticket2");
        strinfo = " 50 " + GameManager.Instance.GetGameTextByID((int)TextID.SPIN_TICKETS);
        bool isSale = false;
        // The original price is captured before iap may be replaced by the sale package, so the
        // card can show both the old and the sale price.
        string Salep = iap.GetCurrentPrice();
        if (iap.packID == PackId)
        {
            isSale = true;
            // From here iap is the sale package, so the title, product ID, sale price and VIP
            // points sent below come from it.
            iap = GameManager.Instance.GetGameData().GetIAPPackageSaleByID(PackId);
        }       
        // Fourth argument is the regular price, fifth the sale flag, sixth the price actually
        // charged (the sale package's price when on sale).
        m_UISpinTicketPackage2.Setup(iap.productID, iap.GetTitle().ToUpper(), strinfo.ToUpper(), Salep, isSale, iap.GetCurrentPrice(), iap.GetSalePercent(), iap.vipPoint);
        m_UISpinTicketPackage2.SetImage(GetSpriteByName(iap.spriteName));
    }
    /// <summary>
    /// Same pattern as the spin tickets for normal boxes (10, 50) and epic boxes (5, 25): the first
    /// offer of each pair is never a sale, the second switches to the sale package when its packID
    /// matches the active sale.
    /// </summary>
    void LoadBoxPack()
    {
        if (m_UINormalBoxesPackage == null)
        {
            GameObject go = Instantiate(m_UIIAPPackage2Prefab, Vector3.zero, Quaternion.identity, m_UIScrollContent.transform);
            go.transform.localScale = new Vector3(1f, 1f, 1f);
            m_UINormalBoxesPackage = go.GetComponent<UIItemIAPPackage>();
        }
        int PackId = ProfileManager.Instance.GetMyProfile().GetSaleIdCurrent();
        IAPPackage iap = GameManager.Instance.GetGameData().GetIAPPackageByProductID("com.infinite.shooting.galaxy.attack.iap.normalbox1");
        string strinfo = " 10 " + GameManager.Instance.GetGameTextByID((int)TextID.NORMAL_BOXES);
        m_UINormalBoxesPackage.Setup(iap.productID, iap.GetTitle().ToUpper(), strinfo.ToUpper(), iap.GetCurrentPrice(), false, iap.GetSalePrice(), iap.GetSalePercent(), iap.vipPoint);
        m_UINormalBoxesPackage.SetImage(GetSpriteByName(iap.spriteName));

        if (m_UINormalBoxesPackage2 == null)
        {
            GameObject go = Instantiate(m_UIIAPPackage2Prefab, Vector3.zero, Quaternion.identity, m_UIScrollContent.transform);
            go.transform.localScale = new Vector3(1f, 1f, 1f);
            m_UINormalBoxesPackage2 = go.GetComponent<UIItemIAPPackage>();
        }
        iap = GameManager.Instance.GetGameData().GetIAPPackageByProductID("com.infinite.shooting.galaxy.attack.iap.normalbox2");
        strinfo = " 50 " + GameManager.Instance.GetGameTextByID((int)TextID.NORMAL_BOXES);
        bool isSale = false;
        string SalePrice = iap.GetCurrentPrice();
        if (iap.packID == PackId)
        {
            isSale = true;
            iap = GameManager.Instance.GetGameData().GetIAPPackageSaleByID(PackId);
        }
        m_UINormalBoxesPackage2.Setup(iap.productID, iap.GetTitle().ToUpper(), strinfo.ToUpper(), SalePrice, isSale, iap.GetCurrentPrice(), iap.GetSalePercent(), iap.vipPoint);
        m_UINormalBoxesPackage2.SetImage(GetSpriteByName(iap.spriteName));

        if (m_UIEpicBoxesPackage == null)
        {
            GameObject go = Instantiate(m_UIIAPPackage2Prefab, Vector3.zero, Quaternion.identity, m_UIScrollContent.transform);
            go.transform.localScale = new Vector3(1f, 1f, 1f);
            m_UIEpicBoxesPackage = go.GetComponent<UIItemIAPPackage>();
        }
        iap = GameManager.Instance.GetGameData().GetIAPPackageByProductID("com.infinite.shooting.galaxy.attack.iap.epicbox1");
        strinfo = " 5 " + GameManager.Instance.GetGameTextByID((int)TextID.EPIC_BOXES);
        m_UIEpicBoxesPackage.Setup(iap.productID, iap.GetTitle().ToUpper(), strinfo.ToUpper(), iap.GetCurrentPrice(), false, iap.GetSalePrice(), iap.GetSalePercent(), iap.vipPoint);
        m_UIEpicBoxesPackage.SetImage(GetSpriteByName(iap.spriteName));

        if (m_UIEpicBoxesPackage2 == null)
        {
            GameObject go = Instantiate(m_UIIAPPackage2Prefab, Vector3.zero, Quaternion.identity, m_UIScrollContent.transform);
            go.transform.localScale = new Vector3(1f, 1f, 1f);
            m_UIEpicBoxesPackage2 = go.GetComponent<UIItemIAPPackage>();
        }
        iap = GameManager.Instance.GetGameData().GetIAPPackageByProductID("com.infinite.shooting.galaxy.attack.iap.epicbox2");
        strinfo = " 25 " + GameManager.Instance.GetGameTextByID((int)TextID.EPIC_BOXES);
        isSale = false;
        SalePrice = iap.GetCurrentPrice();
        if (iap.packID == PackId)
        {
            isSale = true;
            iap = GameManager.Instance.GetGameData().GetIAPPackageSaleByID(PackId);
        }
        m_UIEpicBoxesPackage2.Setup(iap.productID, iap.GetTitle().ToUpper(), strinfo.ToUpper(), SalePrice, isSale, iap.GetCurrentPrice(), iap.GetSalePercent(),iap.vipPoint);
        m_UIEpicBoxesPackage2.SetImage(GetSpriteByName(iap.spriteName));
    }
    /// <summary>
    /// Shows one card per gun pack the player has not bought yet, reusing pooled cards.
    /// </summary>
    void LoadGunPack()
    {
        List<IAPPackage> GunPacks;
        GunPacks = GameManager.Instance.GetGameData().GetIAPGunPackages();
        // The index only advances when nothing is removed, because Remove shifts the next pack
        // into slot i; with [A(bought), B, C] it removes A, then checks B at index 0.
        for(int i = 0; i < GunPacks.Count;)
        {
            var pack = GunPacks[i];
            if (ProfileManager.Instance.GetMyProfile().IsBoughtPack(pack.packID))
            {
                GunPacks.Remove(pack);
            }
            else
            {
                i++;
            }
        }
        // Extra cards are destroyed from the front of the pool, e.g. 4 cards for 2 packs destroys
        // cards 0 and 1 and keeps the last two.
        while (m_UIIAPGunPackages.Count > GunPacks.Count)
        {
            UIIAPPackage pack = m_UIIAPGunPackages[0];
            m_UIIAPGunPackages.Remove(pack);
            Destroy(pack.gameObject);
        }
        // New cards are appended to the end of the pool and parented under m_PanelPacks.
        while (m_UIIAPGunPackages.Count < GunPacks.Count)
        {
            GameObject go = Instantiate(m_UIIAPPackagePrefab, Vector3.zero, Quaternion.identity, m_PanelPacks);
            go.transform.localScale = new Vector3(1f, 1f, 1f);
            go.transform.localPosition = new Vector3(0, 0, 0);
            UIIAPPackage uiPack = go.GetComponent<UIIAPPackage>();

            m_UIIAPGunPackages.Add(uiPack);
        }
        for (int h = 0; h < GunPacks.Count; h++)
        {
            IAPPackage iap = GunPacks[h];
            UIIAPPackage uiPack = m_UIIAPGunPackages[h];
            uiPack.SetView(iap, iap.productID, iap.GetTitle().ToUpper(), iap.GetCurrentPrice(), iap.GetDescription().ToUpper(), false);
            // iap is declared inside the loop body, so each callback captures its own pack rather
            // than the last one.
            uiPack.SetOpenCallback(() =>
            {
                OnOpenSpecialPack(iap.productID, iap.GetCurrentPrice());
            });

        }
    }
    /// <summary>
    /// Once the player has ever had double gold, the offer is hidden and added to the scroll
    /// content's ignore list; otherwise it is filled from package ID 2.
    /// </summary>
    void LoadDoubleGold()
    {
        if (ProfileManager.Instance.GetMyProfile().IsHasDoubleGoldEver())
        {
            m_IAPDoubleCoinPack.gameObject.SetActive(false);
            m_UIScrollContent.AddIgnoreList(m_IAPDoubleCoinPack.gameObject);
            return;
        }
        IAPPackage iap = GameManager.Instance.GetGameData().GetIAPPackByID(2);
        m_IAPDoubleCoinPack.SetView(iap.GetID(), iap.GetTitle().ToUpper(), iap.GetCurrentPrice(), iap.GetSalePrice()
            , iap.GetSalePercent(), iap.isSale);
    }
    /// <summary>
    /// Binds starter-pack cards according to the stored stage and turns on their countdown in
    /// Update. "TimeOpenPack" must hold a string DateTime.Parse can read, or the call throws.
    /// </summary>
    public void LoadStarterPack()
    {
        DateTime dtnow = DateTime.Now;
        dOpenPack = DateTime.Parse(PlayerPrefs.GetString("TimeOpenPack"));
        TimeSpan currentTime = dtnow.Subtract(dOpenPack);

        // Two separate lists are fetched: GunPacks2 is filtered to unbought packs, while GunPacks
        // stays complete so the 1-based stored index lines up with the full list.
        List<IAPPackage> GunPacks = GameManager.Instance.GetGameData().GetStarterPackages();
        List<IAPPackage> GunPacks2 = GameManager.Instance.GetGameData().GetStarterPackages();
       
        for (int i = 0; i < GunPacks2.Count;)
        {
            var pack = GunPacks2[i];
            if (ProfileManager.Instance.GetMyProfile().IsBoughtPack(pack.packID))
            {
                GunPacks2.Remove(pack);
            }
            else
            {
                i++;
            }
        }
        // If every starter pack is bought, no cards are bound and the countdown flag is left as it
        // was.
        if(GunPacks2.Count == 0)
        {
            return;
        }
        checkTimeOpenPack = PlayerPrefs.GetInt("IsCheckTimeOpenPack");
        // Stage 1 shows a single pack picked by "IndexStarterPack" (default 1, so GunPacks[0]),
        // and only card 0 of the pool is used.
        if (checkTimeOpenPack == 1)
        {
            if (m_UIIAPPackages.Count == 0)
            {
                GameObject go = Instantiate(m_UIIAPPackagePrefab, Vector3.zero, Quaternion.identity, m_PanelPacks);
                go.transform.localScale = new Vector3(1f, 1f, 1f);
                go.transform.localPosition = new Vector3(0, 0, 0);
                UIIAPPackage Pack = go.GetComponent<UIIAPPackage>();
                m_UIIAPPackages.Add(Pack);
            }
            int IndexStarterPack = PlayerPrefs.GetInt("IndexStarterPack",1);
            var iap = GunPacks[IndexStarterPack-1];
            UIIAPPackage uiPack = m_UIIAPPackages[0];
            uiPack.SetView(iap, iap.productID, iap.GetTitle().ToUpper(), iap.GetCurrentPrice(), iap.GetDescription().ToUpper(), true);
            uiPack.SetOpenCallback(() =>
            {
                OnOpenPack(iap);
                });
            // During the first 3 days after "TimeOpenPack" the card is moved to the front of
            // m_PanelPacks.
            if (currentTime.TotalDays<3)
            {
                uiPack.transform.SetAsFirstSibling();
            }
        }
        else
        {
            // Other stages show every unbought starter pack; the pool only grows here and is never
            // trimmed, so leftover cards past GunPacks2.Count keep their old binding.
            while (m_UIIAPPackages.Count < GunPacks2.Count)
            {
                GameObject go = Instantiate(m_UIIAPPackagePrefab, Vector3.zero, Quaternion.identity, m_PanelPacks);
                go.transform.localScale = new Vector3(1f, 1f, 1f);
                go.transform.localPosition = new Vector3(0, 0, 0);
                UIIAPPackage Pack = go.GetComponent<UIIAPPackage>();
                m_UIIAPPackages.Add(Pack);
            }
            for (int i = 0; i < GunPacks2.Count; i++)
            {
                var iap = GunPacks2[i];
                UIIAPPackage uiPack = m_UIIAPPackages[i];
                uiPack.SetView(iap, iap.productID, iap.GetTitle().ToUpper(), iap.GetCurrentPrice(), iap.GetDescription().ToUpper(), true);
                uiPack.SetOpenCallback(() =>
                {
                    OnOpenPack(iap);
                    });
                // Within 1 day, each card is moved to the front in turn, so the order ends up
                // reversed: packs A then B end as B, A.
                if (currentTime.TotalDays < 1)
                {
                    uiPack.transform.SetAsFirstSibling();
                }
            }
        }
        _EnableCooldownOpenPack = true;
    }
    /// <summary>
    /// Fills the gold-for-gems trade cards; the first call builds slots, later calls only rebind
    /// them.
    /// </summary>
    void LoadTradingGold()
    {
        _listTradingGoldPack = GameManager.Instance.GetGameData().GetTradingGoldList();
        if (!_IsInstanceTradingGold)
        {
            _IsInstanceTradingGold = true;
            // Creates Count - 1 copies, so together with a slot already under the parent there is
            // one per trade; with 4 trades it adds 3.
            for (int j = 0; j < _listTradingGoldPack.Count - 1; j++)
            {
                Transform m_TradingGemSlot = Instantiate(m_TradingGoldPrefab, m_TradingGoldParent);
                m_TradingGemSlot.transform.localPosition = new Vector3(0f, 0f, 0f);
                m_TradingGemSlot.transform.localScale = new Vector3(1f, 1f, 1f);
            }
            _IAPExchangeList = new List<IAPExchange>();
            // Every child of the parent is collected, in child order, and linked back to this
            // manager so its button can call OnExchange.
            for (int i = 0; i < m_TradingGoldParent.childCount; i++)
            {
                var Exchange = m_TradingGoldParent.GetChild(i).GetComponent<IAPExchange>();
                Exchange._PopupInAppManager = this;
                _IAPExchangeList.Add(Exchange);
            }
        }
        for (int i = 0; i < _IAPExchangeList.Count; i++)
        {
            {
                var Exchange = _IAPExchangeList[i];
                Exchange._PopupInAppManager = this;
                // Trade i binds to slot i, so the list needs at least as many trades as there are
                // slots, or the index throws.
                TradingGoldPack PackTradingGold = _listTradingGoldPack[i];
                Exchange.SetView(GetSpriteByName(PackTradingGold.spriteName), PackTradingGold.GetTitle().ToUpper(), PackTradingGold.GetGoldEarn(), PackTradingGold.GetGemPrice());
            }
        }
    }
    /// <summary>
    /// Fills the gem purchase cards; the first call creates 5 slots and records the children, later
    /// calls only rebind them.
    /// </summary>
    void LoadTradingGem()
    {
        if (!IsIntanceGem)
        {
            IsIntanceGem = true;
            m_TradingGemDesposits = new List<IAPDesposit>();
            for (int i = 1; i <= 5; i++)
            {
                Transform m_TradingGemSlot = Instantiate(m_TradingGemPrefab, m_TradingGemParent);
                m_TradingGemSlot.transform.localPosition = new Vector3(0f, 0f, 0f);
                m_TradingGemSlot.transform.localScale = new Vector3(1f, 1f, 1f);
            }

            // Children are read from last to first, so list element 0 is the last child under the
            // parent.
            for (int i = m_TradingGemParent.childCount - 1; i >= 0; i--)
            {
                var DesPosit = m_TradingGemParent.GetChild(i).GetComponent<IAPDesposit>();
                m_TradingGemDesposits.Add(DesPosit);
            }
        }
        for (int i = 0; i < m_TradingGemDesposits.Count; i++)
        {
            var DesPosit = m_TradingGemDesposits[i];
            // Slot i shows package ID i + 3; with 5 slots that covers IDs 3 to 7.
            int index = i + 3;
            IAPPackage iap = GameManager.Instance.GetGameData().GetIAPPackByID(index);
            DesPosit.SetIcon(GetSpriteByName(iap.spriteName));
            bool isDouble = iap.isDouble;
            string Price = iap.GetCurrentPrice();
            string SalePrice = Price;
            bool isSale = false;
            int PackId = ProfileManager.Instance.GetMyProfile().GetSaleIdCurrent();
            // Packages flagged as double never switch to a sale; otherwise a match with the active
            // sale replaces iap, keeping Price as the regular price and SalePrice as the sale
            // package's price.
            if (iap.packID == PackId && !isDouble)
            {
                isSale = true;
                iap = GameManager.Instance.GetGameData().GetIAPPackageSaleByID(PackId);
                SalePrice = iap.GetCurrentPrice();
            }
            DesPosit.SetView(iap.GetID(), iap.GetTitle().ToUpper(), Price.ToUpper(), SalePrice.ToUpper(), iap.GetSalePercent(), iap.GetGemEarn(), isDouble, isSale, iap.vipPoint);
        }
    }
    IAPPackage GetPackSaleByID()
    {
        IAPPackage iap = null;
        return iap;
    }
    public void OpenTabPack()
    {
        _Pack.SetActive(true);
        _Gem.SetActive(false);
        _Gold.SetActive(false);
        SetSpriteTab(1, 0, 0);
    }
    public void OpenTabGem()
    {
        _Pack.SetActive(false);
        _Gem.SetActive(true);
        _Gold.SetActive(false);
        SetSpriteTab(0, 0, 1);
    }
    public void OpenTabGold()
    {
        _Pack.SetActive(false);
        _Gem.SetActive(false);
        _Gold.SetActive(true);
        SetSpriteTab(0, 1, 0);
    }
    /// <summary>
    /// Each argument indexes that tab's sprite array, 1 for the active tab and 0 for the others,
    /// and SetNativeSize resizes each button to its new sprite.
    /// </summary>
    void SetSpriteTab(int packstate, int goldstate, int gemstate)
    {
        _btOpenTabPack.GetComponent<Image>().sprite = _SpriteStateTabPack[packstate];
        _btOpenTabGold.GetComponent<Image>().sprite = _SpriteStateTabGold[goldstate];
        _btOpenTabGem.GetComponent<Image>().sprite = _SpriteStateTabGem[gemstate];
        _btOpenTabPack.GetComponent<Image>().SetNativeSize();
        _btOpenTabGold.GetComponent<Image>().SetNativeSize();
        _btOpenTabGem.GetComponent<Image>().SetNativeSize();
    }
    /// <summary>
    /// The loading panel stays up until a loading or purchase event turns it off; callers can skip
    /// it with isOpenLoading false.
    /// </summary>
    public void OnInAPP(string _productID, bool isOpenLoading = true)
    {
        if (isOpenLoading)
            TurnOnLoading();
        ProfileManager.Instance.BuyIAPItem(_productID);
    }
    /// <summary>
    /// Hands this manager to the starter-pack popup, rebuilds its packs, preselects the clicked one
    /// and shows it.
    /// </summary>
    public void OnOpenPack(IAPPackage iap)
    {
        StarterPack starter = GUIManager.Instance.GetUICanvasByID(UIID.IAPStarterPack) as StarterPack;
        starter.SetIAPManager(GetComponent<PopupInAppManager>());
        starter.InitPack();
        starter.SelectPack(iap, true);
        GUIManager.Instance.ShowUIPopup(starter,false);
    }
    /// <summary>
    /// Opens the special-pack popup for one product with its displayed price.
    /// </summary>
    public void OnOpenSpecialPack(string productID, string price)
    {
        PopupSpecialPack popupSpecialPack = GUIManager.Instance.GetUICanvasByID(UIID.SPECIAL_PACK) as PopupSpecialPack;
        popupSpecialPack.Setup(null, productID, price);
        GUIManager.Instance.ShowUIPopup(popupSpecialPack, false);
    }
    /// <summary>
    /// Spends GemPrice gems for GoldEarn gold only when the profile has enough; the gem check comes
    /// first, so a failed trade changes neither balance and shows the gem error message.
    /// </summary>
    public void OnExchange(int GemPrice, int GoldEarn)
    {
        if (ProfileManager.Instance.IsEnoughDiamond(GemPrice))
        {
            ProfileManager.Instance.ConsumeGem(GemPrice, CONSUME_CHANNEL.TRADING_GOLD);
            ProfileManager.Instance.AddGold(GoldEarn,CURRENCY_CHANNEL.IAP);

            PopupRewards Rewards = GUIManager.Instance.GetUICanvasByID(UIID.REWARDS) as PopupRewards;
            Rewards.SetupRewardGold(GoldEarn);
            GUIManager.Instance.ShowUIPopup(Rewards,false);
        }
        else
        {
            PopupMessage PopMessenger = GUIManager.Instance.GetUICanvasByID(UIID.MESSAGE) as PopupMessage;
            PopMessenger.SetupStateErrorGem();
            GUIManager.Instance.ShowUIPopup(PopMessenger, false);
        }
    }
    /// <summary>
    /// Logs the video request, then plays a rewarded video; the reward is only given in
    /// OnVideoSuccess.
    /// </summary>
    public void OnGetGemFree()
    {
        GameManager.Instance.m_AnalyticsManager.LogWatchVideo(VideoRewardType.GET_GEM);
        AdsManager.Instance.ShowRewardVideo(OnVideoSuccess, null);
    }
    /// <summary>
    /// Starts the 5-minute cooldown, stores the view time as a string in "TimeWatchVideoLast" so it
    /// survives restarts, grants 20 gems and shows a confirmation.
    /// </summary>
    void OnVideoSuccess()
    {
        _EnableCooldownFreeGem = true;
        _txtCooldownFreeGem.gameObject.SetActive(true);
        _btGetGemFree.gameObject.SetActive(false);
        dLastView = DateTime.Now;
        PlayerPrefs.SetString("TimeWatchVideoLast", DateTime.Now.ToString());
        ProfileManager.Instance.AddGem(20, CURRENCY_CHANNEL.WATCH_VIDEO);
        PopupMessage popupMessage = GUIManager.Instance.GetUICanvasByID(UIID.MESSAGE) as PopupMessage;
        string strinfo = GameManager.Instance.GetGameTextByID((int)TextID.YOU_RECEIVE) + " 20 " + GameManager.Instance.GetGameTextByID((int)TextID.DIAMOND);
        popupMessage.SetupOKState(GameManager.Instance.GetGameTextByID((int)TextID.CONGRATULATIONS), strinfo);
        popupMessage.SetImage(GameManager.Instance.m_GemIcon);
        popupMessage.SetTextState(2);
        GUIManager.Instance.ShowUIPopup(popupMessage, false);
    }
    /// <summary>
    /// Each time the popup is shown, the free-gem button state is restored from the stored
    /// timestamp; outside the main menu the main button panel is also shown.
    /// </summary>
    private void OnEnable()
    {
        CheckEnableCoolDownWatchVideo();
        if (!GameManager.Instance.GetScenename().Contains("MainMenu"))
        {
            GUIManager.Instance.ShowPanelMainButtons(true);
        }
    }
    /// <summary>
    /// No stored time means the button is available; otherwise it stays hidden until at least 5
    /// minutes have passed since the stored view.
    /// </summary>
    void CheckEnableCoolDownWatchVideo()
    {
        string timeLast = PlayerPrefs.GetString("TimeWatchVideoLast");
        if (timeLast == null || timeLast == string.Empty)
        {
            _EnableCooldownFreeGem = false;
            _btGetGemFree.gameObject.SetActive(true);
            _txtCooldownFreeGem.gameObject.SetActive(false);
        }
        else
        {
            dLastView = DateTime.Parse(timeLast);
            dCurrentView = DateTime.Now;
            if (dCurrentView.Subtract(dLastView).TotalMinutes >= 5)
            {
                _EnableCooldownFreeGem = false;
                _btGetGemFree.gameObject.SetActive(true);
                _txtCooldownFreeGem.gameObject.SetActive(false);
            }
            else
            {
                _EnableCooldownFreeGem = true;
                _btGetGemFree.gameObject.SetActive(false);
                _txtCooldownFreeGem.gameObject.SetActive(true);
            }
        }
    }
    private void Update()
    {
        // Counts down from 300 seconds (5 minutes); after 70 seconds Time is 230 and the text
        // reads "3:50 s". Seconds are not zero-padded, so 245 shows "4:5 s".
        if (_EnableCooldownFreeGem)
        {
            dCurrentView = DateTime.Now;
            TimeSpan dCountTime = dCurrentView.Subtract(dLastView);
            if (dCountTime.TotalMinutes >= 5)
            {
                _EnableCooldownFreeGem = false;
                _btGetGemFree.gameObject.SetActive(true);
                _txtCooldownFreeGem.gameObject.SetActive(false);
            }
            else
            {
                double Time = 300f - dCountTime.TotalSeconds;
                _txtCooldownFreeGem.text = (int)Time / 60 + ":" + (int)Time % 60 + " s";
            }
        }
        // PlayerPrefs are read again every frame, so changes to the stage or start time made
        // elsewhere show up right away.
        if (_EnableCooldownOpenPack)
        {
            checkTimeOpenPack = PlayerPrefs.GetInt("IsCheckTimeOpenPack");
            dOpenPack = DateTime.Parse(PlayerPrefs.GetString("TimeOpenPack"));
            DateTime dtnow = DateTime.Now;
            TimeSpan dCountTime = dtnow.Subtract(dOpenPack);
            if (checkTimeOpenPack == 1)
            {
                // Stage 1 runs for 3 days (259200 seconds) and only updates card 0, which
                // LoadStarterPack bound.
                if (dCountTime.TotalDays < 3)
                {
                    double Time = 259200 - dCountTime.TotalSeconds;
                    String time = Utilss.GetTextCoolDown(Time);
                    (m_UIIAPPackages[0]).UpdateTextCoolDown(time);
                }
            }
            // This check is separate from the stage 1 check; stage 3 counts down 1 day (86400
            // seconds) on every pooled card.
            if (checkTimeOpenPack == 3)
            {
                if (dCountTime.TotalDays < 1)
                {
                    double Time = 86400 - dCountTime.TotalSeconds;
                    String time = Utilss.GetTextCoolDown(Time);
                    for (int i = 0; i < m_UIIAPPackages.Count; i++)
                    {
                        (m_UIIAPPackages[i]).UpdateTextCoolDown(time);
                    }
                }
            }
            else if (checkTimeOpenPack == 2 || checkTimeOpenPack == 4)
            {
                // Stages 2 and 4 count down 5 days (432000 seconds), passing false as the second
                // argument to each card.
                if (dCountTime.TotalDays < 5)
                {
                    double Time = 432000 - dCountTime.TotalSeconds;
                    String time = Utilss.GetTextCoolDown(Time);
                    for (int i = 0; i < m_UIIAPPackages.Count; i++)
                    {
                        (m_UIIAPPackages[i]).UpdateTextCoolDown(time,false);
                    }
                }
            }
        }
    }
    /// <summary>
    /// Plays the click sound, shrinks the target to 0.9 scale over 0.1 s, restores it over 0.1 s,
    /// and only then runs the callback, about 0.2 s after the press.
    /// </summary>
    public void OnButtonHandler(Transform t, UnityAction callback)
    {
        SoundManager.Instance.PlayButtonClick(t.position);
        t.transform.DOScale(new Vector3(0.9f, 0.9f, 1f), 0.1f).OnComplete(() =>
        {
            t.transform.DOScale(new Vector3(1f, 1f, 1f), 0.1F).OnComplete(() =>
            {
                callback();
            });
        });
    }
    /// <summary>
    /// Closes through the base canvas, then removes the main popups through GUIManager.
    /// </summary>
    public override void OnClose()
    {
        base.OnClose();
        GUIManager.Instance.RemoveMainPopups();
    }
    public void TurnOnLoading()
    {
        _LoadingPanel.SetActive(true);
    }
    public void TurnOffLoading()
    {
        _LoadingPanel.SetActive(false);
    }
    /// <summary>
    /// Linear search by sprite name over _SpritePackages; returns the first match, or null when no
    /// sprite has that name.
    /// </summary>
    public Sprite GetSpriteByName(string name)
    {
        for (int i = 0; i < _SpritePackages.Length; i++)
        {
            Sprite sp = _SpritePackages[i];
            if (sp.name == name)
            {
                return sp;
            }
        }
        return null;
    }
}
