/*
 * PvP quit prompt: Awake wires Quit to destroy PhotonEndlessPvPManager.Instance and return home,
 * and wires Resume to close the popup.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class PopupPvPConfirmQuit : UICanvas
{
    public Button m_ButtonQuit;
    public Button m_ButtonResume;


    void Awake()
    {
        Init(false);
        GUIManager.Instance.AddClickEvent(m_ButtonQuit, OnHome);
        GUIManager.Instance.AddClickEvent(m_ButtonResume, OnResume);
    }

    void OnHome()
    {
        Destroy(PhotonEndlessPvPManager.Instance);
        GameManager.Instance.OnHome();
    }

    void OnResume()
    {
        OnClose();
    }
}
