using UnityEngine;
using UnityEngine.UI;

// Sound, music and vibration switches of the main menu. A state of 1 is on; a switch flips the
// sign, as the pause popups do.
public class PopupSettings : UICanvas
{
    public Button m_ButtonSound;
    public Button m_ButtonMusic;
    public Button m_ButtonVibrate;
    public Button m_ButtonClose;
    // Shown while the matching setting is off.
    public GameObject m_SoundOff;
    public GameObject m_MusicOff;
    public GameObject m_VibrateOff;

    void Awake()
    {
        Init(false);
        GUIManager.Instance.AddClickEvent(m_ButtonSound, OnSound);
        GUIManager.Instance.AddClickEvent(m_ButtonMusic, OnMusic);
        GUIManager.Instance.AddClickEvent(m_ButtonVibrate, OnVibrate);
        GUIManager.Instance.AddClickEvent(m_ButtonClose, OnClose);
    }

    public void Setup()
    {
        m_SoundOff.SetActive(GameManager.Instance.GetSoundState() != 1);
        m_MusicOff.SetActive(GameManager.Instance.GetMusicState() != 1);
        m_VibrateOff.SetActive(GameManager.Instance.GetVibrateState() != 1);
    }

    public void OnSound()
    {
        GameManager.Instance.SetSoundState(-GameManager.Instance.GetSoundState());
        Setup();
    }

    public void OnMusic()
    {
        GameManager.Instance.SetMusicState(-GameManager.Instance.GetMusicState());
        Setup();
    }

    public void OnVibrate()
    {
        GameManager.Instance.SetVibrateState(-GameManager.Instance.GetVibrateState());
        Setup();
    }
}
