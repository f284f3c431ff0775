/*
 * Asks the player whether to reselect, offering a free reselect while the profile has some left
 * and a paid one in gold otherwise. OnEnable chooses which buttons to show and plays an open
 * tween. Every button goes through OnButtonHandler, which plays a press animation and then runs
 * the chosen action. Each successful path marks the profile as selecting, opens and sets up the
 * reselect popup, then closes this one, which fires ResumeFire.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.Events;

public class PopupAskReselect : UICanvas
{
	public Button _btCancle;
	public Button _btWatchVideo;
	public Button _btFree;
	public Button _btYes;

	public Text _txtTitle;
	public Text _txtDes;
	public Text _txtPrice;
	public Text _txtBtCancle;
	public Text _txtBtWatch;
	public Text _txtAmount;

	/// <summary>
	/// Set while a button press animation runs, and blocks further presses until the action is
	/// about to run.
	/// </summary>
	private bool m_Pressing;

	void Awake () {
		Init(false);
	}
	void Start () {
		_btCancle.onClick.AddListener(()=> {
			OnButtonHandler(_btCancle, OnClose);
		});
		_btWatchVideo.onClick.AddListener(()=> {
			OnButtonHandler(_btWatchVideo, WatchVideo);
		});
		_btFree.onClick.AddListener(()=> {
			OnButtonHandler(_btFree, Free);
		});
		_btYes.onClick.AddListener(()=> {
			OnButtonHandler(_btYes, UseGold);
		});
	}
	/// <summary>
	/// Only the price label is filled here; OnEnable does not set it.
	/// </summary>
	public void Show () {
		_txtPrice.text = GameManager.Instance.GetGameData().GetReplacePlanePrice().ToString();
	}
	void OnEnable() {
		_txtTitle.text = GameManager.Instance.GetGameTextByID(122);
		_txtDes.text = GameManager.Instance.GetGameTextByID(123);
		_txtBtCancle.text = GameManager.Instance.GetGameTextByID(63);
		// With no free reselects left, only the gold button is shown; otherwise only the free
		// button is shown, along with the remaining count, for example "x2". The video button is
		// hidden in both cases.
		if (!ProfileManager.Instance.GetMyProfile().HasFreeReselectTime()) {
			_btFree.gameObject.SetActive(false);
			_btWatchVideo.gameObject.SetActive(false);
			_btYes.gameObject.SetActive(true);
			_txtBtWatch.text = GameManager.Instance.GetGameTextByID(89);
			_txtAmount.gameObject.SetActive(false);
		} else {
			_btFree.gameObject.SetActive(true);
			_btWatchVideo.gameObject.SetActive(false);
			_btYes.gameObject.SetActive(false);
			_txtBtWatch.text = GameManager.Instance.GetGameTextByID(130).ToUpper();
			_txtAmount.gameObject.SetActive(true);
			_txtAmount.text = "x" + ProfileManager.Instance.GetMyProfile().GetFreeReselectTime();
		}
		m_Content.localScale = Vector3.zero;
		m_Content.DOScale(1f, 0.3f).SetEase(Ease.Linear);
		// Both flags stay on the object between openings, so they are reset here; without this,
		// buttons would stay blocked after the last close.
		IsClosing = false;
		m_Pressing = false;
	}
	public void WatchVideo () {
		GameManager.Instance.m_AnalyticsManager.LogWatchVideo(VideoRewardType.RESELECT);
		AdsManager.Instance.ShowRewardVideo(OnVideoSuccess, null);
	}
	void OnVideoSuccess() {
		ProfileManager.Instance.GetMyProfile().SetSelecting(true);
		PopupReSelect reselect = GUIManager.Instance.GetUICanvasByID(UIID.RESELECT) as PopupReSelect;
		GUIManager.Instance.ShowUIPopup(reselect, true);
		reselect.Setup();
		OnClose();
	}
	public void Free () {
		ProfileManager.Instance.GetMyProfile().SetSelecting(true);
		ProfileManager.Instance.GetMyProfile().ConsumeFreeReselectTime();
		PopupReSelect reselect = GUIManager.Instance.GetUICanvasByID(UIID.RESELECT) as PopupReSelect;
		GUIManager.Instance.ShowUIPopup(reselect, true);
		reselect.Setup();
		ProfileManager.Instance.GetMyProfile().SetSelecting(true);
		OnClose();
	}
	public void UseGold () {
		int cost = GameManager.Instance.GetGameData().GetReplacePlanePrice();
		// When gold is short, the error message is shown and this popup closes without starting a
		// reselect.
		if (!ProfileManager.Instance.GetMyProfile().IsEnoughGold(cost)) {
			ShowPopupNotEnoughMoney();
			OnClose();
			return;
		}
		ProfileManager.Instance.GetMyProfile().SetSelecting(true);
		ProfileManager.Instance.ConsumeGold(cost, CONSUME_CHANNEL.ASK_RESELECT, true);
		PopupReSelect reselect = GUIManager.Instance.GetUICanvasByID(UIID.RESELECT) as PopupReSelect;
		GUIManager.Instance.ShowUIPopup(reselect, true);
		reselect.Setup();
		OnClose();
	}

	void ShowPopupNotEnoughMoney()
	{
		PopupMessage popup = GUIManager.Instance.GetUICanvasByID(UIID.MESSAGE) as PopupMessage;
		popup.SetupStateErrorMoney();
		
		GUIManager.Instance.ShowUIPopup(popup, false);
	}
	public void OnButtonHandler(Button _bt, UnityAction _callback) {
		if (m_Pressing || IsClosing) return;
		m_Pressing = true;
		SoundManager.Instance.PlayButtonClick(_bt.transform.position);
		// The button shrinks to 0.9 and grows back in two 0.05 s steps; m_Pressing is cleared just
		// before the action runs, about 0.1 s after the press.
		_bt.transform.DOScale(new Vector3(0.9f, 0.9f, 1f), 0.05f).OnComplete(()=> {
			_bt.transform.DOScale(new Vector3(1f, 1f, 1f), 0.05f).OnComplete(() => { m_Pressing = false; _callback.Invoke(); });
		});
	}
	public override void OnClose() {
		IsClosing = true;
		EventManager.TriggerEvent("ResumeFire");
		m_Content.DOScale(Vector3.zero, 0.25f).SetEase(Ease.Linear).OnComplete(()=> {
			base.OnClose();
		});;
	}
}
