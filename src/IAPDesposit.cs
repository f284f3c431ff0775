/*
 * Shows one gem pack in the shop and runs its purchase. SetView fills the texts and stores the gem
 * amount, and a button click starts the purchase through the IAP popup. The shared success event
 * then opens the rewards popup with that amount. Every pack listens to the same success and fail
 * events, so the _isBuying flag marks which pack started the purchase and only that one reacts.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class IAPDesposit : MonoBehaviour
{
    public string _ID;
    public Image _Icon;
    public Text _txtTitle;
    public Text _txtValueEarn;
    public Text _txtVipPoint;
    public Text _txtOldPrice;
    public Text _txtOldGemForDouble;
    public GameObject _saleView;
    public GameObject _X2;
    public Button _btBuy;

    string _price = string.Empty;
    string _priceSale = string.Empty;
    /// <summary>
    /// Gems granted on success; SetView has already doubled this when the pack is a double offer.
    /// </summary>
    int _GemEarn;
    bool _IsDouble;
    int _salePercent;
    bool _isSale;

    /// <summary>
    /// Only this pack's own click sets this, so only the pack that started the purchase shows the
    /// reward; it is cleared on success, failure or disable.
    /// </summary>
    bool _isBuying;

    void Start()
    {
        EventManager.StartListening("BuyIAPSuccessPack", OnBuySuccessCallback);
        EventManager.StartListening("BuyIAPFail", OnBuyFailCallback);
        _btBuy.onClick.AddListener(() => { OnButtonHandler(_btBuy, OnIAP); });
    }

    private void OnDisable()
    {
        // Dropping the flag when the shop hides means a success that arrives afterwards shows no
        // reward popup from this pack.
        _isBuying = false;
    }

    public void SetIcon(Sprite s)
    {
        _Icon.sprite = s;
        _Icon.SetNativeSize();
    }

    public void SetView(string id, string title, string price, string priceSale, int percent, int gem, bool isDouble, bool isSale, int vipPoint)
    {
        _ID = id;
        _txtTitle.text = title;
        _price = price;
        _priceSale = priceSale;
        _salePercent = percent;
        _isSale = isSale;
        _GemEarn = gem;
        _IsDouble = isDouble;

        // Double offer: the original amount is shown as the old value and the stored amount is
        // doubled, e.g. gem 100 shows 100 and then +200; the sale badge is hidden.
        if(_IsDouble)
        {
            _X2.SetActive(true);
            _btBuy.transform.GetChild(0).GetComponent<Text>().text = price;
            _txtOldPrice.text = price;
            _txtOldGemForDouble.gameObject.SetActive(true);
            _txtOldGemForDouble.text = _GemEarn.ToString();
            _GemEarn = _GemEarn * 2;

            _saleView.SetActive(false);
        }
        else
        {
            _txtOldGemForDouble.gameObject.SetActive(false);
            _X2.SetActive(false);
            if (isSale)
            {
                _saleView.SetActive(true);
                // The badge's first child shows the percent, e.g. percent 30 gives -30%.
                _saleView.transform.GetChild(0).GetComponent<Text>().text = "-" + percent + "%";
                _txtOldPrice.gameObject.SetActive(true);
                _txtOldPrice.text = price;
                _btBuy.transform.GetChild(0).GetComponent<Text>().text = priceSale;
            }
            else
            {
                _saleView.SetActive(false);
                _txtOldPrice.gameObject.SetActive(false);
                _btBuy.transform.GetChild(0).GetComponent<Text>().text = price;
            }
        }

        _txtValueEarn.text = "+" + _GemEarn;
        // The VIP-point text may be left unassigned; when set it shows the points followed by game
        // text 203 in upper case.
        if (_txtVipPoint != null)
        {
            _txtVipPoint.text = "+" + vipPoint + " " + GameManager.Instance.GetGameTextByID(203).ToUpper();
        }
    }

    void OnIAP()
    {
        _isBuying = true;
        GUIManager.Instance.GetIAPPopup().OnInAPP(_ID, true);
    }

    void OnBuySuccessCallback()
    {
        if (!_isBuying)
            return;

        _isBuying = false;

        int gem = _GemEarn;

        PopupRewards prs = (GUIManager.Instance.GetUICanvasByID(UIID.REWARDS) as PopupRewards);
        prs.SetupRewardGem(gem);
        GUIManager.Instance.ShowUIPopup(prs);
    }

    void OnBuyFailCallback()
    {
        _isBuying = false;
    }

    void OnButtonHandler(Button t, UnityEngine.Events.UnityAction callback)
    {
        SoundManager.Instance.PlayButtonClick(t.transform.position);

        // Click feedback is a sound, then a shrink to 0.9 and back over 0.05 s each, so the
        // purchase starts about 0.1 s after the tap.
        t.transform.DOScale(new Vector3(.9f, .9f, 1f), 0.05f).OnComplete(() => {
            t.transform.DOScale(Vector3.one, 0.05f).OnComplete(() => {

                callback();
            });
        });
    }
}
