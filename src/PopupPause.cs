/*
 * Pause popup for story and trial runs. Setup reads the current level, play mode and profile to
 * fill the level title, the sound, music and vibrate buttons, the control-mode selector, and a
 * mission list with rewards and completion marks. Each toggle handler writes a new value to
 * GameManager or the profile and then redraws only its own button from that stored value. OnClose
 * stores a callback that OnClosed runs after the base close, which unpauses the game, and Setup
 * clears that callback each time the popup is prepared.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System;
using System.Collections.Generic;

public class PopupPause : UICanvas
{
    /// <summary>
    /// Highlight moved over whichever control-mode button is currently selected.
    /// </summary>
    public RectTransform m_ImageSelectedMode;
    /// <summary>
    /// Switched on when Home or Close is pressed, and switched off again by Setup.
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
    /// Index 0 is used when a state equals 1 and index 1 otherwise; the music and vibrate buttons
    /// reuse these same sprites.
    /// </summary>
    public Sprite[] m_ButtonSoundSprites;
    public Sprite[] m_ButtonTouchModeSprites;
    public Sprite[] m_ButtonDragModeSprites;
    /// <summary>
    /// Set by OnClose and run by OnClosed; null means closing does nothing extra.
    /// </summary>
    UnityAction m_ClosedCallback;

    /// <summary>
    /// The mission arrays are indexed in step with the star progress list, so each needs at least
    /// as many entries as that list.
    /// </summary>
    public Text[] m_LabelMissions;
    public GameObject[] m_ImageCompletedMissions;
    public GameObject[] m_Missions;
    /// <summary>
    /// Each entry needs a child 0, shown for a just-finished mission, and a child 1 that holds the
    /// Text with the reward amount.
    /// </summary>
    public Transform[] _StateMissionReward;
    void Awake()
    {
        Init(false);
    }

    public void Setup()
    {
        System.GC.Collect();
        // Cleared so a callback left from an earlier OnClose does not fire if this opening ends
        // another way, such as through OnHome.
        m_ClosedCallback = null;
        UpdateControlModeButton();
        UpdateSoundButton();
        UpdateMusicButton();
        UpdateVibrateButton();

        int currentLevel = GameManager.Instance.GetCurrentLevel();
        PlayMode currentPlayMode = ProfileManager.Instance.GetMyProfile().GetCurrentPlayMode();

        string levelText = string.Empty;
        // Story shows text 86 followed by the level, so level 7 reads as that text plus " 7".
        // Trial shows text 299 alone, and any other mode leaves the label empty.
        if (currentPlayMode == PlayMode.PM_STORY) {
            levelText = GameManager.Instance.GetGameTextByID(86) + " " + currentLevel;
        } else if (currentPlayMode == PlayMode.PM_TRIAL) {
            levelText = GameManager.Instance.GetGameTextByID(299);
        }

        levelText = levelText.ToUpper();

        m_LabelLevel.text = levelText;
        m_OverlayPanel.SetActive(false);

        GameMode gameMode = ProfileManager.Instance.GetMyProfile().GetCurrentGameMode();
        // One entry per mission; a value of 1 marks that mission as done.
        List<int> starStates = ProfileManager.Instance.GetMyProfile().GetStarProgressByLevelAndMode(currentLevel, gameMode);

        for (int i = 0; i < starStates.Count; ++i) {
            // The list position picks the mission: 0 is passed level, 1 is destroy all and 2 is
            // undamaged, and any later index falls back to passed level.
            MissionTargetID missionID = MissionTargetID.PASSED_LEVEL;
            if (i == 1)
                missionID = MissionTargetID.DESTROY_ALL;
            else if (i == 2)
                missionID = MissionTargetID.UNDAMAGED;
            int reward = GameManager.Instance.GetGameData().GetMissionReward(currentLevel, gameMode, missionID);
            // The reward amount is written for every mission, done or not.
            _StateMissionReward[i].GetChild(1).GetComponent<Text>().text = string.Empty + reward;
            int state = starStates[i];
            if (state == 1) {
                m_LabelMissions[i].color = Color.yellow;
                m_ImageCompletedMissions[i].gameObject.SetActive(true);
                // A result of 0 or more means the quest manager reports this mission as just
                // finished. A completed mission that is not just finished keeps whichever reward
                // children were active before.
                int questIndex = ProfileManager.Instance.questManager.IsJustFinished(missionID);
                if (questIndex >= 0)
                {
                    _StateMissionReward[i].GetChild(0).gameObject.SetActive(true);
                    _StateMissionReward[i].GetChild(1).gameObject.SetActive(false);
                }
            } else {
                m_LabelMissions[i].color = Color.white;
                m_ImageCompletedMissions[i].gameObject.SetActive(false);
                _StateMissionReward[i].GetChild(0).gameObject.SetActive(false);
                _StateMissionReward[i].GetChild(1).gameObject.SetActive(true);
            }
        }

        // Missions are switched on here only in story mode; in other modes they keep their current
        // state.
        if (currentPlayMode == PlayMode.PM_STORY) {
            for (int i = 0; i < m_Missions.Length; i++) {
                m_Missions[i].SetActive(true);
            }
        }
    }

    public override void OnClosed()
    {
        // The base close runs first, then the stored callback.
        base.OnClosed();
        if (m_ClosedCallback != null) {
            m_ClosedCallback();
        }
    }

    public void OnHome()
    {
        // The overlay comes up after the home request, and no close callback is set here.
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
        // The overlay is shown right away while the close plays out.
        m_OverlayPanel.SetActive(true);
        SoundManager.Instance.PlayButtonClick(transform.position);
        // Unpausing and SlowDown are deferred until OnClosed, so they happen after the close
        // finishes rather than when the button is pressed.
        m_ClosedCallback = () => {
            GameManager.Instance.SetPauseGame(false);
            GameManager.Instance.SlowDown();
        };
        // In this popup the in-game panel is flagged before the base close starts.
        GUIManager.Instance.GetPanelIngame().SetReadyPause(true);
        base.OnClose();
    }

    public void OnChangeMode()
    {
        int currentMode = ProfileManager.Instance.GetMyProfile().GetSelectedControlMode();
        // Any value other than 1, including 0, switches to 1, and 1 switches to 0.
        if (currentMode == 1)
            currentMode = 0;
        else
            currentMode = 1;
        // The order is profile, then fighter, then button. UpdateControlModeButton reads the mode
        // back from the profile, so the profile must be written first.
        ProfileManager.Instance.GetMyProfile().SetControlMode(currentMode);
        GameManager.Instance.GetPlayer().m_Fighter.SetControlMode((ControlMode)currentMode);
        UpdateControlModeButton();
    }

    void UpdateControlModeButton()
    {
        int currentMode = ProfileManager.Instance.GetMyProfile().GetSelectedControlMode();
        // Mode 0 selects touch and every other value is drawn as drag. The selected button gets
        // sprite 0 and is made non-interactable so it cannot be picked again, and the other button
        // gets sprite 1.
        if (currentMode == 0) {
            m_ImageSelectedMode.position = m_ButtonTouchMode.transform.position;
            m_ButtonDragMode.image.sprite = m_ButtonDragModeSprites[1];
            // SetNativeSize resizes the image to the newly assigned sprite.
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
        // A click plays before the toggle, and a second click plays only if the new state is 1.
        SoundManager.Instance.PlayButtonClick(this.transform.position);
        int current = GameManager.Instance.GetSoundState();
        // Negation flips 1 to -1 and back; a state of 0 would stay 0.
        GameManager.Instance.SetSoundState(-current);
        if (GameManager.Instance.GetSoundState() == 1)
            SoundManager.Instance.PlayButtonClick(this.transform.position);
        UpdateSoundButton();
    }

    public void OnMusic()
    {
        int current = GameManager.Instance.GetMusicState();
        // Uses the same negation toggle as sound, but plays no click.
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
