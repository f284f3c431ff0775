/*
 * Popup offering a reward video: before watching it shows two rewards and a ten-second countdown
 * that closes it at zero, and after a successful video it grants the rewards and shows what was
 * received. Setup must run first, since the watch, reward and close paths all read the stored
 * package's first two rewards. Closing logs the second reward type and whether the video was
 * watched.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Defender {
	public class PopupRewardVideo : UICanvas {
		/// <summary>
		/// Set by Setup; index 0 is the first reward, index 1 the second.
		/// </summary>
		RewardVideoPackage m_RewardVideoPackage = null;

		[Header("Before Video")]
		public Image m_ImageFirstRewards = null;
		public Image m_ImageSecondRewards = null;
		public Text m_TextTimeLeft = null;
		public Text m_TextFirstRewardAmountBefore = null;
		public Text m_TextSecondRewardDes = null;
		public Text m_TextSecondRewardsAmountBefore = null;
		public Button m_ButtonWatchVideo = null;

		[Header("Reward After Video")]
		public GameObject m_PanelReward = null;
		public GameObject m_FirstReward = null;
		public GameObject m_SecondReward = null;
		public Image m_ImageFirstRewardAfter = null;
		public Text m_TextFirstRewardAmountAfter = null;
		public Image m_ImageGem2 = null;
		public Image m_ImagePiece2 = null;
		public Image m_ImageNormal2 = null;
		public Text m_TextSecondRewardAmountAfter = null;

		/// <summary>
		/// Set only by a successful video; OnClose reports it to analytics.
		/// </summary>
		private bool IsWatch;

		/// <summary>
		/// Seconds until the popup closes itself; InitBase puts it back to 10 on each Setup.
		/// </summary>
		private float m_TimeLeft = 10.0f;

		private void Awake() {
			Init (false);
		}

		void Start(){
			GUIManager.Instance.AddClickEvent (m_ButtonWatchVideo, OnWatch);
		}

		void Update(){
			// Counts down while positive; the tick that crosses zero clamps to 0 and closes once,
			// after which this check stops all further updates.
			if (m_TimeLeft > 0) {
				m_TimeLeft -= Time.deltaTime;
				if (m_TimeLeft < 0) {
					m_TimeLeft = 0;
					OnClose ();
				}
				m_TextTimeLeft.text = m_TimeLeft.ToString();
			}
		}

		/// <summary>
		/// The package needs at least two rewards; the close callback goes to InitBase, which also
		/// hides the reward panel and restarts the timer.
		/// </summary>
		public void Setup( RewardVideoPackage rewards , UnityEngine.Events.UnityAction _onCloseCallback ) {
			m_RewardVideoPackage = rewards;

			ItemPackage first = rewards.rewards [0];
			SetupFirstRewards (first.item, first.GetAmount ());

			ItemPackage second = rewards.rewards [1];
			SetupSecondRewards (second.item, second.GetAmount ());

            InitBase( _onCloseCallback );
		}

		public void SetupFirstRewards( Item _item , int _amount ) {
			m_TextFirstRewardAmountBefore.text = _amount.ToString ();
			m_ImageFirstRewards.sprite = GameManager.Instance.GetItemSpriteByID (_item);
			m_TextTimeLeft.text = _amount.ToString ();
		}

		public void SetupSecondRewards( Item _item , int _amount ) {
			// Item types not listed leave the second-reward texts and sprite unchanged.
			switch (_item) {
			case Item.GEM:
				m_TextSecondRewardDes.text = GameManager.Instance.GetGameTextByID (302);
					// Fixed label "100" rather than _amount; that is the largest bonus the gem
					// table in OnWatchSuccess can roll.
					m_TextSecondRewardsAmountBefore.text = "100";
				m_ImageSecondRewards.sprite = GameManager.Instance.m_GemIcon;
				break;
			case Item.NORMAL_BOX:
				m_TextSecondRewardDes.text = GameManager.Instance.GetGameTextByID (212);
				m_TextSecondRewardsAmountBefore.text = (_amount).ToString ();
				m_ImageSecondRewards.sprite = GameManager.Instance.GetItemSpriteByID (_item);
				break;
			case Item.MAIN_PIECE:
			case Item.SUB_PIECE:
			case Item.CORE_PIECE:
				m_TextSecondRewardDes.text = GameManager.Instance.GetGameTextByID (303);
				m_TextSecondRewardsAmountBefore.text = (_amount).ToString ();
				m_ImageSecondRewards.sprite = GameManager.Instance.GetItemSpriteByID (_item);
				break;
			}
		}

        private void InitBase(UnityEngine.Events.UnityAction _onCloseCallback)
		{
			m_PanelReward.gameObject.SetActive (false);
			m_TimeLeft = 10.0f;
            // CloseCallback belongs to the UICanvas base.
            CloseCallback = _onCloseCallback;
        }

		public void OnWatch() {
            // A failed video closes the popup with no reward.
            AdsManager.Instance.ShowRewardVideo(OnWatchSuccess, OnWatchFail );
		}

		private void OnWatchSuccess() {
			IsWatch = true;
			m_PanelReward.gameObject.SetActive (true);
			// All three second-reward images start hidden; the switch below turns on the one that
			// fits.
			m_ImageGem2.gameObject.SetActive (false);
			m_ImagePiece2.gameObject.SetActive (false);
			m_ImageNormal2.gameObject.SetActive (false);
			ItemPackage first = m_RewardVideoPackage.rewards [0];
			m_TextFirstRewardAmountAfter.text = first.GetAmount ().ToString ();
			// The first reward is granted as gold, whatever its item type.
			ProfileManager.Instance.AddGold (first.GetAmount (), CURRENCY_CHANNEL.WATCH_VIDEO, true);

			ItemPackage second = m_RewardVideoPackage.rewards [1];
			switch (second.item) {
			case Item.GEM:
				// The gem bonus is rolled here, not taken from the package: six pairs whose second
				// numbers add up to 100, and the drawn value is both shown and granted.
				ChanceTable<int> table = new ChanceTable<int> ();
				table.addItem (10, 60);
				table.addItem (20, 23);
				table.addItem (30, 12);
				table.addItem (50, 3);
				table.addItem (75, 1);
				table.addItem (100, 1);
				int bonus_gem = table.GetRandomItem ();
				m_SecondReward.SetActive (true);
				m_TextSecondRewardAmountAfter.text = bonus_gem.ToString ();
				m_ImageGem2.gameObject.SetActive (true);
				ProfileManager.Instance.AddGem (bonus_gem, CURRENCY_CHANNEL.WATCH_VIDEO , true);
				break;
			case Item.NORMAL_BOX:
				m_SecondReward.SetActive (true);
				m_TextSecondRewardAmountAfter.text = second.GetAmount ().ToString ();
				m_ImageNormal2.gameObject.SetActive (true);
				ProfileManager.Instance.GetMyProfile ().AddStorageNormalBox (second.GetAmount ());
				break;
			case Item.MAIN_PIECE:
				m_SecondReward.SetActive (true);
				// Piece rewards go to a random ship or core picked at watch time, and the shown
				// sprite is for that same id.
				int id_main = GameManager.Instance.GetRandomMainShipID ();
				m_TextSecondRewardAmountAfter.text = second.GetAmount ().ToString ();
				m_ImagePiece2.gameObject.SetActive (true);
				m_ImagePiece2.sprite = GameManager.Instance.GetPieceSprite (id_main, Item.MAIN_PIECE);
				ProfileManager.Instance.GetMyProfile ().AddPiece (id_main, second.GetAmount (), PartType.MAIN);
				break;
			case Item.SUB_PIECE:
				m_SecondReward.SetActive (true);
				int id_sub = GameManager.Instance.GetRandomSubShipID ();
				m_TextSecondRewardAmountAfter.text = second.GetAmount ().ToString ();
				m_ImagePiece2.gameObject.SetActive (true);
				m_ImagePiece2.sprite = GameManager.Instance.GetPieceSprite (id_sub, Item.SUB_PIECE);
				ProfileManager.Instance.GetMyProfile ().AddPiece (id_sub, second.GetAmount (), PartType.SUB);
				break;
			case Item.CORE_PIECE:
				m_SecondReward.SetActive (true);
				int id_core = GameManager.Instance.GetRandomCorePowerID ();
				m_TextSecondRewardAmountAfter.text = second.GetAmount ().ToString ();
				m_ImagePiece2.gameObject.SetActive (true);
				m_ImagePiece2.sprite = GameManager.Instance.GetPieceSprite (id_core, Item.CORE_PIECE);
				ProfileManager.Instance.GetMyProfile ().AddPiece (id_core, second.GetAmount (), PartType.COREPOWER);
				break;
			}
		}

		private void OnWatchFail() {
				OnClose();
		}

		public override void OnClose ()
		{
			base.OnClose ();
			// Needs a package from Setup, since it reads rewards[1].
			GameManager.Instance.m_AnalyticsManager.LogEventShowRewardVideo (m_RewardVideoPackage.rewards [1].item, IsWatch);
		}
	}

}
