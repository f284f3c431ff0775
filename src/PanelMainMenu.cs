using UnityEngine;
using UnityEngine.UI;

// The main menu: the campaign map with its level buttons, the play mode selector and the play
// button. The map scrolls sideways to keep the selected level in view.
public class PanelMainMenu : UICanvas
{
    public LevelActiveManager m_LevelActiveManager;
    public UISelectPlayModeController _UISelectPlayModeController;
    // The map content that holds the level buttons.
    public RectTransform m_MapContent;
    // The player's ship marker beside the furthest unlocked level.
    public RectTransform m_Avatar;
    public RectTransform m_SelectedEffect;
    public RectTransform m_SelectedBossEffect;
    public Button m_ButtonPlay;

    private UILevelInfo m_LevelCurrent;

    void Awake()
    {
        Init(false);
        // A difficulty chosen in the mode selector or the map details changes the stars shown.
        EventManager.StartListening("UpdateGameMode", OnUpdateGameMode);
    }

    void Start()
    {
        GUIManager.Instance.AddClickEvent(m_ButtonPlay, OnPlay);
    }

    public void UpdateView(float viewX)
    {
        m_MapContent.anchoredPosition = new Vector2(viewX, m_MapContent.anchoredPosition.y);
    }

    public void SetGameModeMax(int modeMax)
    {
        _UISelectPlayModeController.SetGameModeMax(modeMax);
    }

    public void ChangeViewGameModeByLevel()
    {
        _UISelectPlayModeController.UpdateViewByGameMode();
    }

    // Only one level is selected at a time: the previous one goes back to its unselected look.
    public void SetLevelCurrent(UILevelInfo level)
    {
        if (m_LevelCurrent != null && m_LevelCurrent != level)
        {
            m_LevelCurrent.OnCancleSelect();
        }
        m_LevelCurrent = level;
    }

    public void SetSelectedEffect(Transform target, bool isBoss)
    {
        m_SelectedEffect.gameObject.SetActive(!isBoss);
        m_SelectedBossEffect.gameObject.SetActive(isBoss);
        m_SelectedEffect.position = target.position;
        m_SelectedBossEffect.position = target.position;
    }

    public void SetAvatarPosition(Vector2 position)
    {
        m_Avatar.anchoredPosition = position;
    }

    void OnUpdateGameMode()
    {
        if (m_LevelCurrent != null)
        {
            m_LevelCurrent.UpdateStarByGameMode();
        }
        ChangeViewGameModeByLevel();
    }

    // Opens the map details for the selected level in the current play mode.
    public void OnPlay()
    {
        PopupMapDetails popup = GUIManager.Instance.GetUICanvasByID(UIID.MAP_DETAILS) as PopupMapDetails;
        popup.Setup();
        GUIManager.Instance.ShowUIPopup(popup, true);
    }
}
