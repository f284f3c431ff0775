/*
 * Runs the loot-box popup. It shows a normal and an epic box, each opened through a Spine
 * animation. When that animation finishes on track 1, the popup consumes a box from the player
 * profile, draws rewards from weighted tables, grants them and reveals them one slot at a time.
 * Setup must run before a box is opened, because it builds the reward slots and loads the reward
 * lists that the open handlers and the scrolling previews read. With no box left, a buy panel
 * offers gold or gem purchase, an in-app pack or, for normal boxes, a rewarded video.
 */
using DG.Tweening;
using Spine.Unity;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class PopupBox : UICanvas
{
	public Image m_ImageCurrency;

	public Image m_ImageBuyBox;

	public Image m_ImageIAPBox;

	public Button m_ButtonNormalBox;

	public Button m_ButtonEpicBox;

	public Button m_ButtonClaim;

	public Button m_ButtonWatch;

	public Button m_ButtonBuy;

	public Button m_ButtonBuyIAP;

	public SkeletonGraphic m_NormalBox;

	public SkeletonGraphic m_EpicBox;

	public GameObject m_PanelNormalBoxCooldown;

	public GameObject m_PanelRewards;

	public GameObject m_PanelNormalRewards;

	public GameObject m_PanelEpicRewards;

	public GameObject m_PanelBuyBox;

	public GameObject m_PanelRemainingNormalBox;

	public GameObject m_PanelRemainingEpicBox;

	public Text m_LabelNormalBoxButton;

	public Text m_LabelEpicBoxButton;

	public Text m_LabelRemainningNormalBox;

	public Text m_LabelRemainningEpicBox;

	public Text m_LabelNormalBoxCooldown;

	public Text m_LabelWatchCooldown;

	public Text m_LabelOpenPrice;

	public Text m_LabelBuyingTitle;

	public Text m_LabelIAPBuyAmount;

	public Text m_LabelIAPPrice;

	public Text m_LabelBoxDes;

	public GameObject m_UIBoxRewardPrefab;

	public RectTransform m_RewardNormalBoxViewContent;

	public RectTransform m_RewardEpicBoxViewContent;

	/// <summary>
	/// Positions for the five epic reward slots, read by index in Setup as each slot is created, so
	/// the array needs at least five entries.
	/// </summary>
	public Transform[] m_EpicBoxPos;

	public Transform[] m_NormalBoxPos;

	/// <summary>
	/// Indexed by reward id minus one when a non-piece reward is granted, and by scroll index in
	/// the normal preview strip.
	/// </summary>
	public Sprite[] m_RewardSprites;

	public Sprite[] m_EpicRewardSprites;

	public Sprite[] m_ButtonSprites;

	public Sprite[] m_BoxSprites;

	/// <summary>
	/// Filled by Setup from game data; a package's position in this list is the preview index, and
	/// its id and chance feed the normal chance table.
	/// </summary>
	private List<BoxRewardPackage> m_NormalBoxRewardsAll = new List<BoxRewardPackage>();

	private List<BoxRewardPackage> m_EpicBoxRewardsAll = new List<BoxRewardPackage>();

	/// <summary>
	/// Reward slot views created by Setup, three for normal and five for epic; the open handlers
	/// fill slot i with drawn reward i.
	/// </summary>
	private List<UIItemPack> m_NormalBoxRewards = new List<UIItemPack>();

	private List<UIItemPack> m_EpicBoxRewards = new List<UIItemPack>();

	/// <summary>
	/// Rebuilt by Setup from package ids and chances; draws the ids for the normal box's three
	/// rewards.
	/// </summary>
	private ChanceTable<int> m_NormalRewardChanceTable = new ChanceTable<int>();

	private ChanceTable<int> m_EpicRewardChanceTable = new ChanceTable<int>();

	/// <summary>
	/// Set by OnOpenBuyBox to the normal or epic in-app pack; it stays null until that method has
	/// run, and OnBuyIAPBoxesPack reads it.
	/// </summary>
	private IAPPackage m_SelectedPackage;

	/// <summary>
	/// Scroll target x for the normal preview strip; Start places it 183 left of the content's
	/// starting x, and each recycled child moves it 182 further left.
	/// </summary>
	[SerializeField]
	private Vector2 m_TargetNormalBoxView;

	[SerializeField]
	private Vector2 m_TargetEpicBoxView;

	/// <summary>
	/// Set by OnEnable and cleared by OnDisable; Update scrolls the previews only while it is true.
	/// </summary>
	public bool m_EnableScroll;

	/// <summary>
	/// Index of the reward last written into a recycled preview child; it starts at 9, so the first
	/// recycled child shows entry 10, and it wraps to 0 at 21 for normal and 23 for epic.
	/// </summary>
	private int m_IndexNormalBoxScroll;

	private int m_IndexEpicBoxScroll;

	private void Awake()
	{
		Init(false);
		// UpdateButton refreshes the box counters and labels whenever the UpdateBox event fires.
		EventManager.StartListening("UpdateBox", UpdateButton);
	}

	private void Start()
	{
		// Both handlers fire for every completed track, so each one filters for track 1, the open
		// animation.
		m_NormalBox.AnimationState.Complete += OnNormalBoxOpenCompleted;
		m_EpicBox.AnimationState.Complete += OnEpicBoxOpenCompleted;
		GUIManager.Instance.AddClickEvent(m_ButtonNormalBox, OnOpenNormalBox);
		GUIManager.Instance.AddClickEvent(m_ButtonEpicBox, OnOpenEpicBox);
		GUIManager.Instance.AddClickEvent(m_ButtonClaim, OnClaim);
		GUIManager.Instance.AddClickEvent(m_ButtonWatch, OnWatch);
		GUIManager.Instance.AddClickEvent(m_ButtonBuyIAP, OnBuyIAPBoxesPack);
		m_TargetNormalBoxView = m_RewardNormalBoxViewContent.anchoredPosition - new Vector2(183f, 0f);
		m_TargetEpicBoxView = m_RewardEpicBoxViewContent.anchoredPosition - new Vector2(183f, 0f);
		m_IndexNormalBoxScroll = 9;
		m_IndexEpicBoxScroll = 9;
		// Fills the preview children from the reward lists, so those lists must already hold at
		// least as many entries as there are children.
		LoadRewardBoxView();
	}

	/// <summary>
	/// Writes sprite i and package i's amount into preview child i; each child has an Image as its
	/// first child and a Text as its second. For example, a package with amount 50 shows "+50".
	/// </summary>
	private void LoadRewardBoxView()
	{
		for (int i = 0; i < m_RewardNormalBoxViewContent.childCount; i++)
		{
			Image rewardIcon = m_RewardNormalBoxViewContent.GetChild(i).GetChild(0).GetComponent<Image>();
			rewardIcon.sprite = m_RewardSprites[i];
			rewardIcon.SetNativeSize();
			Text rewardLabel = m_RewardNormalBoxViewContent.GetChild(i).GetChild(1).GetComponent<Text>();
			rewardLabel.text = "+" + m_NormalBoxRewardsAll[i].item.GetAmount().ToString();
		}
		for (int j = 0; j < m_RewardEpicBoxViewContent.childCount; j++)
		{
			Image rewardIcon = m_RewardEpicBoxViewContent.GetChild(j).GetChild(0).GetComponent<Image>();
			rewardIcon.sprite = m_EpicRewardSprites[j];
			rewardIcon.SetNativeSize();
			Text rewardLabel = m_RewardEpicBoxViewContent.GetChild(j).GetChild(1).GetComponent<Text>();
			rewardLabel.text = "+" + m_EpicBoxRewardsAll[j].item.GetAmount().ToString();
		}
	}

	private void OnEnable()
	{
		m_EnableScroll = true;
	}

	private void OnDisable()
	{
		m_EnableScroll = false;
	}

	/// <summary>
	/// Prepares the popup each time it is shown: re-enables the open buttons, creates missing
	/// reward slots, hides the buy and reward panels, reloads both reward tables and refreshes the
	/// counters.
	/// </summary>
	public void Setup()
	{
		TurnOpenButton(isTurn: true);
		// The while loops create slots only up to the target count, so calling Setup again reuses
		// the slots that already exist.
		while (m_EpicBoxRewards.Count < 5)
		{
			GameObject rewardObject = Object.Instantiate(m_UIBoxRewardPrefab, m_PanelEpicRewards.transform);
			rewardObject.transform.localScale = new Vector3(1f, 1f, 1f);
			rewardObject.transform.localPosition = m_EpicBoxPos[m_EpicBoxRewards.Count].transform.localPosition;
			UIItemPack rewardSlot = rewardObject.GetComponent<UIItemPack>();
			m_EpicBoxRewards.Add(rewardSlot);
		}
		while (m_NormalBoxRewards.Count < 3)
		{
			GameObject rewardObject = Object.Instantiate(m_UIBoxRewardPrefab, m_PanelNormalRewards.transform);
			rewardObject.transform.localScale = new Vector3(1f, 1f, 1f);
			rewardObject.transform.localPosition = m_NormalBoxPos[m_NormalBoxRewards.Count].transform.localPosition;
			UIItemPack rewardSlot = rewardObject.GetComponent<UIItemPack>();
			m_NormalBoxRewards.Add(rewardSlot);
		}
		OnCloseBuyBox();
		// Cleared before refilling so that each Setup rebuilds the table from the current game
		// data.
		m_NormalRewardChanceTable.clearTable();
		m_NormalBoxRewardsAll = GameManager.Instance.GetGameData().GetNormalBoxRewardPackages();
		foreach (BoxRewardPackage reward in m_NormalBoxRewardsAll)
		{
			m_NormalRewardChanceTable.addItem(reward.id, reward.chance);
		}
		m_EpicRewardChanceTable.clearTable();
		m_EpicBoxRewardsAll = GameManager.Instance.GetGameData().GetEpicBoxRewardPackages();
		foreach (BoxRewardPackage reward in m_EpicBoxRewardsAll)
		{
			m_EpicRewardChanceTable.addItem(reward.id, reward.chance);
		}
		m_PanelRewards.SetActive(value: false);
		UpdateButton();
	}

	private void Update()
	{
		// Polled every frame so the cooldown text keeps counting down; the normal cooldown panel
		// is shown only when no free normal box is left.
		PlayerProfile myProfile = ProfileManager.Instance.GetMyProfile();
		if (myProfile.GetFreeNormalBox() <= 0)
		{
			m_PanelNormalBoxCooldown.SetActive(value: true);
			m_LabelNormalBoxCooldown.text = myProfile.GetTimeToNextFreeNormalBox();
		}
		else
		{
			m_PanelNormalBoxCooldown.SetActive(value: false);
		}
		// The watch label is refreshed only while the buy panel is visible. It shows a countdown
		// when no ad opens remain and a fixed game text otherwise.
		if (m_PanelBuyBox.activeInHierarchy)
		{
			if (myProfile.GetAdsNormalBox() == 0)
			{
				m_LabelWatchCooldown.text = myProfile.GetTimeToNextAdsNormalBox();
			}
			else
			{
				m_LabelWatchCooldown.text = GameManager.Instance.GetGameTextByID(89);
			}
		}
		if (m_EnableScroll)
		{
			RewardNormalBoxViewScroll();
			RewardEpicBoxViewScroll();
		}
	}

	/// <summary>
	/// Moves the strip left toward the target at 150 units per second; at 60 frames per second a
	/// step is about 2.5 units, and the int cast truncates the new x to a whole number. Once x
	/// equals the target, the first child is refilled with the next reward, placed 182 right of the
	/// last child and made the last sibling, and the target moves 182 further left, so the strip
	/// loops without end.
	/// </summary>
	private void RewardNormalBoxViewScroll()
	{
		float step = 150f * Time.deltaTime;
		float newX = Mathf.MoveTowards(m_RewardNormalBoxViewContent.anchoredPosition.x, m_TargetNormalBoxView.x, step);
		m_RewardNormalBoxViewContent.anchoredPosition = new Vector2((int)newX, m_RewardNormalBoxViewContent.anchoredPosition.y);
		if (m_RewardNormalBoxViewContent.anchoredPosition.x == m_TargetNormalBoxView.x)
		{
			m_IndexNormalBoxScroll++;
			// Wraps after index 20, so m_RewardSprites and m_NormalBoxRewardsAll need at least 21
			// entries.
			if (m_IndexNormalBoxScroll >= 21)
			{
				m_IndexNormalBoxScroll = 0;
			}
			Image rewardIcon = m_RewardNormalBoxViewContent.GetChild(0).GetChild(0).GetComponent<Image>();
			rewardIcon.sprite = m_RewardSprites[m_IndexNormalBoxScroll];
			rewardIcon.SetNativeSize();
			Text rewardLabel = m_RewardNormalBoxViewContent.GetChild(0).GetChild(1).GetComponent<Text>();
			rewardLabel.text = "+" + m_NormalBoxRewardsAll[m_IndexNormalBoxScroll].item.GetAmount().ToString();
			Vector2 anchoredPosition = m_RewardNormalBoxViewContent.GetChild(m_RewardNormalBoxViewContent.childCount - 1).GetComponent<RectTransform>().anchoredPosition;
			m_RewardNormalBoxViewContent.GetChild(0).GetComponent<RectTransform>().anchoredPosition = anchoredPosition + new Vector2(182f, 0f);
			m_RewardNormalBoxViewContent.GetChild(0).SetAsLastSibling();
			m_TargetNormalBoxView -= new Vector2(182f, 0f);
		}
	}

	/// <summary>
	/// Runs the same recycling loop as the normal strip, for the epic preview.
	/// </summary>
	private void RewardEpicBoxViewScroll()
	{
		float step = 150f * Time.deltaTime;
		float newX = Mathf.MoveTowards(m_RewardEpicBoxViewContent.anchoredPosition.x, m_TargetEpicBoxView.x, step);
		m_RewardEpicBoxViewContent.anchoredPosition = new Vector2((int)newX, m_RewardEpicBoxViewContent.anchoredPosition.y);
		if (m_RewardEpicBoxViewContent.anchoredPosition.x == m_TargetEpicBoxView.x)
		{
			m_IndexEpicBoxScroll++;
			// Wraps after index 22, so the epic sprite and reward lists need at least 23 entries.
			if (m_IndexEpicBoxScroll >= 23)
			{
				m_IndexEpicBoxScroll = 0;
			}
			Image rewardIcon = m_RewardEpicBoxViewContent.GetChild(0).GetChild(0).GetComponent<Image>();
			rewardIcon.sprite = m_EpicRewardSprites[m_IndexEpicBoxScroll];
			rewardIcon.SetNativeSize();
			Text rewardLabel = m_RewardEpicBoxViewContent.GetChild(0).GetChild(1).GetComponent<Text>();
			rewardLabel.text = "+" + m_EpicBoxRewardsAll[m_IndexEpicBoxScroll].item.GetAmount().ToString();
			Vector2 anchoredPosition = m_RewardEpicBoxViewContent.GetChild(m_RewardEpicBoxViewContent.childCount - 1).GetComponent<RectTransform>().anchoredPosition;
			m_RewardEpicBoxViewContent.GetChild(0).GetComponent<RectTransform>().anchoredPosition = anchoredPosition + new Vector2(182f, 0f);
			m_RewardEpicBoxViewContent.GetChild(0).SetAsLastSibling();
			m_TargetEpicBoxView -= new Vector2(182f, 0f);
		}
	}

	/// <summary>
	/// Refreshes button labels and box counters from the profile, and hides a counter panel when
	/// its total is zero.
	/// </summary>
	private void UpdateButton()
	{
		PlayerProfile myProfile = ProfileManager.Instance.GetMyProfile();
		if (myProfile.GetFreeNormalBox() > 0)
		{
			m_LabelNormalBoxButton.text = GameManager.Instance.GetGameTextByID(130);
		}
		else
		{
			m_LabelNormalBoxButton.text = GameManager.Instance.GetGameTextByID(213);
		}
		// The normal counter adds stored and free boxes, so 2 stored and 1 free shows "x3".
		int normalBoxCount = myProfile.GetTotalStorageNormalBox() + myProfile.GetFreeNormalBox();
		if (normalBoxCount > 0)
		{
			m_PanelRemainingNormalBox.gameObject.SetActive(value: true);
			m_LabelRemainningNormalBox.text = "x" + normalBoxCount;
		}
		else
		{
			m_PanelRemainingNormalBox.gameObject.SetActive(value: false);
		}
		int totalStorageEpicBox = myProfile.GetTotalStorageEpicBox();
		if (totalStorageEpicBox > 0)
		{
			m_PanelRemainingEpicBox.gameObject.SetActive(value: true);
			m_LabelRemainningEpicBox.text = "x" + totalStorageEpicBox;
		}
		else
		{
			m_PanelRemainingEpicBox.gameObject.SetActive(value: false);
		}
		m_LabelEpicBoxButton.text = GameManager.Instance.GetGameTextByID(213);
	}

	/// <summary>
	/// Opens a normal box if a free or stored one exists; otherwise it shows the normal buy panel.
	/// </summary>
	public void OnOpenNormalBox()
	{
		int freeNormalBox = ProfileManager.Instance.GetMyProfile().GetFreeNormalBox();
		int totalStorageNormalBox = ProfileManager.Instance.GetMyProfile().GetTotalStorageNormalBox();
		if (freeNormalBox > 0 || totalStorageNormalBox > 0)
		{
			OpenNormalBox();
		}
		else
		{
			OnOpenBuyBox(1);
		}
	}

	/// <summary>
	/// Locks both open buttons and the back key until OnClaim, then plays the open animation on
	/// track 1. The box is consumed and the rewards granted only when that track completes.
	/// </summary>
	private void OpenNormalBox()
	{
		TurnOpenButton(isTurn: false);
		// Clearing all tracks first lets the open animation restart cleanly, including over the
		// idle animation that OnClaim sets on track 2.
		m_NormalBox.AnimationState.ClearTracks();
		m_NormalBox.AnimationState.SetAnimation(1, "box1-open", loop: false);
		GUIManager.Instance.HoldBackkey(_isHold: true);
	}

	private void OnNormalBoxOpenCompleted(Spine.TrackEntry trackEntry)
	{
		if (trackEntry.trackIndex != 1)
		{
			return;
		}
		int freeNormalBox = ProfileManager.Instance.GetMyProfile().GetFreeNormalBox();
		int totalStorageNormalBox = ProfileManager.Instance.GetMyProfile().GetTotalStorageNormalBox();
		// A free box is spent before a stored one; if neither remains, nothing is consumed here.
		if (freeNormalBox > 0)
		{
			ProfileManager.Instance.GetMyProfile().ConsumeFreeNormalBox();
		}
		else if (totalStorageNormalBox > 0)
		{
			ProfileManager.Instance.GetMyProfile().ConsumeStorageNormalBox(1);
		}
		List<int> rewardIds = new List<int>();
		// Draws one id per normal reward slot through separate GetRandomItem calls.
		while (rewardIds.Count < 3)
		{
			rewardIds.Add(m_NormalRewardChanceTable.GetRandomItem());
		}
		Item[] rewardItems = new Item[3];
		int[] rewardAmounts = new int[3];
		for (int i = 0; i < rewardIds.Count; i++)
		{
			int rewardId = rewardIds[i];
			BoxRewardPackage normalRewardByID = GameManager.Instance.GetGameData().GetNormalRewardByID(rewardId);
			UIItemPack uIItemPack = m_NormalBoxRewards[i];
			// Each slot is hidden here and shown later by the reveal coroutine.
			uIItemPack.gameObject.SetActive(value: false);
			ItemPackage item = normalRewardByID.item;
			// Piece rewards are granted through ProcessDeviceItemPack with a concrete piece id. A
			// RANDOM_PIECE is first resolved to a piece item by GetRandomDevicePieceItem.
			if (item.item == Item.MAIN_PIECE || item.item == Item.SUB_PIECE || item.item == Item.CORE_PIECE || item.item == Item.RANDOM_PIECE)
			{
				Item it = item.item;
				if (item.item == Item.RANDOM_PIECE)
				{
					it = GameManager.Instance.GetRandomDevicePieceItem();
				}
				int randomPiece = GetRandomPiece(it);
				Sprite pieceSprite = GameManager.Instance.GetPieceSprite(randomPiece, it);
				uIItemPack.SetupPiece(pieceSprite, normalRewardByID.item.GetAmount().ToString());
				ProfileManager.Instance.ProcessDeviceItemPack(randomPiece, item.GetAmount(), it);
			}
			else
			{
				// Non-piece rewards use sprite rewardId - 1, so reward ids must start at 1 and
				// follow the sprite order; id 4 shows m_RewardSprites[3].
				Sprite icon = m_RewardSprites[rewardId - 1];
				uIItemPack.Setup(icon, normalRewardByID.item.GetAmount().ToString(), Color.yellow);
				ProfileManager.Instance.ProcessItemPack(normalRewardByID.item, PACK_SOURCE.BOX, true);
			}
			// The analytics arrays record the configured item, so a random piece is logged as
			// RANDOM_PIECE rather than as the resolved type.
			rewardItems[i] = normalRewardByID.item.item;
			rewardAmounts[i] = normalRewardByID.item.GetAmount();
		}
		GameManager.Instance.m_AnalyticsManager.LogOpenNormalBox(rewardItems, rewardAmounts);
		m_PanelRewards.SetActive(value: true);
		m_PanelNormalRewards.SetActive(value: true);
		m_PanelEpicRewards.SetActive(value: false);
		// Counters are refreshed before the reveal because the box was already consumed above.
		UpdateButton();
		StartCoroutine(coShowingNormalRewards());
	}

	/// <summary>
	/// Reveals one slot every half second, so three normal rewards take about 1.5 seconds, then
	/// fires the currency update events.
	/// </summary>
	private IEnumerator coShowingNormalRewards()
	{
		for (int i = 0; i < m_NormalBoxRewards.Count; i++)
		{
			m_NormalBoxRewards[i].gameObject.SetActive(value: true);
			yield return Yielders.Get(0.5f);
		}
		EventManager.TriggerEvent("UpdateGold");
		EventManager.TriggerEvent("UpdateDiamond");
	}

	/// <summary>
	/// Epic boxes have no free supply, so with none stored the epic buy panel opens.
	/// </summary>
	public void OnOpenEpicBox()
	{
		int totalStorageEpicBox = ProfileManager.Instance.GetMyProfile().GetTotalStorageEpicBox();
		if (totalStorageEpicBox > 0)
		{
			OpenEpicBox();
		}
		else
		{
			OnOpenBuyBox(2);
		}
	}

	private void OpenEpicBox()
	{
		TurnOpenButton(isTurn: false);
		m_EpicBox.AnimationState.ClearTracks();
		m_EpicBox.AnimationState.SetAnimation(1, "box2-open", loop: false);
		GUIManager.Instance.HoldBackkey(_isHold: true);
	}

	private void OnEpicBoxOpenCompleted(Spine.TrackEntry trackEntry)
	{
		if (trackEntry.trackIndex != 1)
		{
			return;
		}
		int totalStorageEpicBox = ProfileManager.Instance.GetMyProfile().GetTotalStorageEpicBox();
		if (totalStorageEpicBox > 0)
		{
			ProfileManager.Instance.GetMyProfile().ConsumeStorageEpicBox(1);
		}
		List<int> rewardIds = new List<int>();
		// One reward always comes from ids 16 to 19, each added with weight 1, and the other four
		// come from the epic table; the list then passes through Utilss.Shuffle before the slots
		// are filled.
		ChanceTable<int> chanceTable = new ChanceTable<int>();
		chanceTable.addItem(16, 1);
		chanceTable.addItem(17, 1);
		chanceTable.addItem(18, 1);
		chanceTable.addItem(19, 1);
		rewardIds.Add(chanceTable.GetRandomItem());
		while (rewardIds.Count < 5)
		{
			rewardIds.Add(m_EpicRewardChanceTable.GetRandomItem());
		}
		Item[] rewardItems = new Item[5];
		int[] rewardAmounts = new int[5];
		Utilss.Shuffle(rewardIds);
		for (int i = 0; i < rewardIds.Count; i++)
		{
			int rewardId = rewardIds[i];
			BoxRewardPackage epicRewardByID = GameManager.Instance.GetGameData().GetEpicRewardByID(rewardId);
			UIItemPack uIItemPack = m_EpicBoxRewards[i];
			uIItemPack.gameObject.SetActive(value: false);
			ItemPackage item = epicRewardByID.item;
			if (item.item == Item.MAIN_PIECE || item.item == Item.SUB_PIECE || item.item == Item.CORE_PIECE || item.item == Item.RANDOM_PIECE)
			{
				Item it = item.item;
				if (item.item == Item.RANDOM_PIECE)
				{
					it = GameManager.Instance.GetRandomDevicePieceItem();
				}
				int randomPiece = GetRandomPiece(it);
				Sprite pieceSprite = GameManager.Instance.GetPieceSprite(randomPiece, it);
				uIItemPack.SetupPiece(pieceSprite, epicRewardByID.item.GetAmount().ToString());
				ProfileManager.Instance.ProcessDeviceItemPack(randomPiece, item.GetAmount(), it);
			}
			else
			{
				// Non-piece epic rewards index m_EpicRewardSprites by id minus one, so id 16 uses
				// entry 15.
				Sprite icon = m_EpicRewardSprites[rewardId - 1];
				uIItemPack.Setup(icon, epicRewardByID.item.GetAmount().ToString(), Color.yellow);
				ProfileManager.Instance.ProcessItemPack(epicRewardByID.item, PACK_SOURCE.BOX, true);
			}
			rewardItems[i] = epicRewardByID.item.item;
			rewardAmounts[i] = epicRewardByID.item.GetAmount();
		}
		GameManager.Instance.m_AnalyticsManager.LogOpenEpicBox(rewardItems, rewardAmounts);
		m_PanelRewards.SetActive(value: true);
		m_PanelNormalRewards.SetActive(value: false);
		m_PanelEpicRewards.SetActive(value: true);
		UpdateButton();
		StartCoroutine(coShowingEpicRewards());
	}

	private IEnumerator coShowingEpicRewards()
	{
		for (int i = 0; i < m_EpicBoxRewards.Count; i++)
		{
			m_EpicBoxRewards[i].gameObject.SetActive(value: true);
			yield return Yielders.Get(0.5f);
		}
		EventManager.TriggerEvent("UpdateGold");
		EventManager.TriggerEvent("UpdateDiamond");
	}

	/// <summary>
	/// Closes the reward panel and sets idle animations on track 2, which the completion handlers
	/// ignore. It then unlocks the open buttons and the back key, which have been held since the
	/// open.
	/// </summary>
	public void OnClaim()
	{
		m_NormalBox.AnimationState.SetAnimation(2, "box1-idle", loop: false);
		m_EpicBox.AnimationState.SetAnimation(2, "box2-idle", loop: false);
		m_PanelRewards.SetActive(value: false);
		TurnOpenButton(isTurn: true);
		GUIManager.Instance.HoldBackkey(_isHold: false);
	}

	public void OnCloseBuyBox()
	{
		m_PanelBuyBox.SetActive(value: false);
	}

	/// <summary>
	/// Fills the shared buy panel for type 1, a normal box bought with gold, or type 2, an epic box
	/// bought with gems; any other value changes nothing.
	/// </summary>
	public void OnOpenBuyBox(int type)
	{
		switch (type)
		{
		case 1:
			m_PanelBuyBox.SetActive(value: true);
			m_ButtonWatch.gameObject.SetActive(value: true);
			// For normal boxes the watch button stays visible but is disabled, with sprite 0, when
			// no ad opens remain.
			if (ProfileManager.Instance.GetMyProfile().GetAdsNormalBox() > 0)
			{
				m_ButtonWatch.interactable = true;
				m_ButtonWatch.image.sprite = m_ButtonSprites[2];
			}
			else
			{
				m_ButtonWatch.interactable = false;
				m_ButtonWatch.image.sprite = m_ButtonSprites[0];
			}
			m_ButtonBuy.image.sprite = m_ButtonSprites[1];
			m_ImageCurrency.sprite = GameManager.Instance.m_GoldIcon;
			m_LabelBuyingTitle.text = GameManager.Instance.GetGameTextByID(212);
			m_LabelOpenPrice.text = GameManager.Instance.GetGameData().GetNormalBoxPrice().ToString();
			// Removing the listeners first keeps only the handler for the type shown, so the buy
			// button never buys both kinds.
			m_ButtonBuy.onClick.RemoveAllListeners();
			m_ButtonBuy.onClick.AddListener(delegate
			{
				OnBuyBox(1);
			});
			m_ImageBuyBox.sprite = m_BoxSprites[0];
			// Also selects the in-app pack that the IAP button will buy; its label shows the
			// amount of the pack's first item.
			m_SelectedPackage = GameManager.Instance.GetGameData().GetIAPPackageByProductID("com.infinite.shooting.galaxy.attack.iap.normalbox1");
			m_ImageIAPBox.sprite = GameManager.Instance.GetItemSpriteByID(Item.NORMAL_BOX);
			m_LabelIAPBuyAmount.text = "+" + m_SelectedPackage.GetItemPacks()[0].GetAmount().ToString();
			m_LabelIAPPrice.text = m_SelectedPackage.GetCurrentPrice();
			m_LabelBoxDes.text = GameManager.Instance.GetGameTextByID(230);
			break;
		case 2:
			m_PanelBuyBox.SetActive(value: true);
			m_ButtonWatch.gameObject.SetActive(value: false);
			m_ButtonBuy.image.sprite = m_ButtonSprites[3];
			m_ImageCurrency.sprite = GameManager.Instance.m_GemIcon;
			m_LabelBuyingTitle.text = GameManager.Instance.GetGameTextByID(211);
			m_LabelOpenPrice.text = GameManager.Instance.GetGameData().GetEpicBoxPrice().ToString();
			m_ButtonBuy.onClick.RemoveAllListeners();
			m_ButtonBuy.onClick.AddListener(delegate
			{
				OnBuyBox(2);
			});
			m_ImageBuyBox.sprite = m_BoxSprites[1];
			m_SelectedPackage = GameManager.Instance.GetGameData().GetIAPPackageByProductID("com.infinite.shooting.galaxy.attack.iap.epicbox1");
			m_ImageIAPBox.sprite = GameManager.Instance.GetItemSpriteByID(Item.EPIC_BOX);
			m_LabelIAPBuyAmount.text = "+" + m_SelectedPackage.GetItemPacks()[0].GetAmount().ToString();
			m_LabelIAPPrice.text = m_SelectedPackage.GetCurrentPrice();
			m_LabelBoxDes.text = GameManager.Instance.GetGameTextByID(231);
			break;
		}
	}

	/// <summary>
	/// Buys whichever pack OnOpenBuyBox selected last.
	/// </summary>
	public void OnBuyIAPBoxesPack()
	{
		ProfileManager.Instance.BuyIAPItem(m_SelectedPackage.productID);
	}

	/// <summary>
	/// Spends gold or gems, adds one stored box and reopens through OnOpenNormalBox or
	/// OnOpenEpicBox, which then finds the stored box and plays the open animation. Without enough
	/// currency it offers the matching shop instead.
	/// </summary>
	public void OnBuyBox(int type)
	{
		switch (type)
		{
		case 1:
		{
			int normalBoxPrice2 = GameManager.Instance.GetGameData().GetNormalBoxPrice();
			if (ProfileManager.Instance.IsEnoughGold(normalBoxPrice2))
			{
				OnCloseBuyBox();
				ProfileManager.Instance.ConsumeGold(normalBoxPrice2, CONSUME_CHANNEL.SPIN_BOX, true);
				ProfileManager.Instance.GetMyProfile().AddStorageNormalBox(1);
				OnOpenNormalBox();
			}
			else
			{
				GUIManager.Instance.ShowAskOpenGoldShop();
			}
			break;
		}
		case 2:
		{
			int epicBoxPrice2 = GameManager.Instance.GetGameData().GetEpicBoxPrice();
			if (ProfileManager.Instance.IsEnoughDiamond(epicBoxPrice2))
			{
				OnCloseBuyBox();
				ProfileManager.Instance.ConsumeGem(epicBoxPrice2, CONSUME_CHANNEL.SPIN_BOX, true);
				ProfileManager.Instance.GetMyProfile().AddStorageEpicBox(1);
				OnOpenEpicBox();
			}
			else
			{
				GUIManager.Instance.ShowAskOpenGemShop();
			}
			break;
		}
		}
	}

	/// <summary>
	/// Logs the watch, then shows a rewarded video; only the success callback opens a box.
	/// </summary>
	public void OnWatch()
	{
		GameManager.Instance.m_AnalyticsManager.LogWatchVideo(VideoRewardType.BOX);
		AdsManager.Instance.ShowRewardVideo(OnWatchSuccess, OnWatchFail);
	}

	private void OnWatchFail()
	{
	}

	/// <summary>
	/// Closes the buy panel and opens the box directly, skipping the count check in
	/// OnOpenNormalBox, then spends one ad open.
	/// </summary>
	private void OnWatchSuccess()
	{
		OnCloseBuyBox();
		OpenNormalBox();
		ProfileManager.Instance.GetMyProfile().ConsumeAdsNormalBox();
	}

	/// <summary>
	/// Enables or disables both open buttons together: false during an opening, true again after a
	/// claim or Setup.
	/// </summary>
	public void TurnOpenButton(bool isTurn)
	{
		m_ButtonNormalBox.interactable = isTurn;
		m_ButtonEpicBox.interactable = isTurn;
	}

	/// <summary>
	/// Plays the click sound and shrinks the button to 90 percent over 0.05 seconds. It then runs
	/// the callback and scales the button back to full size over another 0.05 seconds.
	/// </summary>
	public void OnSelectFunction(Button _bt, UnityAction _callback)
	{
		SoundManager.Instance.PlayButtonClick(_bt.transform.position);
		_bt.transform.DOScale(new Vector3(0.9f, 0.9f, 1f), 0.05f).OnComplete(delegate
		{
			_callback();
			_bt.transform.DOScale(new Vector3(1f, 1f, 1f), 0.05f);
		});
	}

	/// <summary>
	/// After the base close, fires the gold and diamond update events so other views show the
	/// balances changed here.
	/// </summary>
	public override void OnClose()
	{
		base.OnClose();
		EventManager.TriggerEvent("UpdateGold");
		EventManager.TriggerEvent("UpdateDiamond");
	}

	/// <summary>
	/// Maps a piece type to a piece id from its weighted table; any other item, including an
	/// unresolved RANDOM_PIECE, yields id 1.
	/// </summary>
	public int GetRandomPiece(Item it)
	{
		switch (it)
		{
		case Item.MAIN_PIECE:
			return GetRandomMainShipID();
		case Item.SUB_PIECE:
			return GetRandomSubShipID();
		case Item.CORE_PIECE:
			return GetRandomCorePowerID();
		default:
			return 1;
		}
	}

	/// <summary>
	/// Draws a main ship id from 1 to 5 with weights 30, 25, 20, 15 and 10, which sum to 100; a
	/// fresh table is built on every call.
	/// </summary>
	public int GetRandomMainShipID()
	{
		ChanceTable<int> chanceTable = new ChanceTable<int>();
		chanceTable.addItem(1, 30);
		chanceTable.addItem(2, 25);
		chanceTable.addItem(3, 20);
		chanceTable.addItem(4, 15);
		chanceTable.addItem(5, 10);
		return chanceTable.GetRandomItem();
	}

	/// <summary>
	/// Draws a sub ship id from 1 to 4 with weights 30, 25, 25 and 20, which sum to 100.
	/// </summary>
	public int GetRandomSubShipID()
	{
		ChanceTable<int> chanceTable = new ChanceTable<int>();
		chanceTable.addItem(1, 30);
		chanceTable.addItem(2, 25);
		chanceTable.addItem(3, 25);
		chanceTable.addItem(4, 20);
		return chanceTable.GetRandomItem();
	}

	/// <summary>
	/// Draws a core power id from 1 to 3 with weights 35, 35 and 30, which sum to 100.
	/// </summary>
	public int GetRandomCorePowerID()
	{
		ChanceTable<int> chanceTable = new ChanceTable<int>();
		chanceTable.addItem(1, 35);
		chanceTable.addItem(2, 35);
		chanceTable.addItem(3, 30);
		return chanceTable.GetRandomItem();
	}
}
