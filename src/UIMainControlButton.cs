/*
 * Drives a bar of five buttons that open the card, upgrade-skill, upgrade, daily-quest and in-app
 * popups through GUIManager. It tracks the open popup in _UICanvasCurrent, its slot in
 * _indexButton and the highlighted button in _btUsing. Clicks pass through OnSelectFunction, which
 * debounces them and plays a press tween before calling an OnSelect handler. Each handler compares
 * slots to choose the direction flag given to SwitchPopup. EventManager events swap a popup for
 * the in-app popup on its gold or gem tab, and store a close action that reopens the popup it came
 * from. ClosePopupCurrent clears all three pieces of state.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIMainControlButton : MonoBehaviour {
    #region Properties
    /// <summary>
    /// Left-to-right order matches the slots 0 to 4 stored in _indexButton.
    /// </summary>
    public Button                       _btCard, _btUpgradeSkill, _btUpgrade, _btDailyQuest, _btInApp;
    /// <summary>
    /// Index 0 is the normal button sprite and index 1 is the selected one. _colorIcon uses the
    /// same two indices for the icon tint.
    /// </summary>
    public Sprite[]                     _spriteButton;
    public Color[]                      _colorIcon;
    /// <summary>
    /// Transform of the highlighted button, or null when none is highlighted. OnSelectFunction uses
    /// it to ignore clicks on the button that is already selected.
    /// </summary>
    private Transform                   _btUsing;
    public UICanvas                     _UICanvasCurrent;
    /// <summary>
    /// Slot of the open popup: 0 card, 1 upgrade skill, 2 upgrade, 3 daily quest, 4 in-app, and -1
    /// after ClosePopupCurrent.
    /// </summary>
    public int                          _indexButton = -1;
    /// <summary>
    /// Cleared for 0.6 seconds after each accepted click to block rapid repeats.
    /// </summary>
    private bool                        _EnableClick = true;
    /// <summary>
    /// Read only when the in-app popup closes, so the most recent assignment decides what runs for
    /// every handler added to that popup.
    /// </summary>
    private UnityAction                 _IapCloseCallback;
    #endregion

    #region Methods
    /// <summary>
    /// Registers the bar in Awake so GUIManager holds it before any Start, including this object's
    /// own Start, asks to show or hide it.
    /// </summary>
    void Awake() {
        GUIManager.Instance.m_PanelMainButton = gameObject;
    }
    void Start() {
        // Outside scenes whose name contains "MainMenu", the bar is hidden. The object is also
        // deactivated, but Start keeps running, so the listeners below are still added.
        if (!GameManager.Instance.GetScenename().Contains("MainMenu")) {
            GUIManager.Instance.ShowPanelMainButtons(false);
        }
        _btCard.onClick.AddListener(() => {
            OnSelectFunction(_btCard, OnSelectCard);
        });

        _btUpgradeSkill.onClick.AddListener(() => {
            OnSelectFunction(_btUpgradeSkill, OnSelectUpgradeSkill);
        });

        _btUpgrade.onClick.AddListener(() => {
            // A lambda is needed because OnSelectUpgrade's optional parameter keeps its method
            // group from matching UnityAction.
            OnSelectFunction(_btUpgrade, () => OnSelectUpgrade());
        });

        _btDailyQuest.onClick.AddListener(() => {
            OnSelectFunction(_btDailyQuest, OnSelectDailyQuest);
        });

        _btInApp.onClick.AddListener(() => {
            OnSelectFunction(_btInApp, OnSelectInapp);
        });

        if (!GameManager.Instance.GetScenename().Contains("MainMenu")) {
            gameObject.SetActive(false);
        }
        EventManager.StartListening("SwitchCardToIAPGold", SwitchCardToIAPGold);
        EventManager.StartListening("SwitchCardToIAPGem", SwitchCardToIAPGem);

        EventManager.StartListening("SwitchUpgradeToIAPGold", SwitchUpgradeToIAPGold);
        EventManager.StartListening("SwitchUpgradeToIAPGem", SwitchUpgradeToIAPGem);

        EventManager.StartListening("SwitchUpgradeSkillToIAPGold", SwitchUpgradeSkillToIAPGold);
        EventManager.StartListening("SwitchUpgradeSkillToIAPGem", SwitchUpgradeSkillToIAPGem);

        EventManager.StartListening("OpenIAPGold", OpenIAPGold);
        EventManager.StartListening("OpenIAPGem", OpenIAPGem);

        EventManager.StartListening("OnEnableInteractableButton", OnEnableInteractableButton);
        EventManager.StartListening("OnDisableInteractableButton", OnDisableInteractableButton);
    }
    /// <summary>
    /// Unsubscribes itself, so it reacts only to the first such event after Start. The disable
    /// handler below does the same.
    /// </summary>
    private void OnEnableInteractableButton() {
        OnInteractableButton(true, true, true, true, true);
        EventManager.StopListening("OnEnableInteractableButton", OnEnableInteractableButton);
    }
    private void OnDisableInteractableButton() {
        OnInteractableButton(false, false, false, false, false);
        EventManager.StopListening("OnDisableInteractableButton", OnDisableInteractableButton);
    }
    /// <summary>
    /// If a popup outside the five bar popups is open, the in-app popup replaces it and closing
    /// returns to nothing. Otherwise the return action is chosen from _UICanvasCurrent's id, so
    /// closing the in-app popup reopens the popup it came from.
    /// </summary>
    private void OpenIAPGold() {
        var _PopupCurrent = GUIManager.Instance.GetCurrentPopup();
        if (_PopupCurrent != null && _PopupCurrent.m_ID != UIID.CARD && _PopupCurrent.m_ID != UIID.UPGRADE_SKILL 
            && _PopupCurrent.m_ID != UIID.UPGRADE && _PopupCurrent.m_ID != UIID.DAILY_QUEST && _PopupCurrent.m_ID != UIID.InApp) {
            SwitchPopupToIAP(null, true, ClosePopupCurrent, true);
        } else { 
            if (_UICanvasCurrent == null)
                SwitchPopupToIAP(null, true, ClosePopupCurrent);
            else {
                if (_UICanvasCurrent.m_ID == UIID.CARD)
                    SwitchPopupToIAP(_UICanvasCurrent, true, OnSelectCard);
                else if (_UICanvasCurrent.m_ID == UIID.UPGRADE_SKILL)
                    SwitchPopupToIAP(_UICanvasCurrent, true, OnSelectUpgradeSkill);
                else if (_UICanvasCurrent.m_ID == UIID.UPGRADE)
                    SwitchPopupToIAP(_UICanvasCurrent, true, () => OnSelectUpgrade());
                else if (_UICanvasCurrent.m_ID == UIID.DAILY_QUEST)
                    SwitchPopupToIAP(_UICanvasCurrent, true, OnSelectDailyQuest);
                else if(_UICanvasCurrent.m_ID == UIID.InApp) {
                    PopupInAppManager _InApp = GUIManager.Instance.GetUICanvasByID(UIID.InApp) as PopupInAppManager;
                    _IapCloseCallback = ClosePopupCurrent;
                    _InApp._CloseCallback += () => {
                        _UICanvasCurrent = null;
                        _IapCloseCallback();
                    };
                    _InApp.OpenTabGold();
                }
            }
        }
    }
    /// <summary>
    /// Mirrors OpenIAPGold, passing false so the gem tab opens instead of the gold tab.
    /// </summary>
    private void OpenIAPGem() {
        var _PopupCurrent = GUIManager.Instance.GetCurrentPopup();
        if (_PopupCurrent != null && _PopupCurrent.m_ID != UIID.CARD && _PopupCurrent.m_ID != UIID.UPGRADE_SKILL
           && _PopupCurrent.m_ID != UIID.UPGRADE && _PopupCurrent.m_ID != UIID.DAILY_QUEST && _PopupCurrent.m_ID != UIID.InApp) {
            SwitchPopupToIAP(null, false, ClosePopupCurrent, true);
        } else {
            if (_UICanvasCurrent == null)
                SwitchPopupToIAP(null, false, ClosePopupCurrent);
            else {
                if (_UICanvasCurrent.m_ID == UIID.CARD)
                    SwitchPopupToIAP(_UICanvasCurrent, false, OnSelectCard);
                else if (_UICanvasCurrent.m_ID == UIID.UPGRADE_SKILL)
                    SwitchPopupToIAP(_UICanvasCurrent, false, OnSelectUpgradeSkill);
                else if (_UICanvasCurrent.m_ID == UIID.UPGRADE)
                    SwitchPopupToIAP(_UICanvasCurrent, false, () => OnSelectUpgrade());
                else if (_UICanvasCurrent.m_ID == UIID.DAILY_QUEST)
                    SwitchPopupToIAP(_UICanvasCurrent, false, OnSelectDailyQuest);
                else if (_UICanvasCurrent.m_ID == UIID.InApp) {
                    PopupInAppManager _InApp = GUIManager.Instance.GetUICanvasByID(UIID.InApp) as PopupInAppManager;
                    _IapCloseCallback = ClosePopupCurrent;
                    _InApp._CloseCallback += () => {
                        _UICanvasCurrent = null;
                        _IapCloseCallback();
                    };
                    _InApp.OpenTabGem();
                }
            }
        }
    }
    /// <summary>
    /// Each Switch handler below looks up its popup by id, passes it as the outgoing canvas and
    /// reopens it when the in-app popup closes. The flag true selects the gold tab and false
    /// selects the gem tab.
    /// </summary>
    private void SwitchUpgradeSkillToIAPGem() {
        var _Popup = GUIManager.Instance.GetUICanvasByID(UIID.UPGRADE_SKILL) as PopupUpgradeSkill;
        SwitchPopupToIAP(_Popup, false, OnSelectUpgradeSkill);

    }
    private void SwitchUpgradeSkillToIAPGold() {
        var _Popup = GUIManager.Instance.GetUICanvasByID(UIID.UPGRADE_SKILL) as PopupUpgradeSkill;
        SwitchPopupToIAP(_Popup, true, OnSelectUpgradeSkill);

    }
    private void SwitchUpgradeToIAPGem() {
        var _Popup = GUIManager.Instance.GetUICanvasByID(UIID.UPGRADE) as PanelShop;
        SwitchPopupToIAP(_Popup, false, () => OnSelectUpgrade());
    }
    private void SwitchUpgradeToIAPGold() {
        var _Popup = GUIManager.Instance.GetUICanvasByID(UIID.UPGRADE) as PanelShop;
        SwitchPopupToIAP(_Popup, true, () => OnSelectUpgrade());
    }
    private void SwitchCardToIAPGem() {
        var _Popup = GUIManager.Instance.GetUICanvasByID(UIID.CARD) as PopupCard;
        SwitchPopupToIAP(_Popup, false, OnSelectCard);
    }
    private void SwitchCardToIAPGold() {
        var _Popup = GUIManager.Instance.GetUICanvasByID(UIID.CARD) as PopupCard;
        SwitchPopupToIAP(_Popup, true, OnSelectCard);
    }
    /// <summary>
    /// Highlights the in-app button, stores the close action and adds a close handler to the in-app
    /// popup. It then calls Setup before choosing a tab, so the tab is opened on a prepared popup.
    /// Finally it records the in-app popup as current in slot 4.
    /// </summary>
    private void SwitchPopupToIAP(UICanvas _PopupOut, bool IsOpenIapGold ,UnityAction _IapCloseAction, bool _IsClosePrevious = false) {
        SetLayoutByButton(_btInApp.transform);
        _IapCloseCallback = _IapCloseAction;
        var _IapPopup = GUIManager.Instance.GetUICanvasByID(UIID.InApp) as PopupInAppManager;
        // The handler clears _UICanvasCurrent before running the stored action, so an OnSelect
        // action then takes its fresh-show path.
        _IapPopup._CloseCallback += () => {
            _UICanvasCurrent = null;
            if (_IapCloseCallback != null)
                _IapCloseCallback();
        };

        _IapPopup.Setup();
        if (IsOpenIapGold) {
            _IapPopup.OpenTabGold();
        } else {
            _IapPopup.OpenTabGem();
        }
        // With an outgoing popup, GUIManager switches directly from it. Without one, a plain show
        // is used, and _IsClosePrevious decides whether the previous popup is closed.
        if (_PopupOut != null) {
            GUIManager.Instance.SwitchPopup(_IapPopup, _PopupOut, true);
        } else {
            GUIManager.Instance.ShowUIPopup(_IapPopup, _IsClosePrevious);
        }
        _UICanvasCurrent = _IapPopup;
        _indexButton = 4;
    }

    public void OnSelectCard() {
        SetLayoutByButton(_btCard.transform);
        var _Popup = GUIManager.Instance.GetUICanvasByID(UIID.CARD) as PopupCard;
        // ClosePopupCurrent is subscribed each time this runs, adding another handler on every
        // call.
        _Popup._CloseCallback += ClosePopupCurrent;
        // With nothing open, the popup is shown and _indexButton is left as it was. When another
        // popup is open, it is switched out with the direction flag false.
        if (_UICanvasCurrent == null) {
            _UICanvasCurrent = _Popup;
            GUIManager.Instance.ShowUIPopup(_Popup, false);
        } else {
            GUIManager.Instance.SwitchPopup(_Popup, _UICanvasCurrent, false);
            _UICanvasCurrent = _Popup;
            _indexButton = 0;
            GUIManager.Instance.AddOpenedCanvas(_Popup);
        }
    }

    public void OnSelectUpgradeSkill() {
        // Hides the tutorial marker and stores IsShowTutButtonUpgradeSkill as 1 in PlayerPrefs.
        // OnNotificationUpgradeSkill has an empty body, so that call changes nothing.
        OnTutorialUpgradeSkill(false);
        OnNotificationUpgradeSkill(false);
        PlayerPrefs.SetInt("IsShowTutButtonUpgradeSkill", 1);

        SetLayoutByButton(_btUpgradeSkill.transform);
        var _Popup = GUIManager.Instance.GetUICanvasByID(UIID.UPGRADE_SKILL) as PopupUpgradeSkill;
        _Popup._CloseCallback += ClosePopupCurrent;
        _Popup.Setup();
        if (_UICanvasCurrent == null) {
            _UICanvasCurrent = _Popup;
            GUIManager.Instance.ShowUIPopup(_Popup, false);
        } else {
            // The flag is false only when the previous slot is above this one. For example, from
            // in-app (4), 1 - 4 = -3 gives false, and from card (0), 1 - 0 = 1 gives true. The
            // upgrade and daily-quest handlers apply the same test with 2 and 3.
            if (1 - _indexButton < 0) {
                GUIManager.Instance.SwitchPopup(_Popup, _UICanvasCurrent, false);
            } else {
                GUIManager.Instance.SwitchPopup(_Popup, _UICanvasCurrent, true);
            }
            _UICanvasCurrent = _Popup;
            GUIManager.Instance.AddOpenedCanvas(_Popup);
        }
        _indexButton = 1;
    }

    /// <summary>
    /// openTab is passed to the shop's Setup. Button clicks and IAP returns always use the default
    /// of 1.
    /// </summary>
    public void OnSelectUpgrade(int openTab = 1) {
        OnTutorialUpgrade(false);
        OnNotificationUpgrade(false);
        PlayerPrefs.SetInt("IsShowTutButtonUpgrade", 1);

        GameManager.Instance.m_AnalyticsManager.LogScene("UpgradeShop");
        SetLayoutByButton(_btUpgrade.transform);
        var _Popup = GUIManager.Instance.GetUICanvasByID(UIID.UPGRADE) as PanelShop;
        _Popup.Setup(openTab);
        _Popup._CloseCallback += ClosePopupCurrent;
        if (_UICanvasCurrent == null) {
            _UICanvasCurrent = _Popup;
            GUIManager.Instance.ShowUIPopup(_Popup, false);
        } else {
            // Coming from daily quest (3), 2 - 3 = -1, so the switch passes false.
            if (2 - _indexButton < 0) {
                GUIManager.Instance.SwitchPopup(_Popup, _UICanvasCurrent, false);
            } else {
                GUIManager.Instance.SwitchPopup(_Popup, _UICanvasCurrent, true);
            }
            _UICanvasCurrent = _Popup;
            GUIManager.Instance.AddOpenedCanvas(_Popup);
        }
        _indexButton = 2;
    }

    public void OnSelectDailyQuest() {
        SetLayoutByButton(_btDailyQuest.transform);
        var _Popup = GUIManager.Instance.GetUICanvasByID(UIID.DAILY_QUEST) as PopupQuest;
        _Popup._CloseCallback += ClosePopupCurrent;
        _Popup.Setup(1);
        if (_UICanvasCurrent == null) {
            _UICanvasCurrent = _Popup;
            GUIManager.Instance.ShowUIPopup(_Popup, false);
        } else {
            if (3 - _indexButton < 0) {
                GUIManager.Instance.SwitchPopup(_Popup, _UICanvasCurrent, false);
            } else {
                GUIManager.Instance.SwitchPopup(_Popup, _UICanvasCurrent, true);
            }
            GUIManager.Instance.AddOpenedCanvas(_Popup);
            _UICanvasCurrent = _Popup;
        }
        _indexButton = 3;
    }

    /// <summary>
    /// The pack tab is opened explicitly only on the fresh-show path. On the switch path the in-app
    /// popup keeps whichever tab Setup left.
    /// </summary>
    public void OnSelectInapp() {
        SetLayoutByButton(_btInApp.transform);
        var _Popup = GUIManager.Instance.GetUICanvasByID(UIID.InApp) as PopupInAppManager;
        _Popup._CloseCallback += ClosePopupCurrent;
        _Popup.Setup();
        if (_UICanvasCurrent == null) {
            _UICanvasCurrent = _Popup;
            GUIManager.Instance.ShowUIPopup(_Popup, false);
            _Popup.OpenTabPack();
        } else {
            // The highest slot is 4, so 4 - _indexButton is never negative and this switch always
            // passes true.
            if (4 - _indexButton < 0) {
                GUIManager.Instance.SwitchPopup(_Popup, _UICanvasCurrent, false);
            } else {
                GUIManager.Instance.SwitchPopup(_Popup, _UICanvasCurrent, true);
            }
            _UICanvasCurrent = _Popup;
            GUIManager.Instance.AddOpenedCanvas(_Popup);
        }
        _indexButton = 4;
    }

    /// <summary>
    /// First restores the previously highlighted button to its normal look: tint and sprite 0,
    /// flexible width 1, height 160, icon scale 0.8, and last child hidden. Then it gives the new
    /// button the selected look: tint and sprite 1, flexible width 2, height 170, icon scale 1, and
    /// last child shown. Each button needs an Image, a LayoutElement and a RectTransform, with its
    /// icon Image as child 0.
    /// </summary>
    private void SetLayoutByButton(Transform t) {
        if (_btUsing != null) {
            _btUsing.transform.GetChild(0).GetComponent<Image>().color = _colorIcon[0];
            _btUsing.GetComponent<Image>().sprite = _spriteButton[0];
            _btUsing.GetComponent<LayoutElement>().flexibleWidth = 1;
            _btUsing.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 160);
            _btUsing.transform.GetChild(_btUsing.transform.childCount - 1).gameObject.SetActive(false);
            _btUsing.transform.GetChild(0).localScale = new Vector3(0.8f, 0.8f, 1f);
        }
        _btUsing = t;
        _btUsing.transform.GetChild(0).GetComponent<Image>().color = _colorIcon[1];
        _btUsing.GetComponent<Image>().sprite = _spriteButton[1];
        _btUsing.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 170);
        _btUsing.transform.GetChild(0).localScale = new Vector3(1f, 1f, 1f);
        _btUsing.GetComponent<LayoutElement>().flexibleWidth = 2;
        _btUsing.transform.GetChild(_btUsing.transform.childCount - 1).gameObject.SetActive(true);
    }

    /// <summary>
    /// Uses slots 1 to 5, one higher than _indexButton's 0 to 4. It only changes the highlight,
    /// opening no popup and leaving _indexButton alone. Any other value is ignored.
    /// </summary>
    public void OnSetCurrentButtonState(int index) {
        switch (index) {
            case 1:
                SetLayoutByButton(_btCard.transform);
                break;
            case 2:
                SetLayoutByButton(_btUpgradeSkill.transform);
                break;
            case 3:
                SetLayoutByButton(_btUpgrade.transform);
                break;
            case 4:
                SetLayoutByButton(_btDailyQuest.transform);
                break;
            case 5:
                SetLayoutByButton(_btInApp.transform);
                break;
        }
    }
    /// <summary>
    /// The notification and tutorial markers are fixed child indexes. Child 1 is used on card,
    /// upgrade-skill, upgrade and daily quest, and child 2 only on upgrade.
    /// </summary>
    public void OnNotificationCard(bool _isShow) {
        _btCard.transform.GetChild(1).gameObject.SetActive(_isShow);
    }
    public void OnNotificationUpgradeSkill(bool _isShow) {
    }
    public void OnTutorialUpgradeSkill(bool _isShow) {
        _btUpgradeSkill.transform.GetChild(1).gameObject.SetActive(_isShow);
    }
    public void OnNotificationUpgrade(bool _isShow) {
        _btUpgrade.transform.GetChild(1).gameObject.SetActive(_isShow);
    }
    public void OnTutorialUpgrade(bool _isShow) {
        _btUpgrade.transform.GetChild(2).gameObject.SetActive(_isShow);
    }
    public void OnNotificationDailyQuest(bool _isShow) {
        _btDailyQuest.transform.GetChild(1).gameObject.SetActive(_isShow);
    }
    public void OnInteractableButton(bool _IsInteractableCard, bool _IsInteractableSkill, bool _IsInteractableUpgrade, bool _IsInteractableQuest, bool _IsInteractableIAP) {
        _btCard.interactable = _IsInteractableCard;
        _btUpgradeSkill.interactable = _IsInteractableSkill;
        _btUpgrade.interactable = _IsInteractableUpgrade;
        _btDailyQuest.interactable = _IsInteractableQuest;
        _btInApp.interactable = _IsInteractableIAP;
    }
    /// <summary>
    /// Drops clicks on the highlighted button and any click within 0.6 seconds of the last accepted
    /// one. EnableClickButton is invoked by its string name, so renaming it would stop clicks from
    /// ever re-enabling.
    /// </summary>
    public void OnSelectFunction(Button _bt, UnityAction _callback) {
        if (_btUsing == _bt.transform)
            return;
        if (!_EnableClick)
            return;
        _EnableClick = false; 
        Invoke("EnableClickButton", 0.6f);
        SoundManager.Instance.PlayButtonClick(_bt.transform.position);
        // The button shrinks to 0.9 over 0.05 seconds. Once the shrink completes, it starts
        // growing back and the handler runs, so the popup opens about 0.05 seconds after the
        // click.
        _bt.transform.DOScale(new Vector3(0.9f, 0.9f, 1f), 0.05f).OnComplete(() => {
            _bt.transform.DOScale(new Vector3(1f, 1f, 1f), 0.05f);
            _callback();
        });
    }
    private void EnableClickButton() {
        _EnableClick = true;
    }
    /// <summary>
    /// Resets the slot and current popup and restores the normal button look. It also nulls
    /// _btUsing, so the next click on the same button is accepted again.
    /// </summary>
    public void ClosePopupCurrent() {
        _indexButton = -1;
        _UICanvasCurrent = null;
        if (_btUsing != null) {
            _btUsing.transform.GetChild(0).GetComponent<Image>().color = _colorIcon[0];
            _btUsing.GetComponent<Image>().sprite = _spriteButton[0];
            _btUsing.GetComponent<LayoutElement>().flexibleWidth = 1;
            _btUsing.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 160);
            _btUsing.transform.GetChild(_btUsing.transform.childCount - 1).gameObject.SetActive(false);
            _btUsing.transform.GetChild(0).localScale = new Vector3(0.8f, 0.8f, 1f);
            _btUsing = null;
        }
    }
    #endregion

}
