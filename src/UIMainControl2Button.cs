/*
 * Main-screen bar of four buttons that open the spin, online rewards, settings and daily gift
 * popups. Each popup is fetched from GUIManager by ID, set up and then shown. OnCheckNotification
 * shows a badge, which is child 0 of the button, on spin when free spins remain and on online time
 * when a reward can be claimed. DisableTouchButton and EnableTouchButton switch all four buttons
 * off or on together.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;

public class UIMainControl2Button : MonoBehaviour
{
    public Button _ButtonSetting;
    public Button _ButtonOnlineTime;
    public Button _ButtonSpin;
    public Button _ButtonDailyGift;

    void Start()
    {
        GUIManager.Instance.AddClickEvent(_ButtonSpin, OnOpenSpin);
        GUIManager.Instance.AddClickEvent(_ButtonOnlineTime, OnOpenOnlineRewards);
        GUIManager.Instance.AddClickEvent(_ButtonSetting, OnShowSetting);
        GUIManager.Instance.AddClickEvent(_ButtonDailyGift, OnShowDailyGift);
        // Badges are set once at start; OnCheckNotification must be called again to refresh them.
        OnCheckNotification();
    }

    public void OnCheckNotification()
    {
        if (ProfileManager.Instance.GetMyProfile().GetFreeSpin() > 0) {
            _ButtonSpin.transform.GetChild(0).gameObject.SetActive(true);
        } else {
            _ButtonSpin.transform.GetChild(0).gameObject.SetActive(false);
        }
        if (ProfileManager.Instance.GetMyProfile().HasAnyOnlineTimeToClaim()) {
            _ButtonOnlineTime.transform.GetChild(0).gameObject.SetActive(true);
        } else {
            _ButtonOnlineTime.transform.GetChild(0).gameObject.SetActive(false);
        }
    }

    void OnShowDailyGift()
    {
        // The stored time is read before LoadTimeCurrent refreshes it, so the new-day check
        // compares against the previous value.
        DateTime lastLogin = GameManager.Instance.dCurrent;
        GameManager.Instance.LoadTimeCurrent();
        UnityEngine.Events.UnityAction nextChckDay = null;
        bool isNewDay = ProfileManager.Instance.GetMyProfile().IsLoginInNewDay(lastLogin);
        if (isNewDay) {
            // The popup gets the subscription check to run next only on a new day; otherwise it
            // receives null.
            nextChckDay = ProfileManager.Instance.CheckingSubscriptionNewDay;
        }
        PopupDailyGift popup = GUIManager.Instance.GetUICanvasByID(UIID.DAILY_GIFT) as PopupDailyGift;
        popup.Setup(isNewDay, nextChckDay);
        GUIManager.Instance.ShowUIPopup(popup, true);
    }

    public void OnShowSetting()
    {
        PopupSettings popup = GUIManager.Instance.GetUICanvasByID(UIID.SETTING) as PopupSettings;
        popup.Setup();
        GUIManager.Instance.ShowUIPopup(popup, true);
    }

    public void OnOpenOnlineRewards()
    {
        PopupOnlineRewards popup = GUIManager.Instance.GetUICanvasByID(UIID.ONLINE_REWARDS) as PopupOnlineRewards;
        popup.Setup();
        GUIManager.Instance.ShowUIPopup(popup, true);
    }

    public void OnOpenSpin()
    {
        PopupSpin popup = GUIManager.Instance.GetUICanvasByID(UIID.SPIN) as PopupSpin;
        popup.Setup();
        GUIManager.Instance.ShowUIPopup(popup, true);
    }

    public void DisableTouchButton()
    {
        _ButtonSetting.interactable = false;
        _ButtonOnlineTime.interactable = false;
        _ButtonDailyGift.interactable = false;
        _ButtonSpin.interactable = false;
    }

    public void EnableTouchButton()
    {
        _ButtonSetting.interactable = true;
        _ButtonOnlineTime.interactable = true;
        _ButtonDailyGift.interactable = true;
        _ButtonSpin.interactable = true;
    }
}
