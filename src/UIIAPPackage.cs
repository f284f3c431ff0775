using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

// One big pack in the shop's pack tab (gun packs and starter packs). Tapping it opens the pack's
// own popup; starter packs also show how long the offer lasts.
public class UIIAPPackage : MonoBehaviour
{
    public string _ID;
    public Text _txtTitle;
    public Text _txtDescription;
    public Text _txtPrice;
    public Text _txtVipPoint;
    public GameObject _saleView;
    public Text _txtSalePercent;
    public GameObject _CoolDownView;
    public Text _txtCoolDown;
    // Shown while a starter window runs, hidden during a daily sale.
    public GameObject _StarterLabel;
    public Button _btOpen;

    private IAPPackage m_Package;
    private UnityAction m_OpenCallback;

    void Start()
    {
        GUIManager.Instance.AddClickEvent(_btOpen, OnOpen);
    }

    public void SetView(IAPPackage iap, string productID, string title, string price, string description, bool isStarterPack)
    {
        m_Package = iap;
        _ID = productID;
        _txtTitle.text = title;
        _txtPrice.text = price;
        _txtDescription.text = description;
        _txtVipPoint.text = "+" + iap.GetVipPoint() + " " + GameManager.Instance.GetGameTextByID(203).ToUpper();
        _saleView.SetActive(iap.isSale);
        _txtSalePercent.text = "-" + iap.GetSalePercent() + "%";
        _CoolDownView.SetActive(isStarterPack);
    }

    public void SetOpenCallback(UnityAction callback)
    {
        m_OpenCallback = callback;
    }

    public void UpdateTextCoolDown(string time, bool isStarterWindow = true)
    {
        _CoolDownView.SetActive(true);
        _txtCoolDown.text = time;
        _StarterLabel.SetActive(isStarterWindow);
    }

    void OnOpen()
    {
        if (m_OpenCallback != null)
        {
            m_OpenCallback();
        }
    }
}
