/*
 * Offers the player five lives for gold or gems, or one life for watching a rewarded video. Setup
 * fetches both prices and keeps them, so the amount charged matches the labels. Each purchase
 * handler checks IsClosing, spends the currency, adds the lives and shows a message whose OK
 * button closes this popup. When funds are short, a two-button message sends the player to the
 * in-app store tab for that currency, and an analytics event is logged.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using DG.Tweening;
using UnityEngine.Events;

public class PopupAskLife : UICanvas
{
	public Text m_LabelGoldPrice;
	public Text m_LabelGemPrice;
	
	private int m_GoldPrice;
	private int m_GemPrice;
	

	void Awake()
	{	
		Init(false);	
	}

	public void Setup()
	{
		// Prices are looked up for a bundle of 5, the same count the purchase handlers pass to
		// AddLife.
		m_GoldPrice = GameManager.Instance.GetGameData().GetGoldLifePrice(5);
		m_LabelGoldPrice.text = m_GoldPrice.ToString();
		
		m_GemPrice = GameManager.Instance.GetGameData().GetGemLifePrice(5);
		m_LabelGemPrice.text = m_GemPrice.ToString();	
		
		
	}
	
	void OnEnable()
	{
		m_Content.localScale = Vector3.zero;
		m_Content.transform.DOScale(new Vector3(1, 1, 1), 0.3f);
	}
	
	public void OnUseGold()
	{
		// Presses that arrive while the popup is closing are ignored.
		if (IsClosing)
			return;
		
		if (ProfileManager.Instance.IsEnoughGold(m_GoldPrice))
		{
			ProfileManager.Instance.ConsumeGold(m_GoldPrice, CONSUME_CHANNEL.ASK_LIFE, true);
			ProfileManager.Instance.GetMyProfile().AddLife(5);
			
			PopupMessage popup = GUIManager.Instance.GetUICanvasByID(UIID.MESSAGE) as PopupMessage;
			string title = GameManager.Instance.GetGameTextByID(99);
			string des = GameManager.Instance.GetGameTextByID(100) + " 5 " + GameManager.Instance.GetGameTextByID(103);
			// This popup closes only after the player confirms the success message.
			popup.SetupOKState(title, des, ()=>OnClose());
			popup.SetImage(GameManager.Instance.m_LifeIcon);
			
			popup.SetTextState(2);
			
			
			GUIManager.Instance.ShowUIPopup(popup, false);
		}
		else
		{
	
			
			PopupMessage popup = GUIManager.Instance.GetUICanvasByID(UIID.MESSAGE) as PopupMessage;
			string title = GameManager.Instance.GetGameTextByID(61);
			string des = GameManager.Instance.GetGameTextByID(104);
			
			string bt_no = GameManager.Instance.GetGameTextByID(63);
			string bt_yes = GameManager.Instance.GetGameTextByID(101);
			
			// The first action is null, so the no button only dismisses the message, while the yes
			// button opens the store on its gold tab.
			popup.Setup2ButtonState(title, des, bt_no, bt_yes, null, ()=>{
				PopupInAppManager iapManager = GUIManager.Instance.GetUICanvasByID(UIID.InApp) as PopupInAppManager;
				iapManager.Setup();
				GUIManager.Instance.ShowUIPopup(iapManager, true);
				iapManager.OpenTabGold();
				
			});
			popup.SetTextState(1);
			GUIManager.Instance.ShowUIPopup(popup, false);
			
			GameManager.Instance.m_AnalyticsManager.LogByLifeBossMode();
			
		}
	}
	
	public void OnUseGem()
	{
		if (IsClosing)
			return;
		
		if (ProfileManager.Instance.IsEnoughDiamond(m_GemPrice))
		{
			int level = ProfileManager.Instance.GetMyProfile().GetSelectedLevel();

			ProfileManager.Instance.ConsumeGem(m_GemPrice, CONSUME_CHANNEL.ASK_LIFE, true);
			ProfileManager.Instance.GetMyProfile().AddLife(5);



			PopupMessage popup = GUIManager.Instance.GetUICanvasByID(UIID.MESSAGE) as PopupMessage;

			string title = GameManager.Instance.GetGameTextByID(99);
			string des = GameManager.Instance.GetGameTextByID(100) + " 5 " +  GameManager.Instance.GetGameTextByID(103);
			popup.SetupOKState(title, des, ()=>OnClose());
			popup.SetImage(GameManager.Instance.m_LifeIcon);
			
			popup.SetTextState(2);
			GUIManager.Instance.ShowUIPopup(popup, false);
			

		}
		else
		{


			PopupMessage popup = GUIManager.Instance.GetUICanvasByID(UIID.MESSAGE) as PopupMessage;
			
			string title = GameManager.Instance.GetGameTextByID(102);
			string des = GameManager.Instance.GetGameTextByID(105);
			
			string bt_no = GameManager.Instance.GetGameTextByID(63);
			string bt_yes = GameManager.Instance.GetGameTextByID(101);
			
			popup.Setup2ButtonState(title, des, bt_no, bt_yes, null, ()=>{
				PopupInAppManager iapManager = GUIManager.Instance.GetUICanvasByID(UIID.InApp) as PopupInAppManager;
				iapManager.Setup();
				iapManager.OpenTabGem();
				GUIManager.Instance.ShowUIPopup(iapManager, true);
				
			});
			popup.SetTextState(1);
			GUIManager.Instance.ShowUIPopup(popup, false);
			GameManager.Instance.m_AnalyticsManager.LogByLifeBossMode();
		}
	}

	
	public void OnWatchVideo()
	{
		if (IsClosing)
			return;
		GameManager.Instance.m_AnalyticsManager.LogWatchVideo(VideoRewardType.ASK_LIFE);
		// The first callback grants one life, not the five that the paid options give, and closes
		// the popup; null is passed as the second callback.
		AdsManager.Instance.ShowRewardVideo(delegate
		{
			ProfileManager.Instance.GetMyProfile().AddLife(1);
			OnClose();
			
		}, null);
	}
	
	void ShowPopupNotEnoughMoney()
	{
		// Shows the shared message canvas in its not-enough-money state.
		PopupMessage popup = GUIManager.Instance.GetUICanvasByID(UIID.MESSAGE) as PopupMessage;
		popup.SetupStateErrorMoney();
		
		GUIManager.Instance.ShowUIPopup(popup, false);
	}

	public override void OnClose ()
	{
		// Shrinks the content to zero on x and y over 0.25 s and only then runs the base close, so
		// the popup stays visible while the tween plays.
		m_Content.transform.DOScale(new Vector3(0, 0, 1), 0.25f).OnComplete(()=> {
			base.OnClose();
		});
	}



}
