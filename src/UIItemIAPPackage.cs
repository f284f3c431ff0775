using UnityEngine;
using UnityEngine.UI;

// One item pack in the shop (spin tickets, boxes). On sale the button shows the sale price and
// the regular price is shown struck out beside the sale badge.
public class UIItemIAPPackage : MonoBehaviour
{
    public string _ID;
    public Image _Icon;
    public Text _txtTitle;
    public Text _txtInfo;
    public Text _txtPrice;
    public Text _txtOldPrice;
    public Text _txtVipPoint;
    public GameObject _saleView;
    public Text _txtSalePercent;
    public Button _btBuy;

    void Start()
    {
        GUIManager.Instance.AddClickEvent(_btBuy, OnIAP);
    }

    public void Setup(string productID, string title, string info, string price, bool isSale, string salePrice, int salePercent, int vipPoint)
    {
        _ID = productID;
        _txtTitle.text = title;
        _txtInfo.text = info;
        _saleView.SetActive(isSale);
        _txtOldPrice.gameObject.SetActive(isSale);
        if (isSale)
        {
            _txtPrice.text = salePrice;
            _txtOldPrice.text = price;
            _txtSalePercent.text = "-" + salePercent + "%";
        }
        else
        {
            _txtPrice.text = price;
        }
        _txtVipPoint.text = "+" + vipPoint + " " + GameManager.Instance.GetGameTextByID(203).ToUpper();
    }

    public void SetImage(Sprite sprite)
    {
        _Icon.sprite = sprite;
        _Icon.SetNativeSize();
    }

    void OnIAP()
    {
        GUIManager.Instance.GetIAPPopup().OnInAPP(_ID, true);
    }
}
