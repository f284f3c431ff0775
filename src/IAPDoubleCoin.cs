/*
 * Shows the double-gold offer and starts its purchase from the buy button. After a success event
 * for a purchase it started, it hides itself once the player's profile reports double gold owned.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class IAPDoubleCoin : MonoBehaviour
{
    public string _ID;
    public Text _txtTitle;
    public GameObject _saleView;
    public Button _btBuy;
    /// <summary>
    /// This item's click sets this, so the shared success and fail events only affect the item that
    /// started a purchase.
    /// </summary>
    bool _isBuying;
    // Use this for initialization
    void Start()
    {
        EventManager.StartListening("BuyIAPSuccess", CheckDoubleSucess);
        EventManager.StartListening("BuyIAPFail", CheckDoubleFail);
        _btBuy.onClick.AddListener(() => { OnButtonHandler(_btBuy, OnIAP); });
    }

    void CheckDoubleSucess()
    {
        if (!_isBuying)
            return;
        if (ProfileManager.Instance.GetMyProfile().IsHasDoubleGoldEver())
        {
            gameObject.SetActive(false);
        }
    }

    void CheckDoubleFail()
    {
        if (_isBuying)
        {
            _isBuying = false;
        }
    }

    public void SetView(string id, string title, string price, string priceSale, int percent, bool isSale)
    {
        _isBuying = false;
        _ID = id;
        _txtTitle.text = title;
        // The button's first child shows priceSale and its second the original price; without a
        // sale the second child and the percent badge are hidden, so only priceSale shows.
        _btBuy.transform.GetChild(0).GetComponent<Text>().text = priceSale;
        _btBuy.transform.GetChild(1).GetComponent<Text>().text = price;

        if (!isSale)
        {
            _saleView.SetActive(false);
            _btBuy.transform.GetChild(1).gameObject.SetActive(false);
        }
        else
        {
            _btBuy.transform.GetChild(1).gameObject.SetActive(true);

            _saleView.SetActive(true);
            _saleView.transform.GetChild(0).GetComponent<Text>().text = "-" + percent + "%";
        }
    }

    void OnIAP()
    {
        _isBuying = true;
        GUIManager.Instance.GetIAPPopup().OnInAPP(_ID, true);
    }

    void OnButtonHandler(Button t, UnityEngine.Events.UnityAction callback)
    {
        // A shrink to 0.9 and back, 0.05 s each, runs before the purchase callback.
        t.transform.DOScale(new Vector3(.9f, .9f, 1f), 0.05f).OnComplete(() =>
        {
            t.transform.DOScale(Vector3.one, 0.05f).OnComplete(() =>
            {

                callback();
            });
        });
    }
}
