using UnityEngine;
using UnityEngine.UI;

// Asks whether to leave the game: yes quits the application, no closes the popup.
public class PopupQuitGame : UICanvas
{
    public Button m_ButtonYes;
    public Button m_ButtonNo;

    void Awake()
    {
        Init(false);
        GUIManager.Instance.AddClickEvent(m_ButtonYes, OnYes);
        GUIManager.Instance.AddClickEvent(m_ButtonNo, OnNo);
    }

    public void OnYes()
    {
        ProfileManager.Instance.GetMyProfile().SaveDataToLocal(false);
        Application.Quit();
    }

    public void OnNo()
    {
        OnClose();
    }
}
