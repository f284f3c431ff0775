/*
 * Keeps a HUD that shows the profile's gold, gem and star counts and opens the gold or gem
 * purchase screens. Awake subscribes handlers to named EventManager events and gives the three
 * icon transforms to GameManager. Other code can then refresh a label, ping an icon or change the
 * canvas layer just by raising an event name. The two purchase buttons play a click sound and a
 * short press tween before raising their own event.
 */
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using DG.Tweening;

public class UIHudMainMenu : MonoBehaviour {

	[SerializeField]
	private Text m_LabelStar;
	[SerializeField]
	public Text m_LabelGold;
	[SerializeField]
	public Text m_LabelDiamond;
	
	public Button _btIapGold,_btIapGem;
	public Image m_ImageGold,m_ImageGem,m_ImageStar;
	
	public Animator m_GoldAnimator;
	public Animator m_GemAnimator;
	public Animator m_StarAnimator;

	public Canvas m_Canvas;

	public void Awake() {
		EventManager.StartListening("UpdateDiamond",new UnityAction(UpdateDiamond));
		EventManager.StartListening("UpdateGold",new UnityAction(UpdateGold));
		EventManager.StartListening("UpdateStar",new UnityAction(UpdateTotalStar));
		GameManager.Instance.m_GoldPos = m_ImageGold.transform;
		GameManager.Instance.m_GemPos = m_ImageGem.transform;
		GameManager.Instance.m_StarPos = m_ImageStar.transform;
		// This overwrites any Animator set in the inspector with the one on the icon's own object,
		// which is null if the icon has none; the Ping methods check for that.
		m_GoldAnimator = m_ImageGold.GetComponent<Animator>();
		m_GemAnimator = m_ImageGem.GetComponent<Animator>();
		m_StarAnimator = m_ImageStar.GetComponent<Animator>();
		EventManager.StartListening("PingGold",new UnityAction(PingGold));
		EventManager.StartListening("PingGem",new UnityAction(PingGem));
		EventManager.StartListening("PingStar",new UnityAction(PingStar));
		EventManager.StartListening("FloatHUD",new UnityAction(OnFloat));
		EventManager.StartListening("HideHUD",new UnityAction(OnHide));
	}

	void Start() {
		_btIapGold.onClick.AddListener(delegate {
			OnIAPGold();
		});
		_btIapGem.onClick.AddListener(delegate {
			OnIAPGem();
		});
	}

	/// <summary>
	/// HideHUD sets the sorting order to 10 and FloatHUD sets it to 40, so floating draws this
	/// canvas above any canvas sorted between those values.
	/// </summary>
	void OnHide() {
		m_Canvas.sortingOrder = 10;
	}
	void OnFloat() {
		m_Canvas.sortingOrder = 40;
	}

	//button animation scale up and down
	public void OnButtonCallBack(Button _bt, UnityAction _callback) {
		// The button shrinks to 90% over 0.05 s and then grows back over 0.05 s, so the callback
		// runs about 0.1 s after the click, once the second tween completes.
		_bt.transform.DOScale(new Vector3(0.9f, 0.9f, 1), 0.05f).OnComplete(delegate
			{
				_bt.transform.DOScale(new Vector3(1f, 1f, 1), 0.05f).OnComplete(delegate
					{
						//excute the callback
						_callback.Invoke();
					}
				);
			}
		);
	}

	void PingGold() {
		if (m_GoldAnimator != null) {
			m_GoldAnimator.SetTrigger("Ping");
		}
	}

	void PingGem() {
		if (m_GemAnimator != null) {
			m_GemAnimator.SetTrigger("Ping");
		}
	}

	void PingStar()	{
		if (m_StarAnimator != null) {
			m_StarAnimator.SetTrigger("Ping");
		}
	}

	/// <summary>
	/// Synchronized locks on this instance, so the three label updates of one HUD never run at the
	/// same time.
	/// </summary>
	[MethodImpl(MethodImplOptions.Synchronized)]
	public void UpdateDiamond() {
		m_LabelDiamond.text = ProfileManager.Instance.GetMyProfile().GetGem().ToString();
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	public void UpdateGold() {
		m_LabelGold.text = ProfileManager.Instance.GetMyProfile().GetGold().ToString();
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	public void UpdateTotalStar() {
		m_LabelStar.text = ProfileManager.Instance.GetMyProfile().GetTotalStar().ToString();
	}

	/// <summary>
	/// The click sound plays at once, while the purchase event waits for the press tween to finish.
	/// </summary>
	void OnIAPGold() {
		SoundManager.Instance.PlayButtonClick(_btIapGold.transform.position);
		OnButtonCallBack(_btIapGold, OnOpenIAP_TabGold);
	}

	public void OnOpenIAP_TabGold() {
		EventManager.TriggerEvent("OpenIAPGold");
	}
	
	void OnIAPGem() {
		SoundManager.Instance.PlayButtonClick(_btIapGem.transform.position);
		OnButtonCallBack(_btIapGem, OnOpenIAP_TabGem);
	}

	public void OnOpenIAP_TabGem() {
		EventManager.TriggerEvent("OpenIAPGem");
	}

	/// <summary>
	/// Re-reads all three counts from the profile each time the HUD becomes enabled, including the
	/// first time after Awake.
	/// </summary>
	void OnEnable() {
		UpdateGold();
		UpdateDiamond();
		UpdateTotalStar();
	}

	/// <summary>
	/// Turns off both purchase buttons together; EnableTouchButton turns both back on.
	/// </summary>
	public void DisableTouchButton() {
		_btIapGem.interactable = false;
		_btIapGold.interactable = false;
	} 

	public void EnableTouchButton() {
		_btIapGem.interactable = true;
		_btIapGold.interactable = true;
	}
}
