/*
 * Runs a mode-select screen with four tabs (campaign, endless, PvP, boss event) and three
 * difficulty buttons (normal, hard, crazy). A tab click hides every panel, re-enables all tabs,
 * then disables and highlights the chosen tab, shows its panel and stores the play mode in the
 * profile; PvP and boss event first check a level gate. OnEnable restores the tab from the stored
 * play mode. _modeMaxCurrent, set through SetGameModeMax, caps which difficulty can be picked and
 * picks each button's sprite. A refused difficulty shows an uppercased warning that fades in,
 * holds, then fades out.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.Events;

public class UISelectPlayModeController : MonoBehaviour
{
	[Header("UI Select Mode ")]
	public Button _ButtonCampaign;
	public Button _ButtonEndless;
	public Button _ButtonPvP;
	public Button _ButtonBossEvent;
	public GameObject _PanelUIButtonCampaignMode;
	public GameObject _PanelCampaign;
	public GameObject _PanelEndless;
	public GameObject _PanelPvP;
	public GameObject _PanelBossEvent;
	/// <summary>
	/// Index 0 colours an unselected tab label and index 1 the selected one, so at least two
	/// entries are needed.
	/// </summary>
	public Color[] _ColorTextMode;

	[Header(" UI Select Camapaign Mode ")]
	public Button _ButtonNormalMode;
	public Button _ButtonHardMode;
	public Button _ButtonCrazyMode;
	/// <summary>
	/// In each sprite array, index 1 marks the selected difficulty, index 2 one above
	/// _modeMaxCurrent, and index 0 any other.
	/// </summary>
	public Sprite[] _SpriteNormalMode;
	public Sprite[] _SpriteHardMode;
	public Sprite[] _SpriteCrazyMode;
	// Warning
	public GameObject _PanelWarning;
	public Text _LabelWarning;

	/// <summary>
	/// Highest difficulty allowed, 1 to 3; at the default 0, OnModeSelect refuses every difficulty.
	/// </summary>
	public int _modeMaxCurrent = 0;
	void Start()
	{
		GUIManager.Instance.AddClickEvent(_ButtonCampaign, OnChangeToCampaignMode);
		GUIManager.Instance.AddClickEvent(_ButtonEndless, OnChangeToEndlessMode);
		GUIManager.Instance.AddClickEvent(_ButtonPvP, OnChangeToPvPMode);
		GUIManager.Instance.AddClickEvent(_ButtonBossEvent, OnChangeBossEventMode);

		// The numbers 1, 2 and 3 match the branches in OnModeSelect and the scale of
		// _modeMaxCurrent.
		_ButtonNormalMode.onClick.AddListener (delegate() {
			OnModeSelect (1);
		});

		_ButtonHardMode.onClick.AddListener (delegate() {
			OnModeSelect (2);
		});

		_ButtonCrazyMode.onClick.AddListener (delegate() {
			OnModeSelect (3);
		});
	}
	void OnEnable(){
		UpdatePlayModeState ();
	}
	public void SetGameModeMax(int _modeMax){
		_modeMaxCurrent = _modeMax;
	}
	/// <summary>
	/// If the level's stored mode is none of the three, neither the widths nor the sprites change.
	/// </summary>
	public void UpdateViewByGameMode(){
		int lvSelected = ProfileManager.Instance.GetMyProfile ().GetSelectedLevel ();
		GameMode _gm = ProfileManager.Instance.GetMyProfile ().GetSelectedGameModeByLevel (lvSelected);
		if (_gm == GameMode.NORMAL) {
			OnUpdateGameMode (GameMode.NORMAL);
			NormalMode ();
		} else if (_gm == GameMode.HARD) {
			OnUpdateGameMode (GameMode.HARD);
			HardMode ();
		} else if (_gm == GameMode.CRAZY) {
			OnUpdateGameMode (GameMode.CRAZY);
			CrazyMode ();
		}
	}


	/// <summary>
	/// With _modeMaxCurrent at 2, hard shows sprite 0 and crazy sprite 2; a value outside 1 to 3
	/// leaves both unchanged.
	/// </summary>
	public void NormalMode(){
		_ButtonNormalMode.GetComponent<Image> ().sprite = _SpriteNormalMode [1];
		if (_modeMaxCurrent == 1) {
			_ButtonHardMode.GetComponent<Image> ().sprite = _SpriteHardMode [2];
			_ButtonCrazyMode.GetComponent<Image> ().sprite = _SpriteCrazyMode [2];
		} else if (_modeMaxCurrent == 2) {
			_ButtonHardMode.GetComponent<Image> ().sprite = _SpriteHardMode [0];
			_ButtonCrazyMode.GetComponent<Image> ().sprite = _SpriteCrazyMode [2];
		} else if (_modeMaxCurrent == 3) {
			_ButtonHardMode.GetComponent<Image> ().sprite = _SpriteHardMode [0];
			_ButtonCrazyMode.GetComponent<Image> ().sprite = _SpriteCrazyMode [0];
		}
	}
	/// <summary>
	/// Crazy shows as available only when _modeMaxCurrent is 3.
	/// </summary>
	public void HardMode(){
		_ButtonNormalMode.GetComponent<Image> ().sprite = _SpriteNormalMode [0];
		_ButtonHardMode.GetComponent<Image> ().sprite = _SpriteHardMode [1];

		if (_modeMaxCurrent == 3) {
			_ButtonCrazyMode.GetComponent<Image> ().sprite = _SpriteCrazyMode [0];
		} else {
			_ButtonCrazyMode.GetComponent<Image> ().sprite = _SpriteCrazyMode [2];
		}
	}
	public void CrazyMode(){
		_ButtonNormalMode.GetComponent<Image> ().sprite = _SpriteNormalMode [0];
		_ButtonHardMode.GetComponent<Image> ().sprite = _SpriteHardMode [0];
		_ButtonCrazyMode.GetComponent<Image> ().sprite = _SpriteCrazyMode [1];
	}
	/// <summary>
	/// Every width is reset to 1 before the chosen one is doubled, so an earlier pick never stays
	/// wide. With weights 1, 1 and 2, the chosen button gets half of the layout group's spare
	/// width.
	/// </summary>
	void OnUpdateGameMode(GameMode gm){
		LayoutElement _LayoutButtonNormalMode = _ButtonNormalMode.GetComponent<LayoutElement> ();
		LayoutElement _LayoutButtonHardMode = _ButtonHardMode.GetComponent<LayoutElement> ();
		LayoutElement _LayoutButtonCrazyMode = _ButtonCrazyMode.GetComponent<LayoutElement> ();
		_LayoutButtonNormalMode.flexibleWidth = 1.0f;
		_LayoutButtonHardMode.flexibleWidth = 1.0f;
		_LayoutButtonCrazyMode.flexibleWidth = 1.0f;
		switch (gm) {
		case GameMode.NORMAL:
			_LayoutButtonNormalMode.flexibleWidth = 2.0f;
			break;
		case GameMode.HARD:
			_LayoutButtonHardMode.flexibleWidth = 2.0f;
			break;
		case GameMode.CRAZY:
			_LayoutButtonCrazyMode.flexibleWidth = 2.0f;
			break;
		default:
			break;
		}
	}
	/// <summary>
	/// A value below 1 passes this guard, matches no branch, and still fires the event.
	/// </summary>
	public void OnModeSelect(int _mode){
		if (_mode > _modeMaxCurrent) {
			Warning ("You must have one star least to play this mode");
			return;
		}
		int lvSelected = ProfileManager.Instance.GetMyProfile ().GetSelectedLevel ();
		if (_mode == 1) {
			OnUpdateGameMode (GameMode.NORMAL);
			ProfileManager.Instance.GetMyProfile ().SetSelectedGameModeByLevel (lvSelected, GameMode.NORMAL);
			GUIManager.Instance.AddClickEvent (_ButtonNormalMode, null);
		} else if (_mode == 2) {
			OnUpdateGameMode (GameMode.HARD);
			ProfileManager.Instance.GetMyProfile ().SetSelectedGameModeByLevel (lvSelected, GameMode.HARD);
			GUIManager.Instance.AddClickEvent (_ButtonHardMode, null);
		} else if (_mode == 3) {
			OnUpdateGameMode (GameMode.CRAZY);
			ProfileManager.Instance.GetMyProfile ().SetSelectedGameModeByLevel (lvSelected, GameMode.CRAZY);
			GUIManager.Instance.AddClickEvent (_ButtonCrazyMode, null);
		}
		// Fired after the profile is written, so listeners read the new difficulty.
		EventManager.TriggerEvent ("UpdateGameMode");
	}

	/// <summary>
	/// At most one test matches; a stored PM_ENDLESS_EDITOR, set by OnChangeToEndlessMode, matches
	/// none and leaves the panels as they were.
	/// </summary>
	void UpdatePlayModeState(){
		PlayMode currentPlayMode = ProfileManager.Instance.GetMyProfile ().GetCurrentPlayMode ();
		if (currentPlayMode == PlayMode.PM_ENDLESS) {
			OnChangeToEndlessMode ();
		}
		if (currentPlayMode == PlayMode.PM_CAMPAIGN) {
			OnChangeToCampaignMode ();
		}
		if (currentPlayMode == PlayMode.PM_PVP) {
			OnChangeToPvPMode ();
		}
		if (currentPlayMode == PlayMode.PM_BOSS_EVENT) {
			OnChangeBossEventMode ();
		}
	}

	public void OnChangeBossEventMode(){
		//Check level pass on Boss Event
		if (ProfileManager.Instance.GetLevelPass () < 20) {
			PopupMessage _PopupMessage = GUIManager.Instance.GetUICanvasByID (UIID.MESSAGE) as PopupMessage;
			string title = "Message";
			string mes = "Unlock at level 20";
			_PopupMessage.SetupOKState (title, mes);
			_PopupMessage.SetImage (GameManager.Instance.m_ErrorIcon);
			GUIManager.Instance.ShowUIPopup (_PopupMessage);
			return;
		}

		GameManager.Instance.m_AnalyticsManager.LogClickBossMode ();
		ResetUI ();
		// Re-enabling all four tabs first makes the tab that was chosen before clickable again;
		// only the new tab is then disabled, so it can't be clicked twice.
		UpdateButtonState (true);
		_ButtonBossEvent.interactable = false;
		_PanelBossEvent.SetActive (true);
		ActiveSelectState (_ButtonBossEvent);
		ProfileManager.Instance.SetCurrentPlayMode (PlayMode.PM_BOSS_EVENT);
		_PanelBossEvent.SetActive (true);
	}
	public void OnChangeToCampaignMode(){
		ResetUI ();
		UpdateButtonState (true);
		_ButtonCampaign.interactable = false;
		_PanelCampaign.SetActive (true);
		ActiveSelectState (_ButtonCampaign);
		ProfileManager.Instance.SetCurrentPlayMode (PlayMode.PM_CAMPAIGN);
		_PanelCampaign.SetActive (true);
	}
	public void OnChangeToEndlessMode(){
		ResetUI ();
		UpdateButtonState (true);
		_ButtonEndless.interactable = false;
		_PanelEndless.SetActive (true);
		ActiveSelectState (_ButtonEndless);

		// A nonzero value under this key stores the editor variant instead of plain endless.
		if (PlayerPrefs.GetInt ("key_endlessEditor", 0) == 0) {
			ProfileManager.Instance.SetCurrentPlayMode (PlayMode.PM_ENDLESS);
		} else {
			ProfileManager.Instance.SetCurrentPlayMode (PlayMode.PM_ENDLESS_EDITOR);
		}
		_PanelEndless.SetActive (true);
	}
	public void OnChangeToPvPMode(){
		//Check level pass on Pvp
		if (ProfileManager.Instance.GetLevelPass () < 5) {
			PopupMessage _PopupMessage = GUIManager.Instance.GetUICanvasByID (UIID.MESSAGE) as PopupMessage;
			// Title and message come from the game text table by ID, unlike the fixed strings of
			// the boss event gate.
			string title = GameManager.Instance.GetGameTextByID (83);
			string mes = GameManager.Instance.GetGameTextByID (251);
			_PopupMessage.SetupOKState (title,mes);
			_PopupMessage.SetImage (GameManager.Instance.m_ErrorIcon);
			GUIManager.Instance.ShowUIPopup (_PopupMessage);
			return;
		}
		ResetUI ();
		UpdateButtonState (true);
		_ButtonPvP.interactable = false;
		_PanelPvP.SetActive (true);
		ActiveSelectState (_ButtonPvP);
		ProfileManager.Instance.SetCurrentPlayMode (PlayMode.PM_PVP);
		_PanelPvP.SetActive (true);

		// The key still at its default 0 shows the name registration popup after the switch; a
		// null lookup skips it.
		if (PlayerPrefs.GetInt ("CreatePvPName", 0) == 0) {
			// Show create pvp name
			PopupRegisterName _PopupRegisterName = GUIManager.Instance.GetUICanvasByID (UIID.PVP_REGISTER_NAME) as PopupRegisterName;
			if (_PopupRegisterName != null) {
				GUIManager.Instance.ShowUIPopup (_PopupRegisterName);
			}
		}
	}
	/// <summary>
	/// Also hides _PanelUIButtonCampaignMode, which no method here shows again.
	/// </summary>
	public void ResetUI(){
		_PanelUIButtonCampaignMode.gameObject.SetActive (false);
		_PanelCampaign.gameObject.SetActive (false);
		_PanelEndless.gameObject.SetActive (false);
		_PanelPvP.gameObject.SetActive (false);
		_PanelBossEvent.gameObject.SetActive (false);
	}
	public void Warning(string s){
		// Stopping coroutines restarts the fade when a warning arrives mid-fade, and also stops
		// any other coroutine running on this component.
		StopAllCoroutines ();
		_LabelWarning.text = s.ToUpper();
		_PanelWarning.gameObject.SetActive (true);
		StartCoroutine (OnFadeOutWarning ());
	}
	/// <summary>
	/// Phase one fades alpha from 0 to 1 over 0.25 s. SmoothStep clamps t/time, so value equals the
	/// target exactly once t reaches time. timeLoop then becomes 1, the routine holds 2.5 s, and
	/// phase two fades 1 to 0 over 2 s with t reset. When 0 is reached, timeLoop becomes 2, t stays
	/// past time, the loop exits and the panel hides.
	/// </summary>
	IEnumerator OnFadeOutWarning(){
		float t = 0;
		float time = 0.25f;
		float startVal = 0.0f;
		float targetVal = 1.0f;
		int timeLoop = 0;
		while (t < time) {
			t += Time.deltaTime;
			float value = Mathf.SmoothStep (startVal, targetVal, t / time);
			Color _color = _LabelWarning.color;
			_color.a = value;
			_LabelWarning.color = _color;
			yield return Yielders.EndOfFrame;
			if (value == targetVal) {
				timeLoop++;
				if (timeLoop < 2) {
					if (startVal == 0) {
						yield return Yielders.Get (2.5f);
						time = 2.0f;
						startVal = 1.0f;
						targetVal = 0.0f;
					} else {						
						time = 0.25f;
						startVal = 0.0f;
						targetVal = 1.0f;
					}
					t = 0;	
				}
			}
		}

		_PanelWarning.gameObject.SetActive (false);
	}

	/// State buttom select mode
	public void ActiveSelectState(Button _btUsing){
		// Each tab's first child must carry a Text, or GetComponent returns null and the colour
		// assignment throws.
		foreach (Button _bt in new Button[] { _ButtonCampaign, _ButtonEndless, _ButtonPvP, _ButtonBossEvent }) {
			_bt.image.enabled = false;
			_bt.transform.GetChild (0).GetComponent<Text> ().color = _ColorTextMode [0];
		}
		_btUsing.image.enabled = true;
		_btUsing.transform.GetChild (0).GetComponent<Text> ().color = _ColorTextMode [1];
	}

	/// <summary>
	/// Covers all seven buttons, unlike UpdateButtonState, which sets only the four tabs.
	/// </summary>
	public void DisableTouchButton(){
		_ButtonCampaign.interactable = false;
		_ButtonEndless.interactable = false;
		_ButtonPvP.interactable = false;
		_ButtonBossEvent.interactable = false;
		_ButtonNormalMode.interactable = false;
		_ButtonHardMode.interactable = false;
		_ButtonCrazyMode.interactable = false;
	}
	public void EnableTouchButton(){
		_ButtonCampaign.interactable = true;
		_ButtonEndless.interactable = true;
		_ButtonPvP.interactable = true;
		_ButtonBossEvent.interactable = true;
		_ButtonNormalMode.interactable = true;
		_ButtonHardMode.interactable = true;
		_ButtonCrazyMode.interactable = true;
	}
	void UpdateButtonState(bool isEnable){
		_ButtonCampaign.interactable = isEnable;
		_ButtonEndless.interactable = isEnable;
		_ButtonPvP.interactable = isEnable;
		_ButtonBossEvent.interactable = isEnable;
	}
}
