/*
 * Shows one gems-for-gold exchange offer. SetView stores the gold amount and gem cost and labels
 * the button with the cost, and a click hands both values to the in-app popup manager's
 * OnExchange.
 */
using UnityEngine;
using UnityEngine.UI;

public class IAPExchange : MonoBehaviour
{
    public Image _Icon;
    public Text _txtTitle;
    public Text _txtValue;
    public Button _btBuy;
    public PopupInAppManager _PopupInAppManager;

    int _GemPrice;
    int _GoldEarn;

    // Use this for initialization
    void Start()
    {
        GUIManager.Instance.AddClickEvent(_btBuy, OnExchange);
    }

    public void SetView(Sprite icon, string title, int goldEarn, int gemprice)
    {
        _Icon.sprite = icon;
        _txtTitle.text = title;
        _txtValue.text = "+" + goldEarn;
        _GoldEarn = goldEarn;
        _GemPrice = gemprice;
        _btBuy.transform.GetChild(0).GetComponent<Text>().text = gemprice.ToString();
    }

    void OnExchange()
    {
        _PopupInAppManager.OnExchange(_GemPrice, _GoldEarn);
    }
}
