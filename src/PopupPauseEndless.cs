/*
 * Pause popup for endless and trial runs, built like PopupPause but without the mission list.
 * Setup fills the title from the play mode, redraws the sound, music, vibrate and control-mode
 * buttons from stored values, and hides the overlay. Each toggle handler writes a new value to
 * GameManager or the profile, then redraws that one button from the stored value. OnClose stores a
 * callback that OnClosed runs after the base close, which unpauses the game and calls SlowDown,
 * and Setup clears it each time.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System;

public class PopupPauseEndless : UICanvas
{
    /// <summary>
    /// Highlight placed over the selected control-mode button.
    /// </summary>
    public RectTransform m_ImageSelectedMode;
    /// <summary>
    /// Shown when Home or Close is pressed, and hidden by Setup.
    /// </summary>
    public GameObject m_OverlayPanel;
    public Button m_ButtonTouchMode;
    public Button m_ButtonDragMode;
    public Button m_ButtonSound;
    public Button m_ButtonMusic;
    public Button m_ButtonVibrate;
    public Text m_LabelLevel;
    public Text m_LabelSound;
    public Text m_LabelMusic;
    public Text m_LabelSelectControl;
    public Text m_LabelTitle;
    /// <summary>
    /// Index 0 is used when a state is 1 and index 1 otherwise; music and vibrate reuse these
    /// sprites.
    /// </summary>
    public Sprite[] m_ButtonSoundSprites;
    public Sprite[] m_ButtonTouchModeSprites;
    public Sprite[] m_ButtonDragModeSprites;
    /// <summary>
    /// Set by OnClose, run by OnClosed and cleared in Setup.
    /// </summary>
    UnityAction m_ClosedCallback;

    void Awake()
    {
        Init(false);
    }

    public void Setup()
    {
        System.GC.Collect();
        // Clearing keeps a callback from an earlier close from firing when the popup later ends
        // through OnHome.
        m_ClosedCallback = null;
        UpdateControlModeButton();
        UpdateSoundButton();
        UpdateMusicButton();
        UpdateVibrateButton();

        int currentLevel = GameManager.Instance.GetCurrentLevel();
        PlayMode currentPlayMode = ProfileManager.Instance.GetMyProfile().GetCurrentPlayMode();

        string levelText = string.Empty;
        // Endless uses text 163 and trial uses text 299; any other mode gives an empty title.
        if (currentPlayMode == PlayMode.PM_ENDLESS) {
            levelText = GameManager.Instance.GetGameTextByID(163);
        } else if (currentPlayMode == PlayMode.PM_TRIAL) {
            levelText = GameManager.Instance.GetGameTextByID(299);
        }

        levelText = levelText.ToUpper();

        m_LabelLevel.text = levelText;
        m_OverlayPanel.SetActive(false);
    }

    public override void OnClosed()
    {
        // The callback runs only after the base close has done its own work.
        base.OnClosed();
        if (m_ClosedCallback != null) {
            m_ClosedCallback();
        }
    }

    public void OnHome()
    {
        SoundManager.Instance.PlayButtonClick(transform.position);
        GameManager.Instance.OnHome();
        m_OverlayPanel.SetActive(true);
    }

    public void OnReusme()
    {
        // Resume shares the close path.
        OnClose();
    }

    public override void OnClose()
    {
        m_OverlayPanel.SetActive(true);
        SoundManager.Instance.PlayButtonClick(transform.position);
        // Unpausing waits for OnClosed instead of happening on the press.
        m_ClosedCallback = () => {
            GameManager.Instance.SetPauseGame(false);
            GameManager.Instance.SlowDown();
        };
        base.OnClose();
        // Unlike PopupPause, this popup flags the in-game panel after the base close call.
        GUIManager.Instance.GetPanelIngame().SetReadyPause(true);
    }

    public void OnChangeMode()
    {
        int currentMode = ProfileManager.Instance.GetMyProfile().GetSelectedControlMode();
        // Anything but 1 becomes 1, and 1 becomes 0.
        if (currentMode == 1)
            currentMode = 0;
        else
            currentMode = 1;
        // The profile is written first because UpdateControlModeButton reads the mode back from
        // it.
        ProfileManager.Instance.GetMyProfile().SetControlMode(currentMode);
        GameManager.Instance.GetPlayer().m_Fighter.SetControlMode((ControlMode)currentMode);
        UpdateControlModeButton();
    }

    void UpdateControlModeButton()
    {
        int currentMode = ProfileManager.Instance.GetMyProfile().GetSelectedControlMode();
        // 0 is touch and every other value is drawn as drag. The selected button is disabled and
        // the other is enabled.
        if (currentMode == 0) {
            m_ImageSelectedMode.position = m_ButtonTouchMode.transform.position;
            m_ButtonDragMode.image.sprite = m_ButtonDragModeSprites[1];
            m_ButtonDragMode.image.SetNativeSize();
            m_ButtonTouchMode.image.sprite = m_ButtonTouchModeSprites[0];
            m_ButtonTouchMode.image.SetNativeSize();
            m_ButtonTouchMode.interactable = false;
            m_ButtonDragMode.interactable = true;
        } else {
            m_ImageSelectedMode.position = m_ButtonDragMode.transform.position;
            m_ButtonDragMode.image.sprite = m_ButtonDragModeSprites[0];
            m_ButtonDragMode.image.SetNativeSize();
            m_ButtonTouchMode.image.sprite = m_ButtonTouchModeSprites[1];
            m_ButtonTouchMode.image.SetNativeSize();
            m_ButtonTouchMode.interactable = true;
            m_ButtonDragMode.interactable = false;
        }
    }

    public void OnSound()
    {
        SoundManager.Instance.PlayButtonClick(this.transform.position);
        int current = GameManager.Instance.GetSoundState();
        // Negation flips 1 and -1; 0 would stay 0.
        GameManager.Instance.SetSoundState(-current);
        // Only a new state of 1 gets the second click.
        if (GameManager.Instance.GetSoundState() == 1)
            SoundManager.Instance.PlayButtonClick(this.transform.position);
        UpdateSoundButton();
    }

    public void OnMusic()
    {
        int current = GameManager.Instance.GetMusicState();
        // Toggles by negation, then redraws from the stored value.
        GameManager.Instance.SetMusicState(-current);
        UpdateMusicButton();
    }

    public void OnVibrate()
    {
        int current = GameManager.Instance.GetVibrateState();
        GameManager.Instance.SetVibrateState(-current);
        UpdateVibrateButton();
    }

    void UpdateSoundButton()
    {
        int current = GameManager.Instance.GetSoundState();
        if (current == 1)
            m_ButtonSound.image.sprite = m_ButtonSoundSprites[0];
        else
            m_ButtonSound.image.sprite = m_ButtonSoundSprites[1];
    }

    void UpdateMusicButton()
    {
        int current = GameManager.Instance.GetMusicState();
        if (current == 1)
            m_ButtonMusic.image.sprite = m_ButtonSoundSprites[0];
        else
            m_ButtonMusic.image.sprite = m_ButtonSoundSprites[1];
    }

    void UpdateVibrateButton()
    {
        int current = GameManager.Instance.GetVibrateState();
        if (current == 1)
            m_ButtonVibrate.image.sprite = m_ButtonSoundSprites[0];
        else
            m_ButtonVibrate.image.sprite = m_ButtonSoundSprites[1];
    }
}
