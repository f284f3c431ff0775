/*
 * Runs a twelve-slot reward wheel popup. Setup fills the slot icons, the amounts and a weighted
 * chance table from the game data's spin packages, and each spin entry point (ticket, free, gold,
 * rewarded video) pays its cost and starts coSpin. coSpin draws a weighted slot, then turns
 * m_SpinnerImage through speed-up, coast and slow-down phases while adding the same degrees to
 * delta. Every frame, Update maps delta to the slot under the pointer, moves the highlight and
 * refreshes the buttons. Once the wheel settles, coSpin grants that slot's prize, and IsSpinning
 * and HoldBackkey keep input locked for the whole spin.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;

public class PopupSpin : UICanvas {
    public RectTransform m_SpinnerImage;
    public float m_AccelerationUp;
    public float m_AccelerationDown;
    public float m_AccelerationDownDown;

    public float m_TimeSpeedUp;

    public Image[] m_SlotImage;
    public Image[] m_RewardImages;
    public Image[] m_HightlightImages;
    public Sprite[] m_SlotSprite;


    public Image m_PrizeImage;
    public Image m_ImagePiece;
    public Sprite[] m_PrizeSprite;

    public Sprite[] m_ButtonFreeSprites;
    public Sprite[] m_ButtonAdsSprites;

    public Text m_AmountText;
    public Text m_LabelSpinCost;
    public Text m_LabelSpinCost2;
    public Text m_LabelFreeCooldownTime;
    public Text m_LabelWatchCooldownTime;
    public Text m_LabelButtonWatch;
    public Text m_LabelRemainSpin;

    public Text m_LabelIAPAmount;
    public Text m_LabelIAPPrice;

    public Text[] m_RewardAmounts;
    /// <summary>
    /// Degrees per slot; with m_TotalSlot = 12, the slots cover 360 degrees.
    /// </summary>
    float m_ShiftAngle = 30f;

    ChanceTable<int> m_RewardChanceTable = new ChanceTable<int>();
    /// <summary>
    /// Index of the slot that Update last mapped from delta; it is -1 until the first mapping, so
    /// no sprite is restored on that frame.
    /// </summary>
    int m_CurretSlotImage = -1;
    int m_TotalSlot = 12;
    /// <summary>
    /// Total clockwise turn of the wheel in degrees, advanced by coSpin in step with
    /// m_SpinnerImage; Update reads it to find the slot under the pointer.
    /// </summary>
    float delta = 0;

    // Effect
    public GameObject m_PrizeObject;

    public GameObject m_Effect;

    public GameObject m_PanelOutOfTicket;
    public GameObject m_PanelFreeCooldown;
    public GameObject m_PanelAdsCooldown;

    public Button m_ButtonSpin;
    public Button m_ButtonClose;
    public Button m_ButtonWatch;
    public Button m_ButtonGold;
    public Button m_ButtonFree;
    public Button m_ButtonIAPSpin;

    Image m_PreviousHightlightImage;
    Image m_CurrentHighlightImage;

    /// <summary>
    /// True while coSpin runs; RefreshSpinButtonState returns early so it does not re-enable
    /// buttons in the middle of a spin.
    /// </summary>
    bool IsSpinning;
    /// <summary>
    /// Set when this popup has requested a rewarded video, so OnWatchSuccess grants a spin only for
    /// its own request.
    /// </summary>
    bool m_IsWaitingAds;

    void Awake() {
        Init(false);

        //Events
        EventManager.StartListening("OnWatchSuccess", OnWatchSuccess);
        EventManager.StartListening("UpdateTickets", UpdateTickets);
        // Overrides any inspector value with the main camera's first child, so Camera.main must
        // exist and have a child when Awake runs.
        m_Effect = Camera.main.transform.GetChild(0).gameObject;
    }

    void Start() {
        GUIManager.Instance.AddClickEvent(m_ButtonIAPSpin, OnBuyIAPTickets);
    }

    /// <summary>
    /// Resets the popup before it is shown: it re-enables every button, rebuilds the chance table
    /// and the reward visuals, and refreshes the ticket, cost and IAP labels.
    /// </summary>
    public void Setup() {
        IsSpinning = false;
        m_ButtonSpin.interactable = true;
        m_ButtonClose.interactable = true;
        m_ButtonWatch.interactable = true;
        m_ButtonGold.interactable = true;
        m_ButtonFree.interactable = true;
        m_ButtonIAPSpin.interactable = true;

        GUIManager.Instance.HoldBackkey(false);
        // Cleared first so that a repeated Setup does not add each package's weight a second time.
        m_RewardChanceTable.clearTable();

        List<SpinPackage> spinPackages = GameManager.Instance.GetGameData().GetSpinePackages();
        // The arrays are indexed by package position, so m_RewardImages, m_RewardAmounts,
        // m_SlotSprite and m_PrizeSprite need at least as many entries as there are packages.
        for (int i = 0; i < spinPackages.Count; i++) {
            SpinPackage spinPackage = spinPackages[i];

            m_RewardImages[i].sprite = m_SlotSprite[i];

            m_RewardAmounts[i].text = spinPackage.item.GetAmount().ToString();

            // Slot index i is the table item, weighted by the package's chance cast to int; coSpin
            // draws its target from this table.
            m_RewardChanceTable.addItem(i, (int)spinPackage.chance);

            // Non-piece prizes later show m_PrizeSprite[slot], so it mirrors the slot icon.
            m_PrizeSprite[i] = m_SlotSprite[i];
        }

        //Hide all Highlight Image
        for (int i = 0; i < m_HightlightImages.Length; i++) {
            Image pHightlightImage = m_HightlightImages[i];

            Color color = pHightlightImage.color;
            color.a = 0f;
            pHightlightImage.color = color;
        }

        m_PreviousHightlightImage = null;
        m_CurrentHighlightImage = null;

        //Setup data
        m_LabelRemainSpin.text = ProfileManager.Instance.GetMyProfile().GetRemainingSpinTime().ToString();
        m_LabelSpinCost.text = ProfileManager.Instance.GetMyProfile().GetSpinCost().ToString();
        m_LabelSpinCost2.text = ProfileManager.Instance.GetMyProfile().GetSpinCost().ToString();
        // The spin-ticket IAP package; its current price and the amount of its first item pack
        // fill the IAP labels.
        IAPPackage tickets = GameManager.Instance.GetGameData().GetIAPPackageByProductID("com.infinite.shooting.galaxy.attack.iap.spinticket1");
        m_LabelIAPPrice.text = tickets.GetCurrentPrice();
        m_LabelIAPAmount.text = tickets.GetItemPacks()[0].GetAmount().ToString();
        m_PanelOutOfTicket.SetActive(false);
    }

    /// <summary>
    /// Plays the free button's tween only when free spins remain; RefreshSpinButtonState makes the
    /// same choice on every idle frame.
    /// </summary>
    private void OnEnable() {
        if (ProfileManager.Instance.GetMyProfile().GetFreeSpin() > 0) {
            m_ButtonFree.GetComponent<DOTweenAnimation>().DOPlay();
        }
        else {
            m_ButtonFree.GetComponent<DOTweenAnimation>().DOPause();
        }

    }

    /// <summary>
    /// A close request first dismisses the out-of-ticket panel if it is open; only the next request
    /// closes the popup.
    /// </summary>
    public override void OnClose() {
        if (m_PanelOutOfTicket.activeInHierarchy) {
            m_PanelOutOfTicket.SetActive(false);
            return;
        }
        base.OnClose();
    }

    // Update is called once per frame
    void Update() {
        // Drops whole turns so that delta maps onto the 12 slots.
        while (delta > 360f) {
            delta -= 360;
        }

        // Slots count backwards from delta: delta 0 gives 11, delta 45 gives 12 - 1 - 1 = 10, and
        // delta 345 gives 11 - 11 = 0.
        int current = m_TotalSlot - 1 - Mathf.FloorToInt(delta / m_ShiftAngle);
        if (current != m_CurretSlotImage) {
            // Restores the sprite of the slot being left; skipped on the first mapping, when no
            // slot is current yet.
            if (m_CurretSlotImage != -1) {
                m_SlotImage[m_CurretSlotImage].sprite = m_SlotSprite[m_CurretSlotImage];
            }

            m_CurretSlotImage = current;

            // Only one highlight is opaque at a time: the new slot's alpha goes to 1 and the
            // previous slot's alpha goes back to 0.
            m_PreviousHightlightImage = m_CurrentHighlightImage;

            Image pHightlightImage = m_HightlightImages[m_CurretSlotImage];
            Color color = pHightlightImage.color;
            color.a = 1f;
            pHightlightImage.color = color;
            m_CurrentHighlightImage = pHightlightImage;
            if (m_PreviousHightlightImage != null) {
                Color previousColor = m_PreviousHightlightImage.color;
                previousColor.a = 0f;
                m_PreviousHightlightImage.color = previousColor;
            }
        }

        RefreshSpinButtonState();
    }

    void UpdateTickets() {
        m_LabelRemainSpin.text = ProfileManager.Instance.GetMyProfile().GetRemainingSpinTime().ToString();
    }

    /// <summary>
    /// Sets the watch and free buttons and their cooldown panels from the profile's ads-spin and
    /// free-spin counts; does nothing while a spin runs.
    /// </summary>
    public void RefreshSpinButtonState() {
        if (IsSpinning) {
            return;
        }

        bool hasAdsSpin = ProfileManager.Instance.GetMyProfile().GetAdsSpin() > 0;
        int freeSpin = GameManager.Instance.GetFreeSpin();
        bool showRewardVideo = AdsManager.Instance.IsReadyToShowRewardVideo();

        //Ads cooldown
        if (hasAdsSpin) {
            m_PanelAdsCooldown.SetActive(false);
        }
        else {
            m_PanelAdsCooldown.SetActive(true);
            m_LabelWatchCooldownTime.text = ProfileManager.Instance.GetMyProfile().GetTimeToNextAdsSpin();
        }

        //Watch Button
        if (hasAdsSpin && AdsManager.Instance.IsReadyToShowRewardVideo()) {
            m_ButtonWatch.interactable = true;
            m_ButtonWatch.image.sprite = m_ButtonAdsSprites[0];
        }
        else {
            m_ButtonWatch.interactable = false;
            m_ButtonWatch.image.sprite = m_ButtonAdsSprites[1];
        }

        // With no free spin left, the cooldown panel shows the time to the next free spin and the
        // button tween is paused.
        if (ProfileManager.Instance.GetMyProfile().GetFreeSpin() > 0) {
            m_ButtonFree.image.sprite = m_ButtonFreeSprites[0];
            m_ButtonFree.interactable = true;
            m_PanelFreeCooldown.SetActive(false);
            m_ButtonFree.GetComponent<DOTweenAnimation>().DOPlay();
        }
        else {
            m_ButtonFree.image.sprite = m_ButtonFreeSprites[1];
            m_ButtonFree.interactable = false;
            m_PanelFreeCooldown.SetActive(true);
            m_LabelFreeCooldownTime.text = ProfileManager.Instance.GetMyProfile().GetTimeToNextFreeSpin();
            m_ButtonFree.GetComponent<DOTweenAnimation>().DOPause();
        }
    }

    public void OnBuyIAPTickets() {
        IAPPackage pPackage = GameManager.Instance.GetGameData().GetIAPPackageByProductID("com.infinite.shooting.galaxy.attack.iap.spinticket1");
        ProfileManager.Instance.BuyIAPItem(pPackage.productID);
    }

    /// <summary>
    /// Ticket spin: spends one remaining spin, refreshes the label and starts the wheel, or opens
    /// the out-of-ticket panel when none remain.
    /// </summary>
    public void OnSpin() {


        if (ProfileManager.Instance.GetMyProfile().GetRemainingSpinTime() > 0) {
            ProfileManager.Instance.GetMyProfile().ConsumeRemainingSpin(1);
            UpdateTickets();
            StartCoroutine(coSpin());
        }
        else {
            m_PanelOutOfTicket.SetActive(true);
        }
    }

    /// <summary>
    /// Consumes one free spin and starts the wheel; RefreshSpinButtonState enables m_ButtonFree
    /// only while the profile reports free spins.
    /// </summary>
    public void OnSpinFree() {
        ProfileManager.Instance.GetMyProfile().ConsumeFreeSpin();
        StartCoroutine(coSpin());
    }

    /// <summary>
    /// Gold spin: hides the out-of-ticket panel, then pays GetSpinCost through the SPIN_BOX
    /// channel, or asks to open the shop when gold is short.
    /// </summary>
    public void OnSpinByGold() {

        m_PanelOutOfTicket.SetActive(false);
        int cost = ProfileManager.Instance.GetMyProfile().GetSpinCost();
        if (ProfileManager.Instance.IsEnoughGold(cost)) {
            ProfileManager.Instance.ConsumeGold(cost, CONSUME_CHANNEL.SPIN_BOX, true);
            StartCoroutine(coSpin());
        }
        else {
            GUIManager.Instance.ShowAskOpenShop();
        }
    }

    /// <summary>
    /// Does nothing unless a rewarded video is ready; otherwise logs the view, shows the video and
    /// marks this popup as waiting.
    /// </summary>
    public void OnSpinByWatch() {
        if (AdsManager.Instance.IsReadyToShowRewardVideo()) {
            GameManager.Instance.m_AnalyticsManager.LogWatchVideo(VideoRewardType.SPIN);
            AdsManager.Instance.ShowRewardVideo(OnWatchSuccess, OnWatchFail);
            m_IsWaitingAds = true;
        }
    }

    public void OnClosePanelOutOfTicket() {
        m_PanelOutOfTicket.SetActive(false);
    }

    public void OnWatchFail() {
        m_IsWaitingAds = false;
    }

    /// <summary>
    /// The flag is cleared after the spin starts, so a second success signal for the same video is
    /// ignored.
    /// </summary>
    public void OnWatchSuccess() {
        if (m_IsWaitingAds) {
            ProfileManager.Instance.GetMyProfile().ConsumeAdsSpin();
            StartCoroutine(coSpin());
            m_IsWaitingAds = false;
        }
    }

    /// <summary>
    /// Locks input, draws a weighted slot, spins the wheel so it stops inside that slot, grants the
    /// prize, shows it for 2 seconds, then unlocks input.
    /// </summary>
    IEnumerator coSpin() {
        IsSpinning = true;
        // Lock all input
        float offset = 51;

        m_ButtonSpin.interactable = false;
        m_ButtonClose.interactable = false;
        m_ButtonWatch.interactable = false;
        m_ButtonGold.interactable = false;
        m_ButtonFree.interactable = false;
        m_ButtonIAPSpin.interactable = false;

        GUIManager.Instance.HoldBackkey(true);


        // Random item

        int target = 0;
        // Rerolls until a nonzero index comes up, so slot 0 is never the target.
        while (target == 0) {
            target = m_RewardChanceTable.GetRandomItem();
        }

        // Calculate position to stop
        List<SpinPackage> spinPackages = GameManager.Instance.GetGameData().GetSpinePackages();
        // Stop window inside the target's 30-degree slot, keeping 5 degrees from each edge: for
        // target 3 it runs from 8 * 30 + 5 = 245 to 9 * 30 - 5 = 265, and Update maps delta 255 to
        // 11 - 8 = 3.
        float minAngle = (m_TotalSlot - target - 1) * m_ShiftAngle + 5;
        float maxAngle = (m_TotalSlot - target) * m_ShiftAngle - 5;
        float random = Random.Range(minAngle, maxAngle);

        // Coast distance from the current delta to the chosen angle, minus offset; a full turn is
        // added when it is below 360.
        float x = random - offset - delta;
        if (x < 360f) {
            x += 360f;
        }

        m_PrizeObject.gameObject.SetActive(false);
        m_Effect.gameObject.SetActive(false);

        float velocity = 0f;
        float time = 0f;

        RectTransform r = m_SpinnerImage;

        // Speed up
        while (time <= m_TimeSpeedUp) {
            time += Time.deltaTime;
            Vector3 angle = r.localRotation.eulerAngles;
            delta += Time.deltaTime * velocity;
            angle.z -= Time.deltaTime * velocity;
            velocity += Time.deltaTime * m_AccelerationUp;
            velocity = Mathf.Clamp(velocity, 0, 200);
            r.localRotation = Quaternion.Euler(angle);
            yield return Yielders.EndOfFrame;
        }

        time = 0f;
        // At constant velocity, x takes x / velocity seconds; the coast lasts one second longer
        // than that.
        float turnTime = x / velocity;
        // Let it rotate to point
        float stayTime = 1 + turnTime;
        while (time <= stayTime) {
            time += Time.deltaTime;
            delta += Time.deltaTime * velocity;
            Vector3 angle = r.localRotation.eulerAngles;
            angle.z -= Time.deltaTime * velocity;
            r.localRotation = Quaternion.Euler(angle);
            yield return Yielders.EndOfFrame;
        }

        // Slow down
        while (velocity >= 0.1f) {
            Vector3 angle = r.localRotation.eulerAngles;
            angle.z -= Time.deltaTime * velocity;
            delta += Time.deltaTime * velocity;
            if (velocity > 50) {
                velocity -= Time.deltaTime * m_AccelerationDown;
            }
            else {
                velocity *= 0.95f;
            }
            r.localRotation = Quaternion.Euler(angle);
            yield return Yielders.EndOfFrame;
        }
        // Settle on the chosen angle so the slot under the pointer is the rolled target.
        float correction = Mathf.DeltaAngle(delta, random);
        Vector3 finalAngle = r.localRotation.eulerAngles;
        finalAngle.z -= correction;
        r.localRotation = Quaternion.Euler(finalAngle);
        delta = Mathf.Repeat(delta + correction, 360f);
        // Wait one frame so Update reads the settled slot.
        yield return Yielders.EndOfFrame;
        #region Prize

        m_AmountText.gameObject.SetActive(false);
        // Grants the reward for the slot that Update read from the settled delta.
        ItemPackage prize = ProcessRewardByID(m_CurretSlotImage);
        // Piece prizes keep the sprite that ProcessRewardByID put on m_PrizeImage and show
        // m_ImagePiece; other prizes use the slot's prize sprite.
        if (prize.item == Item.MAIN_PIECE || prize.item == Item.SUB_PIECE || prize.item == Item.CORE_PIECE || prize.item == Item.RANDOM_PIECE) {
            m_ImagePiece.gameObject.SetActive(true);
        }
        else {
            m_ImagePiece.gameObject.SetActive(false);
            m_PrizeImage.sprite = m_PrizeSprite[m_CurretSlotImage];
        }
        m_PrizeImage.SetNativeSize();


        m_PrizeObject.gameObject.SetActive(true);
        m_Effect.gameObject.SetActive(true);
        m_AmountText.text = prize.GetAmount().ToString();

        // The prize and effect stay visible for 2 seconds before input is unlocked and they are
        // hidden.
        yield return Yielders.Get(2f);
        #endregion
        m_ButtonSpin.interactable = true;
        m_ButtonClose.interactable = true;
        m_ButtonWatch.interactable = true;
        m_ButtonGold.interactable = true;
        m_ButtonFree.interactable = true;
        m_ButtonIAPSpin.interactable = true;
        GUIManager.Instance.HoldBackkey(false);

        m_PrizeObject.gameObject.SetActive(false);
        m_Effect.gameObject.SetActive(false);
        IsSpinning = false;
    }


    /// <summary>
    /// Applies the spin package at index id to the profile and logs it. Piece items resolve a
    /// device type (a random one for RANDOM_PIECE) and a piece id, set m_PrizeImage to that piece's
    /// sprite and add the pieces; all other items go through ProcessItemPack with source SPIN.
    /// </summary>
    public ItemPackage ProcessRewardByID(int id) {
        List<SpinPackage> spinPackages = GameManager.Instance.GetGameData().GetSpinePackages();
        ItemPackage prize = spinPackages[id].item;

        if (prize.item == Item.MAIN_PIECE || prize.item == Item.SUB_PIECE || prize.item == Item.CORE_PIECE || prize.item == Item.RANDOM_PIECE) {
            Item deviceType = prize.item;

            if (prize.item == Item.RANDOM_PIECE) {
                deviceType = GameManager.Instance.GetRandomDevicePieceItem();
            }
            int deviceId = GameManager.Instance.GetRandomPieceIDByPart(deviceType);
            Sprite deviceSprite = GameManager.Instance.GetPieceSprite(deviceId, deviceType);

            m_PrizeImage.sprite = deviceSprite;
            ProfileManager.Instance.ProcessDeviceItemPack(deviceId, prize.GetAmount(), deviceType);
        }
        else {
            ProfileManager.Instance.ProcessItemPack(prize, PACK_SOURCE.SPIN, true, 0);
        }

        GameManager.Instance.m_AnalyticsManager.LogSpin(prize.item, prize.GetAmount());

        return prize;
    }
}
