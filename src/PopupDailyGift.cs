/*
 * Shows a daily-reward calendar. Setup loads the gift packs from game data into the
 * UIDailyGiftItem cards and marks the days before the profile's daily-gift index as past. It then
 * scrolls to and pulses the current card, and shows either the claim or the close button. Claiming
 * grants the current pack's first entry as gold or gems and its second through the profile's
 * item-pack processing, then adds VIP daily bonuses when the profile allows them. It also records
 * the claim time and closes the popup after two seconds. Clicks play a sound and a short press
 * tween before their handler runs; the callback given to Setup fires once closing has finished.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections.Generic;
using System;

public class PopupDailyGift : UICanvas {
    public Text _txtButtonClaim;
    public RectTransform m_ScrollContent;
    public Sprite[] _spriteGiftLayout;
    public Sprite[] _boosterSprite, _Gift2Sprites, _vipSprites;
    public UIDailyGiftItem[] Gifts;
    public Button _btClose;
    public Button _btClaim;
    public DateTime LastGiftDateTime;
    public Image m_ImageCurrentDailyGift;
    public UnityAction m_CloseCallback;
    /// <summary>
    /// Index of today's gift, read from the profile in Setup. OnClaim uses it to pick both the card
    /// and the pack, so it must stay below Gifts.Length and the pack count.
    /// </summary>
    public int DayCount;

    private List<DailyGiftPack> _DailyGiftPacks = new List<DailyGiftPack>();
    /// <summary>
    /// Holds GameManager.dCurrent as it was just before LoadTimeCurrent runs; it is handed to the
    /// profile as the claim moment.
    /// </summary>
    private DateTime dClaim;

    private void Awake() {
        Init(ignoreHideAction: false);
    }
    private void OnEnable() {
        // Outside the main menu scene, the main buttons panel is shown along with this popup.
        if (!GameManager.Instance.GetScenename().Contains("MainMenu")) {
            GUIManager.Instance.ShowPanelMainButtons(true);
        }
    }
    /// <summary>
    /// Setup popup with gift.
    /// </summary>
    public void Setup(bool enableClaim, UnityAction closeCallback = null) {
        m_CloseCallback = closeCallback;
        // Cards are filled first so their content is in place before today's card is highlighted
        // below.
        LoadDailyGift();
        DayCount = ProfileManager.Instance.GetMyProfile().GetDailyGiftIndex();
        int day = DayCount;

        for (int i = 0; i < Gifts.Length; ++i) {
            // Pauses any tween on each card, such as the pulse from an earlier Setup, so only
            // today's card keeps animating.
            Gifts[i].transform.DOPause();
            // Example with day 3: cards 0 to 2 are dimmed to half alpha and show child 4, while
            // card 3 onward stays opaque with child 4 hidden.
            if (i >= day) {
                Gifts[i].GetComponent<CanvasGroup>().alpha = 1;
            } else {
                Gifts[i].GetComponent<CanvasGroup>().alpha = 0.5f;
            }

            if (i < day) {
                Gifts[i].transform.GetChild(4).gameObject.SetActive(true);
                // Scale is reset to 1 in both branches because ShowEff tweens this child's scale.
                Gifts[i].transform.GetChild(4).transform.localScale = new Vector3(1, 1, 1);
            } else {
                Gifts[i].transform.GetChild(4).gameObject.SetActive(false);
                Gifts[i].transform.GetChild(4).transform.localScale = new Vector3(1, 1, 1);
            }
        }

        Vector3 localPos = m_ScrollContent.anchoredPosition;
        // The content's y is the negation of the card's y, minus 150. Example: a card at y = -600
        // gives posY = 600 - 150 = 450.
        float posY = -Gifts[day].GetComponent<RectTransform>().anchoredPosition.y - 150;
        Vector3 newPos = new Vector3(localPos.x, posY, 0);
        m_ScrollContent.anchoredPosition = newPos;

        // Endless yoyo between the current scale and 1.1, 0.7 s per half; the next Setup's DOPause
        // stops it.
        Gifts[day].transform.DOScale(1.1f, 0.7f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear);

        // Moves the marker image under today's card and centres it there.
        m_ImageCurrentDailyGift.transform.SetParent(Gifts[day].transform);
        m_ImageCurrentDailyGift.transform.localPosition = new Vector3(0, 0, 0);

        // Listeners are cleared before adding so repeated Setup calls do not stack handlers.
        _btClaim.onClick.RemoveAllListeners();
        _btClaim.onClick.AddListener(OnClaimHanlder);

        _btClose.onClick.RemoveAllListeners();
        _btClose.onClick.AddListener(OnCloseHanlder);

        // Exactly one of claim or close is visible; OnClaim refuses to run while the claim button
        // is hidden.
        if(enableClaim) {
            _btClaim.gameObject.SetActive(true);
            _btClose.gameObject.SetActive(false);
        } else {
            _btClaim.gameObject.SetActive(false);
            _btClose.gameObject.SetActive(true);
        }
    }

    private void LoadDailyGift() {
        _DailyGiftPacks = GameManager.Instance.GetGameData().GetDailyGift();
        // Card i shows pack i, so Gifts needs at least as many entries as game data returns; each
        // card is labelled with day number i + 1.
        for (int i = 0; i < _DailyGiftPacks.Count; ++i) {
            DailyGiftPack obj = _DailyGiftPacks[i];

            List<ItemPackage> packages = obj.GetDailyPackage();
            UIDailyGiftItem m_Gift = Gifts[i];

            // The layout sprite index follows the type: GOLD 0, GEM 1, OTHER 2, OTHER2 3. Any
            // other type keeps the card's current layout.
            if (obj._DailyGiftType == DailyGiftType.GOLD) {
                m_Gift.SetLayoutImage(_spriteGiftLayout[0]);
            } else if (obj._DailyGiftType == DailyGiftType.GEM) {
                m_Gift.SetLayoutImage(_spriteGiftLayout[1]);
            } else if (obj._DailyGiftType == DailyGiftType.OTHER) {
                m_Gift.SetLayoutImage(_spriteGiftLayout[2]);
            } else if (obj._DailyGiftType == DailyGiftType.OTHER2) {
                m_Gift.SetLayoutImage(_spriteGiftLayout[3]);
            }

            // Each pack is read as two entries. Entry 0 is the currency, gold or gem, choosing
            // _Gift2Sprites slot 0 or 1; entry 1 is the extra item. If entry 0 is neither, SetUp
            // is not called for that card.
            if (packages[0].item == Item.GOLD) {
                m_Gift.SetUp(i + 1, GetItemSprite(packages[1].item), packages[1].GetAmount(), _Gift2Sprites[0], packages[0].GetAmount());
            } else if (packages[0].item == Item.GEM) {
                m_Gift.SetUp(i + 1, GetItemSprite(packages[1].item), packages[1].GetAmount(), _Gift2Sprites[1], packages[0].GetAmount());
            }
        }
    }

    /// <summary>
    /// Maps the listed items, in order, to _boosterSprite slots 0 to 9; any other item gives null.
    /// </summary>
    private Sprite GetItemSprite(Item it) {
        switch (it) {
            case Item.BOOSTER_B:
                return _boosterSprite[0];
            case Item.BOOSTER_DOUBLEGOLD:
                return _boosterSprite[1];
            case Item.BOOSTER_MAGNET:
                return _boosterSprite[2];
            case Item.BOOSTER_HP:
                return _boosterSprite[3];
            case Item.FREE_RESELECT:
                return _boosterSprite[4];
            case Item.NORMAL_BOX:
                return _boosterSprite[5];
            case Item.EPIC_BOX:
                return _boosterSprite[6];
            case Item.SPIN_TICKET:
                return _boosterSprite[7];
            case Item.SUPER_SHIELD:
                return _boosterSprite[8];
            case Item.SUPER_BOOM:
                return _boosterSprite[9];
        }
        return null;
    }

    private void OnCloseHanlder() {
        SoundManager.Instance.PlayButtonClick(_btClose.transform.position);
        OnButtonCallBack(_btClose, OnClose);
    }
    private void OnClaimHanlder() {
        SoundManager.Instance.PlayButtonClick(_btClaim.transform.position);
        OnButtonCallBack(_btClaim, OnClaim);
    }

    private void OnClaim() {
        // A second tap, queued through OnButtonCallBack's tween, arrives after the first claim has
        // hidden the button and stops here, so one Setup pays out once.
        if (!_btClaim.gameObject.activeSelf) return;
        dClaim = GameManager.Instance.dCurrent;
        // dCurrent is read before LoadTimeCurrent, so the claim is stamped with the previously
        // loaded time.
        GameManager.Instance.LoadTimeCurrent();
        int i = DayCount;
        ShowEff(Gifts[i].transform);
        DailyGiftPack obj = _DailyGiftPacks[i];
        List<ItemPackage> packages = obj.GetDailyPackage();

        if (packages[0].item == Item.GOLD) {
            ProfileManager.Instance.AddGold(packages[0].GetAmount());
        } else if (packages[0].item == Item.GEM) {
            ProfileManager.Instance.AddGem(packages[0].GetAmount());
        }
        // The second entry always goes through ProcessItemPack with the ONLINE source, whatever
        // its item type.
        ProfileManager.Instance.ProcessItemPack(packages[1], PACK_SOURCE.ONLINE, true);

        // Each VIP bonus is added on top only when the profile reports eligibility for it.
        if (ProfileManager.Instance.GetMyProfile().IsGoodToEarnVipDailyGold()) {
            int goldBonus = ProfileManager.Instance.GetMyProfile().GetTotalVipDailyGold();
            ProfileManager.Instance.AddGold(goldBonus);
        }
        if (ProfileManager.Instance.GetMyProfile().IsGoodToEarnVipDailyGem()) {
            int gemsBonus = ProfileManager.Instance.GetMyProfile().GetTotalVipDailyGem();
            ProfileManager.Instance.AddGem(gemsBonus, CURRENCY_CHANNEL.ONLINE);
        }

        ProfileManager.Instance.GetMyProfile().OnClaimDailyGift(dClaim);

        _btClaim.gameObject.SetActive(false);
        _btClose.gameObject.SetActive(true);
        // Auto-close after 2 s; a manual close cancels this pending call in OnClose.
        Invoke("OnClose", 2f);
    }

    private void ShowEff(Transform t) {
        t.GetChild(4).gameObject.SetActive(true);
        // Grows the card's overlay to scale 1 over 0.5 s; Setup had left it at 1 already, and the
        // completion callback is empty.
        t.GetChild(4).transform.DOScale(1, 0.5f).SetEase(Ease.Linear).OnComplete(() => {
        });
    }

    public void OnButtonCallBack(Button _bt, UnityAction _callback) {
        // Shrinks the button to 0.9 in 0.05 s, then runs the callback and grows the button back,
        // so handlers fire about 0.05 s after the click.
        _bt.transform.DOScale(new Vector3(0.9f, 0.9f, 1f), .05f).OnComplete(() => {
            _callback();
            _bt.transform.DOScale(new Vector3(1, 1, 1), .05f);
        });
    }

    public override void OnClose() {
        // Cancels the pending auto-close so it cannot run again after a manual close.
        CancelInvoke("OnClose");
        base.OnClose();
    }

    public override void OnClosed() {
        base.OnClosed();
        // The Setup callback runs after the base close has finished; it stays stored until the
        // next Setup replaces it.
        if(m_CloseCallback != null) {
            m_CloseCallback();
        }
    }
}
