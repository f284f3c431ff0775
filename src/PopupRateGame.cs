using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

// Asks the player to rate the game. Either answer closes the popup and runs the caller's next
// step; rating sets "Rate_Game" so the result popups never ask again.
public class PopupRateGame : UICanvas
{
    public Button m_ButtonRate;
    public Button m_ButtonLater;

    private UnityAction m_Callback;

    void Awake()
    {
        Init(false);
        GUIManager.Instance.AddClickEvent(m_ButtonRate, OnRate);
        GUIManager.Instance.AddClickEvent(m_ButtonLater, OnLater);
    }

    public void SetCallback(UnityAction callback)
    {
        m_Callback = callback;
    }

    public void OnRate()
    {
        PlayerPrefs.SetInt("Rate_Game", 1);
        Debug.Log("Rate game");
        Finish();
    }

    public void OnLater()
    {
        Finish();
    }

    void Finish()
    {
        UnityAction callback = m_Callback;
        m_Callback = null;
        OnClose();
        if (callback != null)
        {
            callback();
        }
    }
}
