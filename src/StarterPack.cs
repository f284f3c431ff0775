/*
 * Lets the player pick one of four starter IAP packs, see its items and price, and buy it.
 * InitPack builds the pack list once in a fixed order (IDs 9, 1, 10, 11), matching the four pack
 * buttons, the bought badges and the 1-based m_CurrentSelectedPack, so it must run before any
 * selection or buy. Selecting a pack fills the item slots and the buy button through SetupItems.
 * Buying then waits for the "BuyIAPSuccess" or "BuyIAPFail" event. A success notifies the
 * DailySaleMananager given through SetRootManager, refreshes the badges and closes the popup with
 * a shrink animation.
 */
using DG.Tweening;
using Defender;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class StarterPack : UICanvas
{
    public string _ID;
    public int _packID;
    public RectTransform _rtBackground;
    public GameObject _PanelButtonPacks;
    public Text _title;
    public Text _des;
    /// <summary>
    /// Indexed 0 to 3 in the same order as _StarterPackIAPList, and so are the _ImagePackBought
    /// entries.
    /// </summary>
    public Button[] _ButtonPacks;
    public Image[] _ImagePackIcon;
    public Image[] _ImagePackBought;
    public Button _btBuy;
    public Button _btClose;

    /// manager popup
    private PopupInAppManager _PopupInAppManager;

    // packages 4 items
    public List<UIItemPack> m_ListPackages4Item = new List<UIItemPack>();

    // packages 3 items
    public List<UIItemPack> m_ListPackages3Item = new List<UIItemPack>();

    // current item packages
    private List<UIItemPack> m_CurrentPackages = new List<UIItemPack>();

    // item sprites
    public Sprite[] m_ItemSprites;

    // panel 4 items
    public GameObject m_PanelPackage4Items;

    // panel 3 items
    public GameObject m_PanelPackage3Items;

    // current selected pack
    private int m_CurrentSelectedPack = 1;

    // daily sale manager
    private DailySaleMananager _DailySaleMananager;

    // is buying
    private bool _IsBuying;

    // starter pack iaps
    private List<IAPPackage> _StarterPackIAPList;

    private void Awake()
    {
        Init(false);
    }

    /// <summary>
    /// Guards InitPack so the pack list is built only on the first call; later calls only refresh
    /// the bought badges.
    /// </summary>
    private bool _IsInitPack = false;
    // start
    void Start()
    {
        GUIManager.Instance.AddClickEvent(_ButtonPacks[0], SelectPack1, false);
        GUIManager.Instance.AddClickEvent(_ButtonPacks[1], SelectPack2, false);
        GUIManager.Instance.AddClickEvent(_ButtonPacks[2], SelectPack3, false);
        GUIManager.Instance.AddClickEvent(_ButtonPacks[3], SelectPack4, true);			
		GUIManager.Instance.AddClickEvent(_btBuy, OnBuy, false);
		GUIManager.Instance.AddClickEvent(_btClose, OnClose, false);
        // Purchase results arrive as events, not as return values from BuyIAPItem, so OnBuy only
        // records that a purchase is pending.
        EventManager.StartListening("BuyIAPSuccess", OnBuySuccess);
		EventManager.StartListening("BuyIAPFail", OnBuyFail);
    }

    public void InitPack()
    {
        if (!_IsInitPack)
        {
            _IsInitPack = true;
            _StarterPackIAPList = new List<IAPPackage>();
            IAPPackage IAP9 = GameManager.Instance.GetGameData().GetIAPPackByID(9);
            IAPPackage IAP1 = GameManager.Instance.GetGameData().GetIAPPackByID(1);
            IAPPackage IAP10 = GameManager.Instance.GetGameData().GetIAPPackByID(10);
            IAPPackage IAP11 = GameManager.Instance.GetGameData().GetIAPPackByID(11);
            _StarterPackIAPList.Add(IAP9);
            _StarterPackIAPList.Add(IAP1);
            _StarterPackIAPList.Add(IAP10);
            _StarterPackIAPList.Add(IAP11);

        }
        CheckPackBought();
    }

    private void CheckPackBought()
    {
        for (int i = 0; i < _StarterPackIAPList.Count; i++)
        {
            IAPPackage iap = _StarterPackIAPList[i];
            if (ProfileManager.Instance.GetMyProfile().IsBoughtPack(iap.packID))
            {
                _ImagePackBought[i].gameObject.SetActive(true);
            }
            else
            {
                _ImagePackBought[i].gameObject.SetActive(false);
            }
        }
        // Disables the selected pack's button. m_CurrentSelectedPack is 1-based, so its default of
        // 1 maps to _ButtonPacks[0].
        _ButtonPacks[m_CurrentSelectedPack - 1].interactable = false;
    }

    public void SelectPack(IAPPackage iap, bool IsStandAlone = true)
    {		
        // Maps a pack ID to its fixed button position. An ID other than 9, 1, 10 or 11 changes no
        // selection but still sets the layout below.
        if (iap.packID == 9)
        {
            SelectPack1();
        }
        else if (iap.packID == 1)
        {
            SelectPack2();
        }
        else if (iap.packID == 10)
        {
            SelectPack3();
        }
        else if (iap.packID == 11)
        {
            SelectPack4();
        }

        // Standalone mode shows one pack without the selector row and uses a 1200-high background.
        // Otherwise the pack buttons are shown and the background grows to 1365 to fit them.
        if (IsStandAlone)
        {
            _PanelButtonPacks.SetActive(false);
            _rtBackground.sizeDelta = new Vector2(1000f, 1200f);
        }
        else
        {
            _PanelButtonPacks.SetActive(true);
            _rtBackground.sizeDelta = new Vector2(1000f, 1365f);
        }
    }

	private void SelectPack1()
	{
		m_CurrentSelectedPack = 1;
		UpdateStateButton();
        IAPPackage iap = _StarterPackIAPList[0];
        // SetupItems writes the sale price onto the buy label first. If the pack is bought, the
        // branch below overwrites that label with game text 264 and disables the button, so these
        // two steps must stay in this order.
        SetupItems(iap.productID, iap.GetItemPacks(), iap.GetCurrentPrice(), iap.GetSalePrice(), iap.GetTitle(), iap.GetDescription());
        if (ProfileManager.Instance.GetMyProfile().IsBoughtPack(iap.packID))
        {
			_btBuy.interactable = false;
            _btBuy.transform.GetChild(0).GetComponent<Text>().text = GameManager.Instance.GetGameTextByID(264);
        }
		else
		{
            // An unbought pack keeps the sale price label written by SetupItems.
            _btBuy.interactable = true;
		}
	}
	
	/// <summary>
	/// Same steps as SelectPack1 for list index 1; SelectPack3 and SelectPack4 use indexes 2 and 3.
	/// </summary>
	private void SelectPack2()
    {
		m_CurrentSelectedPack = 2;
		UpdateStateButton();
        IAPPackage iap = _StarterPackIAPList[1];
        SetupItems(iap.productID, iap.GetItemPacks(), iap.GetCurrentPrice(), iap.GetSalePrice(), iap.GetTitle(), iap.GetDescription());
        if (ProfileManager.Instance.GetMyProfile().IsBoughtPack(iap.packID))
		{
            _btBuy.interactable = false;
            _btBuy.transform.GetChild(0).GetComponent<Text>().text = GameManager.Instance.GetGameTextByID(264);
        }
        else
		{
            _btBuy.interactable = true;
		}
	}
	
	private void SelectPack3()
	{
		m_CurrentSelectedPack = 3;
		UpdateStateButton();
        IAPPackage iap = _StarterPackIAPList[2];
        SetupItems(iap.productID, iap.GetItemPacks(), iap.GetCurrentPrice(), iap.GetSalePrice(), iap.GetTitle(), iap.GetDescription());
        if (ProfileManager.Instance.GetMyProfile().IsBoughtPack(iap.packID))
		{
            _btBuy.interactable = false;
            _btBuy.transform.GetChild(0).GetComponent<Text>().text = GameManager.Instance.GetGameTextByID(264);
        }
        else
		{
            _btBuy.interactable = true;
		}
	}
	
	private void SelectPack4()
	{
		m_CurrentSelectedPack = 4;
		UpdateStateButton();
        IAPPackage iap = _StarterPackIAPList[3];
        SetupItems(iap.productID, iap.GetItemPacks(), iap.GetCurrentPrice(), iap.GetSalePrice(), iap.GetTitle(), iap.GetDescription());
        if (ProfileManager.Instance.GetMyProfile().IsBoughtPack(iap.packID))
		{
            _btBuy.interactable = false;
            _btBuy.transform.GetChild(0).GetComponent<Text>().text = GameManager.Instance.GetGameTextByID(264);
        }
		else
		{
            _btBuy.interactable = true;
        }
	}
	
	private void UpdateStateButton()
	{
		// Re-enables all four pack buttons, then disables only the selected one so it reads as the
		// current choice.
		for (int i = 0; i < 4; i++)
		{
			_ButtonPacks[i].interactable = true;
		}
		_ButtonPacks[m_CurrentSelectedPack - 1].interactable = false;
	}
	
	private void OnBuySuccess()
	{
		// Success events are ignored unless OnBuy started a purchase here. A purchase made
		// elsewhere therefore neither closes this popup nor notifies the daily sale manager.
		if (!_IsBuying)
		{
			return;
		}
		_IsBuying = false;
        _DailySaleMananager.OnBuyStarterPackSuccess();
        // Refreshes the bought badges before closing so they are current when the popup is shown
        // again.
        CheckPackBought();

        OnClose();
	}

	private void OnBuyFail()
	{
		// Clearing the flag means a later success event is ignored until the player presses buy
		// again.
		_IsBuying = false;
    }
    #region Buy IAP

    public void SetIAPManager(PopupInAppManager iapManager)
    {
        this._PopupInAppManager = iapManager;
    }

    public void SetRootManager(DailySaleMananager _Manager)
    {
        _DailySaleMananager = _Manager;
    }

    public void SetupItems(string productID, List<ItemPackage> itemPacks, string price, string priceSale, string title, string description)
    {
        // The product ID stored here is what OnBuy purchases, so the buy button buys the last pack
        // set up.
        _ID = productID;

        // Child 0 of the buy button gets the sale price and child 1 the regular price.
        _btBuy.transform.GetChild(0).GetComponent<Text>().text = priceSale;
        _btBuy.transform.GetChild(1).GetComponent<Text>().text = price;

        m_CurrentPackages = new List<UIItemPack>();
        // Five item packages use the four-slot panel and four use the three-slot panel. The loop
        // below fills Count minus one slots, so the last item package gets no slot; for example, 5
        // packages fill slots 0 to 3. Any other count leaves both panels unchanged and the slot
        // list empty.
        if (itemPacks.Count == 5)
        {
            m_PanelPackage4Items.SetActive(true);
            m_PanelPackage3Items.SetActive(false);
            m_CurrentPackages = m_ListPackages4Item;
        }
        else if (itemPacks.Count == 4)
        {
            m_PanelPackage4Items.SetActive(false);
            m_PanelPackage3Items.SetActive(true);
            m_CurrentPackages = m_ListPackages3Item;
        }

        for (int j = 0; j < itemPacks.Count - 1; j++)
        {
            ItemPackage itemPack = itemPacks[j];
            UIItemPack pack = m_CurrentPackages[j];
            // The default label is the amount, so 500 becomes "+500". Remove-ads shows game text
            // 124 instead, and permanent reselect shows no text.
            string text = "+" + itemPack.GetAmount();
            if (itemPack.item == Item.REMOVE_ADS)
            {
                text = GameManager.Instance.GetGameTextByID(124);
            }
            if (itemPack.item == Item.PERMANENT_RESELECT)
            {
                text = string.Empty;
            }
            Color itemColor = GameManager.Instance.GetGameData().GetItemColor(itemPack.item);
            pack.Setup(GetItemSpriteByID(itemPack.item), text, itemColor);

            // Gold and gem icons are enlarged to 1.7 and centred. Permanent double gold is also
            // 1.7 but with its pivot lowered to 0.4 in y. Every other item is reset to scale 1 and
            // a centre pivot, since the same slots are reused between packs.
            if (itemPack.item == Item.GOLD || itemPack.item == Item.GEM)
            {
                pack.SetScaleImage(new Vector3(1.7f, 1.7f, 1f));
                pack.SetImagePivot(new Vector2(0.5f, 0.5f));
            }
            else if (itemPack.item == Item.PERMANENT_DOUBLE_GOLD)
            {
                pack.SetScaleImage(new Vector3(1.7f, 1.7f, 1f));
                pack.SetImagePivot(new Vector2(0.5f, 0.4f));
            }
            else
            {
                pack.SetScaleImage(new Vector3(1f, 1f, 1f));
                pack.SetImagePivot(new Vector2(0.5f, 0.5f));
            }
        }
        _title.text = title;
        _des.text = description;
    }
    #endregion

    // get item sprite by ID
    public Sprite GetItemSpriteByID(Item it)
    {
        // Casts the enum to an index, so m_ItemSprites must be ordered by the Item values and hold
        // an entry for each value used.
        return m_ItemSprites[(int)it];
    }

    // enable
    void OnEnable()
    {
        // Each time the popup is enabled, its content pops from scale 0 to full size over 0.3 s.
        m_Content.localScale = Vector3.zero;
        m_Content.transform.DOScale(new Vector3(1f, 1f, 1f), 0.3f);

        // Cleared here so a popup closed earlier counts as open again once re-enabled.
        IsClosing = false;
    }

    // buy
    private void OnBuy()
    {
        // Set before the request so the following success or fail event can be matched to this
        // purchase.
        _IsBuying = true;
        ProfileManager.Instance.BuyIAPItem(this._ID);
    }

    // close
    public override void OnClose()
    {
        if (_DailySaleMananager != null)
        {
            // Lets the daily sale manager react to the close before the animation starts; this is
            // skipped when no manager was set through SetRootManager.
            _DailySaleMananager.CheckerStarterPack();
        }
        // The base close runs only after the 0.25 s shrink finishes, so the content stays visible
        // while it animates.
        m_Content.DOScale(new Vector3(0f, 0f, 1f), 0.25f).OnComplete(() => {
                base.OnClose();
                                            });
    }
}
