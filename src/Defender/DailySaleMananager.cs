/*
 * Drives the offer button through phases stored in the PlayerPrefs key "IsCheckTimeOpenPack":
 * phase 1 offers starter packs with a three-day countdown, phases 2 and 4 offer the daily sale for
 * five days, and phase 3 offers starter packs again for one day. OnEnable reads the phase and its
 * start time and wires the button. Update measures elapsed time each frame and, when a phase ends,
 * saves the next phase and a fresh start time and rewires the button. Which of four starter packs
 * is offered, and how often it was shown, also lives in PlayerPrefs and is moved forward by
 * CheckerStarterPack.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Defender
{
    public class DailySaleMananager : MonoBehaviour
    {
        public Button _ButtonStarterPack;
        public Text _TxtCoolDownStarterPack;
        public GameObject[] m_PackIcons;

        /// <summary>
        /// Rebuilt on every GetStarterPackCurrent call, in the fixed order of pack ids 9, 1, 10,
        /// 11.
        /// </summary>
        private List<IAPPackage> _StarterPackIAPList;
        private IAPPackage _StarterPackCurrent;
        /// <summary>
        /// Gates Update; it is set true once OnEnable has read the phase and start time.
        /// </summary>
        private bool _EnableCoolDown;

        /// <summary>
        /// Phase number mirrored from PlayerPrefs "IsCheckTimeOpenPack"; each assignment to it in
        /// this class is followed by writing the key.
        /// </summary>
        private int checkTimeOpenPack;
        /// <summary>
        /// Start of the current phase; Update measures every countdown from it.
        /// </summary>
        private DateTime dOpenPack;
        private DateTime dOpenPackNew;

        private void Awake() {
            // Subscribed in Awake, so it happens once per instance rather than on each OnEnable.
            EventManager.StartListening("UpdateOfferPack", CheckDailySaleOffer);
        }

        public GameObject[] m_DailySaleIcons;
        private void OnEnable() {
            // GetInt gives 0 for a missing key; 0, or any value above 4, matches neither branch
            // below, so the button gets no handler and Update changes nothing.
            checkTimeOpenPack = PlayerPrefs.GetInt("IsCheckTimeOpenPack");
            dOpenPack = ProfileManager.Instance.GetMyProfile().GetDateTimeOpenPack();

            // No stored start time yet: the phase starts now, and the time is also written to
            // "TimeOpenPack" as a string.
            if (dOpenPack == DateTime.MinValue) {
                dOpenPack = DateTime.Now;
                PlayerPrefs.SetString("TimeOpenPack", dOpenPack.ToString());
            }

            // Starter-pack phases: the countdown shows, and CheckerStarterPack may move on to the
            // next unbought pack or, with all four bought, straight to the daily sale.
            if (checkTimeOpenPack == 1 || checkTimeOpenPack == 3) {
                GUIManager.Instance.AddClickEvent(_ButtonStarterPack, () => { ShowStarterPack(); });
                _TxtCoolDownStarterPack.gameObject.SetActive(true);
                CheckerStarterPack();
            } else if (checkTimeOpenPack == 2 || checkTimeOpenPack == 4) {
                // Clears the three day flags that ResetIndexStarterPackByDay checks.
                ResetNewIndexStarterPackByDay();
                _TxtCoolDownStarterPack.gameObject.SetActive(false);
                GUIManager.Instance.AddClickEvent(_ButtonStarterPack, () => { ShowDailySaleOffer(); });
                CheckDailySaleOffer();
            }
            _EnableCoolDown = true;
        }

        private void Update() {
            if (_EnableCoolDown) {
                DateTime dtn = DateTime.Now;
                // TotalDays is fractional, so the comparisons below switch phase at the exact
                // elapsed time, not at midnight.
                TimeSpan timeDifference = dtn.Subtract(dOpenPack);
                if (checkTimeOpenPack == 1) {
                    if (timeDifference.TotalDays < 3) {
                        // Seconds left in the three-day window: after 2.5 days, 259200 - 216000 =
                        // 43200 seconds, which GetTextCoolDown formats for the label.
                        double leftSeconds = (3 * 24 * 3600) - timeDifference.TotalSeconds;
                        string leftTime = Utilss.GetTextCoolDown(leftSeconds);
                        _TxtCoolDownStarterPack.text = leftTime;
                        // Runs every frame, but its day flags let each of days 0, 1 and 2 reset
                        // the pack index only once.
                        ResetIndexStarterPackByDay();
                    } else {
                        // Three days over: reset the show count and day flags, move to phase 2
                        // with a fresh start time, hide the countdown and swap the handler.
                        // RemoveAllListeners comes first so a click no longer also opens the
                        // starter pack.
                        ResetTotalShowStarterPack();
                        ResetNewIndexStarterPackByDay();
                        checkTimeOpenPack = 2;
                        PlayerPrefs.SetInt("IsCheckTimeOpenPack", checkTimeOpenPack);
                        PlayerPrefs.SetString("TimeOpenPack", System.DateTime.Now.ToString());
                        dOpenPack = DateTime.Now;
                        _TxtCoolDownStarterPack.gameObject.SetActive(false);
                        _ButtonStarterPack.onClick.RemoveAllListeners();
                        GUIManager.Instance.AddClickEvent(_ButtonStarterPack, () => { ShowDailySaleOffer(); });
                        CheckDailySaleOffer();
                    }
                } else if (checkTimeOpenPack == 2 || checkTimeOpenPack == 4) {
                    // Five-day window shared by phases 2 and 4; either one moves to phase 3 when
                    // it ends.
                    if (timeDifference.TotalDays < 5) {
                        double leftSeconds = (5 * 24 * 3600) - timeDifference.TotalSeconds;
                        string leftTime = Utilss.GetTextCoolDown(leftSeconds);
                    } else {
                        Debug.Log("End 5 day DailySale, Change To StarterPack");
                        checkTimeOpenPack = 3;
                        PlayerPrefs.SetInt("IsCheckTimeOpenPack", checkTimeOpenPack);
                        PlayerPrefs.SetString("TimeOpenPack", System.DateTime.Now.ToString());
                        dOpenPack = DateTime.Now;
                        _TxtCoolDownStarterPack.gameObject.SetActive(true);
                        _ButtonStarterPack.onClick.RemoveAllListeners();
                        GUIManager.Instance.AddClickEvent(_ButtonStarterPack, () => { ShowStarterPack(); });
                        CheckerStarterPack();
                    }
                    // Runs on every frame spent in phase 2 or 4, including the frame that switches
                    // to phase 3.
                    ProfileManager.Instance.GetMyProfile().JudgeSalePackage();
                } else if (checkTimeOpenPack == 3) {
                    // One-day starter-pack window; unlike phase 1 it never calls
                    // ResetIndexStarterPackByDay, so the pack index moves only through
                    // CheckerStarterPack.
                    if (timeDifference.TotalDays < 1) {
                        double leftSeconds = (1 * 24 * 3600) - timeDifference.TotalSeconds;
                        string leftTime = Utilss.GetTextCoolDown(leftSeconds);
                        _TxtCoolDownStarterPack.text = leftTime;
                    } else {
                        Debug.Log("End 1 day StarterPack, Change To DailySale");
                        // This exit leads to phase 4, so phases 3 and 4 then alternate: one day of
                        // starter pack, five days of daily sale.
                        ResetTotalShowStarterPack();
                        ResetNewIndexStarterPackByDay();
                        checkTimeOpenPack = 4;
                        PlayerPrefs.SetInt("IsCheckTimeOpenPack", checkTimeOpenPack);
                        PlayerPrefs.SetString("TimeOpenPack", System.DateTime.Now.ToString());
                        dOpenPack = DateTime.Now;
                        _TxtCoolDownStarterPack.gameObject.SetActive(false);
                        _ButtonStarterPack.onClick.RemoveAllListeners();
                        GUIManager.Instance.AddClickEvent(_ButtonStarterPack, () => { ShowDailySaleOffer(); });
                        CheckDailySaleOffer();
                    }
                }
            }
        }

        /// <summary>
        /// Public way to open the current offer. In daily-sale phases it does nothing for sale id
        /// 19, which CheckDailySaleOffer wires to the gem shop event instead.
        /// </summary>
        public void ShowPack() {
            if (checkTimeOpenPack == 1 || checkTimeOpenPack == 3) {
                ShowStarterPack();
            } else if (checkTimeOpenPack == 2 || checkTimeOpenPack == 4) {
                int id = ProfileManager.Instance.GetMyProfile().GetSaleIdCurrent();
                if (id != 19) {
                    ShowDailySaleOffer();
                }
            }
        }

        private void ShowStarterPack() {

            // Null when the indexed pack is already bought or the index is -1; SelectPack receives
            // it as it is.
            _StarterPackCurrent = GetStarterPackCurrent();
            // Each opening counts towards the ten shows after which CheckerStarterPack moves to
            // the next pack.
            AddTotalShowStarterPack();
            StarterPack _StarterPack = GUIManager.Instance.GetUICanvasByID(UIID.IAPStarterPack) as StarterPack;
            _StarterPack.SetRootManager(this);
            _StarterPack.InitPack();
            // The flag passed to SelectPack is true only in phase 1, the three-day window.
            if (checkTimeOpenPack == 1) {
                _StarterPack.SelectPack(_StarterPackCurrent, true);
            } else {
                _StarterPack.SelectPack(_StarterPackCurrent, false);
            }

            GUIManager.Instance.ShowUIPopup(_StarterPack, false);
            // analytics
            GameManager.Instance.m_AnalyticsManager.LogScene("StarterPack1");
        }

        /// <summary>
        /// Stored index 1 to 4 selects pack id 9, 1, 10 or 11 unless the profile already bought it;
        /// a bought pack, index -1 or any other index gives null.
        /// </summary>
        private IAPPackage GetStarterPackCurrent() {
            IAPPackage _IAP = null;
            _StarterPackIAPList = new List<IAPPackage>();
            IAPPackage iap_700 = GameManager.Instance.GetGameData().GetIAPPackByID(9);
            IAPPackage iap_300 = GameManager.Instance.GetGameData().GetIAPPackByID(1);
            IAPPackage iap_400 = GameManager.Instance.GetGameData().GetIAPPackByID(10);
            IAPPackage iap_650 = GameManager.Instance.GetGameData().GetIAPPackByID(11);
            _StarterPackIAPList.Add(iap_700);
            _StarterPackIAPList.Add(iap_300);
            _StarterPackIAPList.Add(iap_400);
            _StarterPackIAPList.Add(iap_650);

            if (_StarterPackIAPList.Count == 0) {
                return null;
            }

            int index = GetIndexPack();
            if (index == 1) {
                if (!ProfileManager.Instance.GetMyProfile().IsBoughtPack(iap_700.packID)) {
                    _IAP = _StarterPackIAPList[0];
                }
            } else if (index == 2) {
                if (!ProfileManager.Instance.GetMyProfile().IsBoughtPack(iap_300.packID)) {
                    _IAP = _StarterPackIAPList[1];
                }
            } else if (index == 3) {
                if (!ProfileManager.Instance.GetMyProfile().IsBoughtPack(iap_400.packID)) {
                    _IAP = _StarterPackIAPList[2];
                }
            } else if (index == 4) {
                if (!ProfileManager.Instance.GetMyProfile().IsBoughtPack(iap_650.packID)) {
                    _IAP = _StarterPackIAPList[3];
                }
            }

            return _IAP;
        }

        private int GetIndexPack() {
            // Defaults to 1 when the key was never written; CheckerStarterPack stores -1 once all
            // four packs are bought.
            int index = PlayerPrefs.GetInt("IndexStarterPack", 1);
            return index;
        }

        private void SetNewIndexPack(int index) {
            PlayerPrefs.SetInt("IndexStarterPack", index);
        }

        /// <summary>
        /// Whole days since the profile's open-pack time, truncated: 1.9 days gives 1. It reads the
        /// profile, not the dOpenPack field.
        /// </summary>
        private int GetTotalDay() {
            DateTime dOpenPack = ProfileManager.Instance.GetMyProfile().GetDateTimeOpenPack();
            DateTime dtn = DateTime.Now;
            TimeSpan timeDifference = dtn.Subtract(dOpenPack);
            int day = (int)timeDifference.TotalDays;
            return day;

        }

        private int GetTotalShowStarterPack() {
            int total = PlayerPrefs.GetInt("TotalShowStarterPack");
            return total;
        }

        /// <summary>
        /// Wraps past ten: 10 becomes 11 and is stored as 0, so the exact 10 that
        /// CheckerStarterPack looks for lasts only until the next show.
        /// </summary>
        private void AddTotalShowStarterPack() {
            int total = PlayerPrefs.GetInt("TotalShowStarterPack");
            total = total + 1;
            if (total > 10) {
                total = 0;
            }

            PlayerPrefs.SetInt("TotalShowStarterPack", total);
        }

        private void ResetTotalShowStarterPack() {
            PlayerPrefs.SetInt("TotalShowStarterPack", 0);
        }

        /// <summary>
        /// Each branch fires once until the flags are cleared: day 0 sets index 1, day 1 index 2,
        /// day 2 index 3, each with a zeroed show count and a CheckerStarterPack pass that may skip
        /// a bought pack. Day 3 or later matches nothing.
        /// </summary>
        private void ResetIndexStarterPackByDay() {
            int _day = GetTotalDay();
            int d1 = PlayerPrefs.GetInt("ResetIndexStarterPackByDay1");
            int d2 = PlayerPrefs.GetInt("ResetIndexStarterPackByDay2");
            int d3 = PlayerPrefs.GetInt("ResetIndexStarterPackByDay3");

            if (_day < 1 && d1 == 0) {
                PlayerPrefs.SetInt("ResetIndexStarterPackByDay1", 1);
                PlayerPrefs.SetInt("IndexStarterPack", 1);
                ResetTotalShowStarterPack();
                CheckerStarterPack();
                return;
            }
            if (_day >= 1 && _day < 2 && d2 == 0) {
                PlayerPrefs.SetInt("ResetIndexStarterPackByDay2", 1);
                PlayerPrefs.SetInt("IndexStarterPack", 2);
                ResetTotalShowStarterPack();
                CheckerStarterPack();
                return;
            }
            if (_day >= 2 && _day < 3 && d3 == 0) {
                PlayerPrefs.SetInt("ResetIndexStarterPackByDay3", 1);
                PlayerPrefs.SetInt("IndexStarterPack", 3);
                ResetTotalShowStarterPack();
                CheckerStarterPack();
                return;
            }


        }

        private void ResetNewIndexStarterPackByDay() {
            PlayerPrefs.SetInt("ResetIndexStarterPackByDay1", 0);
            PlayerPrefs.SetInt("ResetIndexStarterPackByDay2", 0);
            PlayerPrefs.SetInt("ResetIndexStarterPackByDay3", 0);
        }

        /// <summary>
        /// Runs from OnEnable, phase changes, the day resets and after a purchase. It moves the
        /// index on when the current pack is bought or has been shown exactly ten times.
        /// </summary>
        public void CheckerStarterPack() {

            IAPPackage iap_700 = GameManager.Instance.GetGameData().GetIAPPackByID(9);
            IAPPackage iap_300 = GameManager.Instance.GetGameData().GetIAPPackByID(1);
            IAPPackage iap_400 = GameManager.Instance.GetGameData().GetIAPPackByID(10);
            IAPPackage iap_650 = GameManager.Instance.GetGameData().GetIAPPackByID(11);

            bool iap700 = ProfileManager.Instance.GetMyProfile().IsBoughtPack(iap_700.packID);
            bool iap300 = ProfileManager.Instance.GetMyProfile().IsBoughtPack(iap_300.packID);
            bool iap400 = ProfileManager.Instance.GetMyProfile().IsBoughtPack(iap_400.packID);
            bool iap650 = ProfileManager.Instance.GetMyProfile().IsBoughtPack(iap_650.packID);
            // All four bought: index -1 makes GetStarterPackCurrent return null and leaves every
            // icon below hidden, and the phase becomes 2 with a new start time.
            if (iap700 && iap300 && iap400 && iap650) {
                SetNewIndexPack(-1);
                checkTimeOpenPack = 2;
                PlayerPrefs.SetInt("IsCheckTimeOpenPack", checkTimeOpenPack);
                PlayerPrefs.SetString("TimeOpenPack", System.DateTime.Now.ToString());
                dOpenPack = DateTime.Now;
                _TxtCoolDownStarterPack.gameObject.SetActive(false);
                _ButtonStarterPack.onClick.RemoveAllListeners();
                GUIManager.Instance.AddClickEvent(_ButtonStarterPack, () => { ShowDailySaleOffer(); });
                CheckDailySaleOffer();
            }

            int currentInx = GetIndexPack();
            int total = GetTotalShowStarterPack();

            // Index 4 wraps to 1. ReCheckerStarterPack zeroes the count before recursing, so
            // nested calls only skip bought packs and stop at the first unbought one; all four
            // bought is caught above, so the chain cannot go round forever.
            if (currentInx == 1 && total == 10 && !iap700) {
                ReCheckerStarterPack(2);
            } else if (currentInx == 1 && iap700) {
                ReCheckerStarterPack(2);
            } else if (currentInx == 2 && total == 10 && !iap300) {
                ReCheckerStarterPack(3);
            } else if (currentInx == 2 && iap300) {
                ReCheckerStarterPack(3);
            } else if (currentInx == 3 && total == 10 && !iap400) {
                ReCheckerStarterPack(4);
            } else if (currentInx == 3 && iap400) {
                ReCheckerStarterPack(4);
            } else if (currentInx == 4 && total == 10 && !iap650) {
                ReCheckerStarterPack(1);
            } else if (currentInx == 4 && iap650) {
                ReCheckerStarterPack(1);
            }

            // Hides every pack icon, then lights the one for currentInx, so index 2 shows
            // m_PackIcons[1]; the array needs at least four entries.
            for (int i = 0; i < m_PackIcons.Length; i++) {
                m_PackIcons[i].SetActive(false);
            }
            if (currentInx > 0) {
                m_PackIcons[currentInx - 1].SetActive(true);
            }
        }

        /// <summary>
        /// Zeroing the show count before the recursive check keeps the ten-show rule from firing
        /// again in that call.
        /// </summary>
        private void ReCheckerStarterPack(int IndexBegin) {
            SetNewIndexPack(IndexBegin);
            ResetTotalShowStarterPack();
            CheckerStarterPack();
        }

        /// <summary>
        /// Hides all daily-sale icons, lets the profile recompute its sale, then lights the icon
        /// for the returned id; 13 and 15 share slot 4, and ids not listed light none. Also runs on
        /// the "UpdateOfferPack" event.
        /// </summary>
        private void CheckDailySaleOffer() {
            for (int i = 0; i < m_DailySaleIcons.Length; i++) {
                m_DailySaleIcons[i].SetActive(false);
            }

            ProfileManager.Instance.GetMyProfile().JudgeSalePackage();
            int id = ProfileManager.Instance.GetMyProfile().GetSaleIdCurrent();
           _ButtonStarterPack.gameObject.SetActive(true);
            switch (id){
                case 6: m_DailySaleIcons[2].gameObject.SetActive(true); break;
                case 7: m_DailySaleIcons[1].gameObject.SetActive(true); break;
                case 8: m_DailySaleIcons[0].gameObject.SetActive(true); break;
                case 15: m_DailySaleIcons[4].gameObject.SetActive(true); break;
                case 16: m_DailySaleIcons[3].gameObject.SetActive(true); break;
                case 17: m_DailySaleIcons[5].gameObject.SetActive(true); break;
                case 13: m_DailySaleIcons[4].gameObject.SetActive(true); break;
                // Id 19 replaces the handler so a click raises "OpenIAPGem" instead of opening the
                // special offer; m_DailySaleIcons needs at least seven entries for slot 6.
                case 19:
                    _ButtonStarterPack.onClick.RemoveAllListeners();
                    _ButtonStarterPack.onClick.AddListener(() => {
                        EventManager.TriggerEvent("OpenIAPGem");
                    });
                    m_DailySaleIcons[6].gameObject.SetActive(true); break;
            }
        }

        private void ShowDailySaleOffer() {
            PopupSpecialOffer _minigames = GUIManager.Instance.GetUICanvasByID(UIID.SpecialOffer) as PopupSpecialOffer;
            _minigames.LoadPack();
            GUIManager.Instance.ShowUIPopup(_minigames, false);
        }
        /// <summary>
        /// Zeroing the count first means only the bought-pack rule can move the index in the check
        /// that follows.
        /// </summary>
        public void OnBuyStarterPackSuccess() {
            ResetTotalShowStarterPack();
            CheckerStarterPack();
        }
    }
}
