/*
 * Drives a message popup whose title, text, image and two buttons are filled by one of the setup
 * methods before a caller shows it through GUIManager. Each setup stores actions for the left
 * button, the right button and closing. OnLeft and OnRight close the popup and then run their
 * action, and OnClosed runs the close action. For not-enough-currency errors the right button
 * routes to the gold or gem shop, choosing the route from the canvas recorded by SetUICanvas.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class PopupMessage : UICanvas
{
    public Text m_LabelTitle;
    public Text m_LabelMessage;
    public Text m_LabelLeftButton;
    public Text m_LabelRightButton;

    public Color m_Gold;
    public Color m_Red;
    public Color m_White;


    /// <summary>
    /// Canvas the popup was opened from; the shop handlers test its type to pick which switch event
    /// to fire.
    /// </summary>
    private UICanvas _UICanvasBefore;
    private UICanvas _UICanvasAfter;

    public Image m_Image;
    public Button m_LeftButton;
    public Button m_RightButton;

    /// <summary>
    /// Each action may be null and is then skipped.
    /// </summary>
    public UnityAction m_OnRightCallback;
    public UnityAction m_OnLeftCallback;
	public UnityAction m_ClosedCallback;

    // Named text states for SetTextState.
    public static class SpecialOption
    {
        public const int ERROR = 3;
    }

    void Awake()
    {
        Init(false);
    }

    public void SetUICanvas(UICanvas _IDBefore, UICanvas _IDAfter)
    {
        _UICanvasBefore = _IDBefore;
        _UICanvasAfter = _IDAfter;
    }

    /// <summary>
    /// Only title, message and the right-button action are set here; labels, button visibility,
    /// image and the other actions keep their previous state.
    /// </summary>
    public void Setup(string title, string message, UnityAction okCallback, UnityAction noCallback, UnityAction closedCallback)
    {
        m_LabelTitle.text = title;
        m_LabelMessage.text = message;
        m_OnRightCallback = okCallback;
    }

    /// <summary>
    /// Single-button form: only the left button shows, labelled with game text 84, and it carries
    /// no action. The closed callback run from OnClosed is therefore what reacts to dismissal. The
    /// message color is left as is, and ShowPopupError sets it afterwards.
    /// </summary>
    public void SetupOKState(string title, string message, UnityAction closedCallback = null)
    {
		m_Image.gameObject.SetActive(true);
        m_LabelTitle.text = title;
        m_LabelMessage.text = message;
        m_LabelLeftButton.text = GameManager.Instance.GetGameTextByID(84);
        m_ClosedCallback = closedCallback;
        m_OnLeftCallback = null;

        m_LeftButton.gameObject.SetActive(true);
        m_RightButton.gameObject.SetActive(false);
    }

    public void Setup2ButtonState(string title, string message, string leftButtonText, string rightButtonText, UnityAction leftCallback, UnityAction rightCallback)
    {
		m_Image.gameObject.SetActive(true);
        m_LabelTitle.text = title;
        m_LabelMessage.text = message;
        m_LabelLeftButton.text = leftButtonText;
        m_LabelRightButton.text = rightButtonText;

        m_LeftButton.gameObject.SetActive(true);
        m_RightButton.gameObject.SetActive(true);

        m_OnLeftCallback = leftCallback;
        m_ClosedCallback = null;
        m_OnRightCallback = rightCallback;
    }

    /// <summary>
    /// Shares texts and labels with SetupStateErrorGem and differs only in routing the right button
    /// to the gold shop. White is forced because other states may have left the message gold or
    /// red.
    /// </summary>
    public void SetupStateErrorMoney()
    {
        m_Image.gameObject.SetActive(false);
        m_LabelTitle.text = GameManager.Instance.GetGameTextByID(102);
        m_LabelMessage.text = GameManager.Instance.GetGameTextByID(104);
        m_LabelMessage.color = m_White;
        m_LabelLeftButton.text = GameManager.Instance.GetGameTextByID(63);
        m_LabelRightButton.text = GameManager.Instance.GetGameTextByID(101);
        m_LeftButton.gameObject.SetActive(true);
        m_RightButton.gameObject.SetActive(true);
        m_OnLeftCallback = null;
        m_OnRightCallback = OnShowShop;
        m_ClosedCallback = null;
    }

    public void SetupStateErrorGem()
    {
        m_Image.gameObject.SetActive(false);
        m_LabelTitle.text = GameManager.Instance.GetGameTextByID(102);
        m_LabelMessage.text = GameManager.Instance.GetGameTextByID(104);
        m_LabelMessage.color = m_White;
        m_LabelLeftButton.text = GameManager.Instance.GetGameTextByID(63);
        m_LabelRightButton.text = GameManager.Instance.GetGameTextByID(101);
        m_LeftButton.gameObject.SetActive(true);
        m_RightButton.gameObject.SetActive(true);
        m_OnLeftCallback = null;
        m_OnRightCallback = OnShowShopGem;
        m_ClosedCallback = null;
    }

    public void SetImage(Sprite sp)
    {
        m_Image.sprite = sp;
    }

	/// <summary>
	/// Resizes the image on both axes while keeping its current anchors.
	/// </summary>
	public void SetImageSize(float x , float y){
		m_Image.rectTransform.SetSizeWithCurrentAnchors (RectTransform.Axis.Horizontal, x);
		m_Image.rectTransform.SetSizeWithCurrentAnchors (RectTransform.Axis.Vertical, y);
	}

    /// <summary>
    /// 1 white, 2 gold, 3 red (SpecialOption.ERROR); any other value leaves the color unchanged.
    /// </summary>
    public void SetTextState(int state)
    {
        switch (state)
        {
            case 1 : m_LabelMessage.color = m_White; break;
            case 2 : m_LabelMessage.color = m_Gold; break;
            case 3 : m_LabelMessage.color = m_Red; break;
        }
    }

    #region Action Sheet

    /// <summary>
    /// Each "as" test is true only when the recorded canvas is that type. A card, shop or
    /// skill-upgrade origin fires that screen's switch event; any other origin, including none,
    /// opens the in-app popup on its gold tab.
    /// </summary>
    public void OnShowShop()
    {
        SoundManager.Instance.PlayButtonClick(transform.position);
        var i = GUIManager.Instance.GetUICanvasByID(UIID.InApp) as PopupInAppManager;
        if (_UICanvasBefore as PopupCard)
        {
            EventManager.TriggerEvent("SwitchCardToIAPGold");
        }
        else if (_UICanvasBefore as PanelShop)
        {
            EventManager.TriggerEvent("SwitchUpgradeToIAPGold");
        }
        else if (_UICanvasBefore as PopupUpgradeSkill){
            EventManager.TriggerEvent("SwitchUpgradeSkillToIAPGold");
        }
        else 
        {
            i.Setup();
            GUIManager.Instance.ShowUIPopup(i, true);
            i.OpenTabGold();
        }
    }

    public void OnShowShopGem()
    {
        SoundManager.Instance.PlayButtonClick(transform.position);
        var i = GUIManager.Instance.GetUICanvasByID(UIID.InApp) as PopupInAppManager;
       
        if (_UICanvasBefore as PopupCard)
        {
            EventManager.TriggerEvent("SwitchCardToIAPGem");
        }
        else if (_UICanvasBefore as PanelShop)
        {
            EventManager.TriggerEvent("SwitchUpgradeToIAPGem");
        }
        else if (_UICanvasBefore as PopupUpgradeSkill){
            EventManager.TriggerEvent("SwitchUpgradeSkillToIAPGem");
        }
        else
        {
            i.Setup();
            GUIManager.Instance.ShowUIPopup(i, true);
            i.OpenTabGem();
        }
    }

    /// <summary>
    /// Closes first and then runs the right action; unlike OnLeft it keeps the recorded canvases.
    /// </summary>
    public void OnRight()
    {
        SoundManager.Instance.PlayButtonClick(transform.position);
        OnClose();

        if (m_OnRightCallback != null)
        {
            m_OnRightCallback();
        }
    }

    /// <summary>
    /// Clearing the canvases means a later shop route without a new SetUICanvas falls through to
    /// the in-app popup.
    /// </summary>
    public void OnLeft()
    {
        SoundManager.Instance.PlayButtonClick(transform.position);
        SetUICanvas(null, null);

        OnClose();

        if (m_OnLeftCallback != null)
        {
            m_OnLeftCallback();
        }
    }

    #endregion

    /// <summary>
    /// After the base close handling, runs the close action; in the OK state this is the only
    /// action tied to dismissal.
    /// </summary>
    public override void OnClosed()
    {
        base.OnClosed();
        if (m_ClosedCallback != null)
            m_ClosedCallback();
 
    }
}
