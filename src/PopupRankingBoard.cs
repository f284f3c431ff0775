/*
 * Shows the player's PvP profile and two leaderboards, one for the player's bracket and one
 * global. OnEnable fills the profile, opens the bracket tab and requests the bracket list; the
 * global list is requested two seconds later. Each callback sorts entries by points in descending
 * order, reuses or creates row objects under its tab, fills them, and records the player's
 * position and the top score. ApplySelfRank turns those values into the rank line. OnDisable
 * destroys the rows, so each opening rebuilds them.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using DG.Tweening;
using System.Collections.Generic;
using Firebase.Database;
using System;
using MiniJSON;
using Newtonsoft.Json;
using Firebase.RemoteConfig;

public class PopupRankingBoard : UICanvas {

    public GameObject PlayerInfoPrefab;
    public Sprite[] RankIconList;
    public GameObject LoadingIcon;
    public GameObject EmptyRankingBoard;
    
    [SerializeField] private Image IconRank;
    [SerializeField] private Text PvPNameText;
    [SerializeField] private Text PvPWinrateText;
    [SerializeField] private Text PvPPointText;
    [SerializeField] private Text PvPTopRankText;

    public Image m_RankProgressBar;
    public Text m_TextRankName;
    public Text m_TextRankProgress;
    
    public GameObject CurrentRankingTab;
    public GameObject GlobalRankingTab;

    public Button _btOpenCurrentRankingTab;
    public Button _btOpenGlobalRankingTab;

    public Sprite[] _SpriteStateCurrentRankingTab;
    public Sprite[] _SpriteStateGlobalRankingTab;

    public ScrollRect ScrollRectParent;

    /// <summary>
    /// Stays -1 until the player's id is found in a loaded list, and ApplySelfRank then falls back
    /// to a percentage.
    /// </summary>
    public int rankCurrentBranch = -1;
    /// <summary>
    /// Points of the first entry after sorting, which is the highest score in the list.
    /// </summary>
    public int rankCurrentBranchNo1;

    public int rankGlobalBranch = -1;
    public int rankGlobalBranchNo1;

    List<GameObject> m_RankingList = new List<GameObject>();

    private void Awake()
    {
        Init();
    }

    private void Start()
    {
        // Start registers the tab buttons and opens the bracket tab by default.
        GUIManager.Instance.AddClickEvent(_btOpenCurrentRankingTab, OpenTabCurrent);
        GUIManager.Instance.AddClickEvent(_btOpenGlobalRankingTab, OpenTabGlobal);
        OpenTabCurrent();
    }

    public void OpenTabCurrent()
    {
        // The scroll view's content is swapped to the visible tab so scrolling moves that tab's
        // rows.
        ScrollRectParent.content = CurrentRankingTab.GetComponent<RectTransform>();
        CurrentRankingTab.SetActive(true);
        GlobalRankingTab.SetActive(false);

        // Index 1 is the selected sprite and 0 the unselected one in both sprite arrays.
        SetSpriteTab(1, 0);
        ApplySelfRank(CurrentRankingTab);
    }

    public void OpenTabGlobal()
    {
        ScrollRectParent.content = GlobalRankingTab.GetComponent<RectTransform>();
        CurrentRankingTab.SetActive(false);
        GlobalRankingTab.SetActive(true);

        SetSpriteTab(0, 1);
        ApplySelfRank(GlobalRankingTab);
    }

    void SetSpriteTab(int current, int global)
    {
        _btOpenCurrentRankingTab.GetComponent<Image>().sprite = _SpriteStateCurrentRankingTab[current];
        _btOpenGlobalRankingTab.GetComponent<Image>().sprite = _SpriteStateGlobalRankingTab[global];

        _btOpenCurrentRankingTab.GetComponent<Image>().SetNativeSize();
        _btOpenGlobalRankingTab.GetComponent<Image>().SetNativeSize();
    }

    public string refe = string.Empty;
    void GetCurrentRank()
    {
        LoadingIcon.SetActive(true);
        EmptyRankingBoard.SetActive(false);
        // Levels map to brackets in groups of three: 1–3 use the first list, 4–6 the second, 7–9
        // the third, 10–12 the fourth and anything higher the fifth. Level 8 therefore reads
        // PVP_RANKING_3, and levels of 0 or below fall into the first list.
        int currentRank = ProfileManager.Instance.playerData.pvp_level;
        if(currentRank <= 3)
        {
            refe = FirebaseDB.Instance.PVP_RANKING_1;
        }
        else if(currentRank <= 6)
        {
            refe = FirebaseDB.Instance.PVP_RANKING_2;
        }
        else if(currentRank <= 9)
        {
            refe = FirebaseDB.Instance.PVP_RANKING_3;
        }
        else if(currentRank <= 12)
        {
            refe = FirebaseDB.Instance.PVP_RANKING_4;
        }
        else
        {
            refe = FirebaseDB.Instance.PVP_RANKING_5;
        }
        FirebaseDB.Instance.GetRankingData(refe, callback2 => OnGetCurrentRankingComplete(callback2));

        // The global list is fetched by a coroutine after a delay, not together with the bracket
        // request.
        StartCoroutine(GetGlobalRank());

    }

    IEnumerator GetGlobalRank()
    {
        yield return new WaitForSeconds(2f);
        FirebaseDB.Instance.GetRankingData(FirebaseDB.Instance.PVP_GLOBAL_RANKING_DB, callback => OnGetGlobalRankingComplete(callback));
    }

    private void OnDisableTab()
    {
        // GetComponentsInChildren includes the tab's own transform and every nested descendant.
        // The instance-id check keeps the tab itself. Destroying nested children as well as the
        // rows is harmless because Destroy takes effect at the end of the frame.
        foreach (Transform t in CurrentRankingTab.GetComponentsInChildren<Transform>())
        {
            if (t.gameObject.GetInstanceID() != CurrentRankingTab.GetInstanceID())
            {
                Destroy(t.gameObject);
            }
        }
        foreach (Transform t in GlobalRankingTab.GetComponentsInChildren<Transform>())
        {
            if (t.gameObject.GetInstanceID() != GlobalRankingTab.GetInstanceID())
            {
                Destroy(t.gameObject);
            }
        }
        m_RankingList.Clear();
    }

    private void OnDisable()
    {
        OnDisableTab();
    }

    private void OnEnable()
    {
        LoadPvpInfo();
        OpenTabCurrent();
        GetCurrentRank();
    }

    public void LoadPvpInfo()
    {
        PvPNameText.text = ProfileManager.Instance.playerData.pvp_name;
        PvPWinrateText.text = "Win Rate : " + ProfileManager.Instance.playerData.win_rate + "%";
        PvPPointText.text = "PVP Point : " + ProfileManager.Instance.playerData.pvp_point.ToString();
        // Level 1 maps to the first sprite, so pvp_level must lie between 1 and the number of rank
        // icons.
        IconRank.sprite = RankIconList[ProfileManager.Instance.playerData.pvp_level - 1];

        int rankLevel = ProfileManager.Instance.playerData.pvp_level;
        m_TextRankName.text = GameManager.Instance.GetGameTextByID(248) + " " + rankLevel;
        m_TextRankProgress.text = ProfileManager.Instance.GetMyProfile().GetProgressRankString();
        float sl = ProfileManager.Instance.GetMyProfile().GetProgressRank();
        // The progress value is used directly as the bar's horizontal scale, so 0.5 draws a
        // half-width bar.
        m_RankProgressBar.transform.localScale = new Vector3(sl, 1, 1);
    }

    public override void OnClose()
    {
        // The content shrinks to zero over 0.25 s. The shared rank list is cleared and the popup
        // closes only after the animation ends.
        m_Content.DOScale(new Vector3(0, 0, 1), 0.25f).OnComplete(() =>
        {
            FirebaseDB.Instance.rankList.Clear();
            base.OnClose();
        });
    }

    private void OnGetCurrentRankingComplete(List<PvPRankUserJson> data)
    {
        // A null list means the request failed. Only the loading icon is hidden and the board is
        // left as it was.
        if (data == null)
        {
            LoadingIcon.SetActive(false);
            Debug.Log("Connection error");
            return;
        }
        
        Debug.Log("User data count = " + data.Count);
        RankingBoardParseData(data, CurrentRankingTab);
    }

    private void OnGetGlobalRankingComplete(List<PvPRankUserJson> data)
    {
        if (data == null)
        {
            LoadingIcon.SetActive(false);
            Debug.Log("Connection error");
            return;
        }

        Debug.Log("User data count = " + data.Count);
        RankingBoardParseData(data, GlobalRankingTab);
    }

    private void RankingBoardParseData(List<PvPRankUserJson> data, GameObject parent = null)
    {
        LoadingIcon.SetActive(false);

        // An empty result shows the empty-board message and leaves rows and recorded ranks
        // unchanged.
        if (data.Count == 0)
        {
            EmptyRankingBoard.SetActive(true);
            return;
        }

        Sort(data);
        if (parent == CurrentRankingTab)
        {
            // PvPPoint is stored as text. A value that is not a number makes int.Parse throw here.
            rankCurrentBranchNo1 = int.Parse(data[0].PvPPoint);
        }
        else
        {
            rankGlobalBranchNo1 = int.Parse(data[0].PvPPoint);
        }
        Debug.Log("Count " + data.Count);
        // Rows are only ever added, never removed here, so each tab's rows are reused up to its
        // largest size.
        while (parent.transform.childCount < data.Count)
        {
            GameObject _RankInfo = Instantiate(PlayerInfoPrefab, new Vector3(0, 0, 0), Quaternion.identity, parent.transform);
            _RankInfo.transform.localScale = new Vector3(1, 1, 1);
            _RankInfo.transform.localPosition = new Vector3(0, 0, 0);
            m_RankingList.Add(_RankInfo);
        }

        for (int i = 0; i < data.Count; i++)
        {
            GameObject _panel = parent.transform.GetChild(i).gameObject;
            // The player's own entry is matched by the id saved in PlayerPrefs. Its position is
            // 1-based, so the first row gives rank 1.
            if (data[i].Id == PlayerPrefs.GetString(FirebaseDB.Instance.PVP_PLAYER_ID, string.Empty))
            {
                if (parent == CurrentRankingTab)
                {
                    rankCurrentBranch = i + 1;
                }
                else
                {
                    rankGlobalBranch = i + 1;
                }

            }
            RankingPlayerItem rankingPlayer = _panel.GetComponent<RankingPlayerItem>();
            int rankId = 0;
            // Icon indices are capped at 14: RankIcon "3" uses sprite 3 and "20" uses sprite 14.
            // The icon list needs at least 15 sprites.
            if (int.Parse(data[i].RankIcon) >= 15)
            {
                rankId = 14;
            }
            else
            {
                rankId = int.Parse(data[i].RankIcon);
            }
            rankingPlayer.SetPlayerRankingInfo(RankIconList[rankId], (i + 1).ToString(),
            data[i].PlayerName, data[i].WinRate, data[i].PvPPoint);
        }

        // Resets the tab to its top position so a new list starts scrolled to the first row.
        parent.transform.localPosition = Vector3.zero;

        ApplySelfRank(CurrentRankingTab);
    }

    void ApplySelfRank (GameObject parent)
    {
        if (parent == CurrentRankingTab)
        {
            if (rankCurrentBranch != -1)
            {
                PvPTopRankText.text = "Top " + rankCurrentBranch;
            }
            else
            {
                // When the player's points and the top score are both zero, the ratio would divide
                // by zero, so "No data" is shown instead.
                if (ProfileManager.Instance.playerData.pvp_point + rankCurrentBranchNo1 == 0)
                {
                    PvPTopRankText.text = "No data";
                }
                else
                {
                    // The player's points are compared with those points plus the top score. With
                    // 300 points and a top score of 900, 300 / 1200 × 100 gives "better than 25%".
                    // Rounding goes through decimal to keep two places.
                    float percent = (((float)ProfileManager.Instance.playerData.pvp_point / (float)((ProfileManager.Instance.playerData.pvp_point + rankCurrentBranchNo1))) * 100);
                    percent = (float)(Decimal.Round((decimal)percent, 2));
                    PvPTopRankText.text = "You are better than " + percent + "% of players";
                }
            }
        }
        else
        {
            if (rankGlobalBranch != -1)
            {
                PvPTopRankText.text = "Top " + rankGlobalBranch;
            }
            else
            {
                if (ProfileManager.Instance.playerData.pvp_point + rankGlobalBranchNo1 == 0)
                {
                    PvPTopRankText.text = "No data";
                }
                else
                {
                    float percent = (((float)ProfileManager.Instance.playerData.pvp_point / (float)((ProfileManager.Instance.playerData.pvp_point + rankGlobalBranchNo1))) * 100);
                    percent = (float)(Decimal.Round((decimal)percent, 2));
                    PvPTopRankText.text = "You are better than " + percent + "% of players";
                }
            }
        }
    }

    /// <summary>
    /// Sorts in place by parsed points, highest first. Each pass swaps any larger later entry into
    /// position i, so [100, 300, 200] becomes [300, 100, 200] and then [300, 200, 100]. Equal
    /// points are never swapped.
    /// </summary>
    void Sort(List<PvPRankUserJson> data)
    {
        for(int i = 0; i < data.Count; i ++)
        {
            for (int j = i; j < data.Count; j++)
            {
                if (int.Parse(data[j].PvPPoint) > int.Parse(data[i].PvPPoint))
                {
                    PvPRankUserJson temp = data[i];
                    data[i] = data[j];
                    data[j] = temp;
                }
            }
        }
    }
}
