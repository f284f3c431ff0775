using UnityEngine;
using UnityEngine.UI;

// Shown before a campaign level when both ships are below the level's suggested levels. The
// player can go to the upgrade shop or play anyway.
public class PopupUpgradeRemind : UICanvas
{
    public Text m_LabelTitle;
    public Text m_LabelMainShip;
    public Text m_LabelSubShip;
    public Button m_ButtonUpgrade;
    public Button m_ButtonPlay;
    public Button m_ButtonClose;

    void Awake()
    {
        Init(false);
        GUIManager.Instance.AddClickEvent(m_ButtonUpgrade, OnUpgrade);
        GUIManager.Instance.AddClickEvent(m_ButtonPlay, OnPlay);
        GUIManager.Instance.AddClickEvent(m_ButtonClose, OnClose);
    }

    public void Setup(int level)
    {
        LevelCondition lc = GameManager.Instance.GetGameData().GetLevelCondition(level);
        PlayerProfile profile = ProfileManager.Instance.GetMyProfile();
        m_LabelTitle.text = GameManager.Instance.GetGameTextByID(86).ToUpper() + " " + level;
        m_LabelMainShip.text = profile.GetCurrentPartLevel(PartType.MAIN) + "/" + lc.mainShipLevel;
        m_LabelSubShip.text = profile.GetCurrentPartLevel(PartType.SUB) + "/" + lc.subShipLevel;
    }

    public void OnUpgrade()
    {
        OnClose();
        PanelShop shop = GUIManager.Instance.GetUICanvasByID(UIID.UPGRADE) as PanelShop;
        shop.Setup();
        GUIManager.Instance.ShowUIPopup(shop, true);
    }

    // The map details popup starts the level on "PlayLevel".
    public void OnPlay()
    {
        OnClose();
        EventManager.TriggerEvent("PlayLevel");
    }
}
