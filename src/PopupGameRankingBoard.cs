/*
 * Loads two leaderboards, one for the player's own country and one global, and shows them in two
 * tabs that share a single scroll view. On enable, both requests go out through FirebaseDB and
 * each reply fills its own pool of row objects. Each reply is sorted, filtered and bound through
 * RankingBoardParseData, which also records the player's own rank for that tab. The pinned myRank
 * row at the bottom is refilled from the local profile after every reply. ApplySelfRank then shows
 * the stored rank for whichever tab is passed in.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using DG.Tweening;

public class PopupGameRankingBoard : UICanvas
{
    /// <summary>
    /// Pinned row for the local player, kept apart from the pooled rows of both tabs.
    /// </summary>
    public GameRankingPlayerItem myRank;  

    public GameObject PlayerInfoPrefab;

    public GameObject LoadingIconTab1;
    public GameObject EmptyRankingBoardMessageTab1;
    public GameObject LoadingIconTab2;
    public GameObject EmptyRankingBoardMessageTab2;

    /// <summary>
    /// Row pools, one per tab. They only grow, to the largest reply seen, and surplus rows are
    /// hidden rather than destroyed.
    /// </summary>
    private List<GameObject> m_GlobalRankingList = new List<GameObject>();
    private List<GameObject> m_LocalRankingList = new List<GameObject>();

    public Sprite[] RankIconList;
    [SerializeField]
    private Image IconRank;

    [SerializeField]
    private Text NameText;

    [SerializeField]
    private Text StarCollected;

    [SerializeField]
    private Text BestEndless;
    [SerializeField]
    private Text TopRankText;

    public Image m_RankProgressBar;
    public Text m_TextRankName;
    public Text m_TextRankProgress;

    private void Awake()
    {
        Init();
    }

    public GameObject NationRankingTab;
    public GameObject GlobalRankingTab;
    public Button _btOpenCurrentRankingTab;
    public Button _btOpenGlobalRankingTab;
    public ScrollRect ScrollRectParent;

    /// <summary>
    /// Self ranks are 1-based positions after filtering; -1 means the player has not been found
    /// yet, and "..." is shown instead.
    /// </summary>
    public int currentNationSelfRank = -1;
    public int currentNationRankNo1;
    public int currentGlobalSelfRank = -1;
    public int currentGlobalRankNo1;

    public Text NationTitleText;
    public Image NationTitleImage;

    public string refe = string.Empty;

    public void OpenTabCurrent()
    {
        // The scroll view is repointed at the active tab's RectTransform, so only that tab
        // scrolls.
        ScrollRectParent.content = NationRankingTab.GetComponent<RectTransform>();
        NationRankingTab.SetActive(true);
        GlobalRankingTab.SetActive(false);
        SetSpriteTab(1, 0);
        ApplySelfRank(NationRankingTab);
    }

    public void OpenTabGlobal()
    {
        ScrollRectParent.content = GlobalRankingTab.GetComponent<RectTransform>();
        NationRankingTab.SetActive(false);
        GlobalRankingTab.SetActive(true);
        SetSpriteTab(0, 1);
        ApplySelfRank(GlobalRankingTab);
    }

    private void SetSpriteTab(int current, int global)
    {
        // A tab button is clickable only when its flag is 0, so the button of the tab on screen is
        // disabled.
        _btOpenCurrentRankingTab.interactable = current == 0;
        _btOpenGlobalRankingTab.interactable = global == 0;
    }

    private void GetCurrentRank()
    {
        LoadingIconTab1.SetActive(true);
        EmptyRankingBoardMessageTab1.SetActive(false);
        // Both requests run at once and may finish in either order; each callback touches only its
        // own tab's widgets.
        FirebaseDB.Instance.GetGameRankingData(FirebaseDB.Instance.GAME_NATION_RANKING_DB, delegate (List<GameRankUserJson> callback2) { OnGetNationRankingComplete(callback2); });
        StartCoroutine(GetGlobalRank());
    }

    IEnumerator GetGlobalRank()
    {
        LoadingIconTab2.SetActive(true);
        EmptyRankingBoardMessageTab2.SetActive(false);
        // Yields once before the global request, which therefore starts at least a frame after the
        // nation request.
        yield return new WaitForSeconds(0);
        FirebaseDB.Instance.GetGameRankingData(FirebaseDB.Instance.GAME_GLOBAL_RANKING_DB, delegate (List<GameRankUserJson> callback) { OnGetGlobalRankingComplete(callback); });
    }

    private void OnDisableTab()
    {
        // GetComponentsInChildren also returns the tab's own Transform, hence the instance check.
        // This overload skips inactive objects, so only active descendants are destroyed.
        foreach (Transform child in NationRankingTab.GetComponentsInChildren<Transform>())
        {
            if (child.gameObject.GetInstanceID() != NationRankingTab.GetInstanceID())
            {
                Destroy(child.gameObject);
            }
        }

        foreach (Transform child in GlobalRankingTab.GetComponentsInChildren<Transform>())
        {
            if (child.gameObject.GetInstanceID() != GlobalRankingTab.GetInstanceID())
            {
                Destroy(child.gameObject);
            }
        }
    }

    private void OnDisable()
    {
        OnDisableTab();
    }

    private void OnEnable()
    {
        // On the first enable this runs before Start, so the global tab is opened twice at
        // startup.
        OpenTabGlobal();
        GetCurrentRank();
    }

    private void Start()
    {
        GUIManager.Instance.AddClickEvent(_btOpenCurrentRankingTab, OpenTabCurrent);
        GUIManager.Instance.AddClickEvent(_btOpenGlobalRankingTab, OpenTabGlobal);
        OpenTabGlobal();
        NationTitleSetup();
    }

    private void NationTitleSetup()
    {
        NationTitleText.text = FlagManager.Instance.GetMyContryName();
        NationTitleImage.sprite = FlagManager.Instance.GetMyContryFlag();
    }

    public void LoadMyInfo()
    {
        int starCollected = ProfileManager.Instance.GetMyProfile().GetTotalStar();
        int bestEndless = ProfileManager.Instance.GetMyProfile().m_EndlessHighestScores;
        string countryCode = FlagManager.Instance.GetMyContryCode();
        // The default name here is the same placeholder that RankingBoardParseData drops from the
        // lists.
        string playerName = PlayerPrefs.GetString("PlayerName", "Need to login Facebook");

        // Rank is set to "..." here; ApplySelfRank overwrites it afterwards once a tab's data has
        // loaded.
        myRank.SetPlayerRankingInfo(FlagManager.Instance.GetMyContryFlag(), "...", playerName, starCollected.ToString(), bestEndless.ToString());

        if (!ProfileManager.Instance.GetMyProfile().m_FacebookID.Equals("-1"))
        {
            GameManager.Instance.GetProfilePictureById(ProfileManager.Instance.GetMyProfile().m_FacebookID, myRank.FBAvatar);
        }
        myRank.gameObject.SetActive(true);
    }

    public override void OnClose()
    {
        // The content shrinks to zero over 0.25 s. The shared rank list is cleared and the base
        // close runs only once the tween completes.
        m_Content.DOScale(new Vector3(0, 0, 1), 0.25f).OnComplete(() =>
        {
            FirebaseDB.Instance.rankList.Clear();
            base.OnClose();
        });
    }

    private void OnGetNationRankingComplete(List<GameRankUserJson> data)
    {
        // A null list means the request failed. It is reported with the empty message, whereas an
        // empty list is handled later in RankingBoardParseData.
        if (data == null)
        {
            LoadingIconTab1.SetActive(false);
            EmptyRankingBoardMessageTab1.SetActive(true);
            Debug.Log("Connection error");
            return;
        }

        Debug.Log("User data count = " + data.Count);

        // Grows the pool to at least data.Count rows. This happens before filtering, so there may
        // be more rows than surviving entries.
        while (m_LocalRankingList.Count < data.Count)
        {
            GameObject ui = Instantiate(PlayerInfoPrefab, new Vector3(0, 0, 0), Quaternion.identity, NationRankingTab.transform);
            ui.transform.localScale = new Vector3(1, 1, 1);
            ui.transform.localPosition = new Vector3(0, 0, 0);
            m_LocalRankingList.Add(ui);
        }
        RankingBoardParseData(data, m_LocalRankingList, NationRankingTab);
    }

    private void OnGetGlobalRankingComplete(List<GameRankUserJson> data)
    {
        if (data == null)
        {

            LoadingIconTab2.SetActive(false);
            EmptyRankingBoardMessageTab2.SetActive(true);
            Debug.Log("Connection error");
            return;
        }
        Debug.Log("User data count = " + data.Count);

        while (m_GlobalRankingList.Count < data.Count)
        {
            GameObject ui = Instantiate(PlayerInfoPrefab, new Vector3(0, 0, 0), Quaternion.identity, GlobalRankingTab.transform);
            ui.transform.localScale = new Vector3(1, 1, 1);
            ui.transform.localPosition = new Vector3(0, 0, 0);
            m_GlobalRankingList.Add(ui);
        }
        RankingBoardParseData(data, m_GlobalRankingList, GlobalRankingTab);
    }

    private void RankingBoardParseData(List<GameRankUserJson> data, List<GameObject> uiList, GameObject parent = null)
    {
        // Sorts in place by stars descending, then by best endless score. The top score below is
        // read from this full sorted list before any entries are removed.
        Sort(data);

        if (parent == NationRankingTab)
        {
            LoadingIconTab1.SetActive(false);
            if (data.Count == 0)
            {
                EmptyRankingBoardMessageTab1.SetActive(true);
                return;
            }
            currentNationRankNo1 = data[0].StarCollected;
        }
        else
        {
            LoadingIconTab2.SetActive(false);
            if (data.Count == 0)
            {
                EmptyRankingBoardMessageTab2.SetActive(true);
                return;
            }
            currentGlobalRankNo1 = data[0].StarCollected;
        }

        // Walks backwards so that RemoveAt does not shift entries that are still to be checked.
        // The nation tab drops other countries, and both tabs drop entries with an Id of "-1", an
        // empty Id, an Id under 5 characters, or the placeholder name.
        for (int i = data.Count - 1; i >= 0; i--)
        {
            if (parent == NationRankingTab && data[i].countryCode != FlagManager.Instance.GetMyContryCode())
            {
                data.RemoveAt(i);
                continue;
            }

            if (data[i].Id == "-1" || string.IsNullOrEmpty(data[i].Id) || data[i].Id.Length < 5 || data[i].PlayerName == "Need to login Facebook")
            {
                data.RemoveAt(i);
                continue;
            }
        }

        for (int i = 0; i < data.Count; i++)
        {
            GameObject ui = uiList[i];
            ui.SetActive(true);
            ui.transform.SetParent(parent.transform);
            if (data[i].Id == ProfileManager.Instance.GetMyProfile().m_FacebookID)
            {
                if (parent == NationRankingTab)
                {
                    currentNationSelfRank = i + 1;
                }
                else
                {
                    currentGlobalSelfRank = i + 1;
                }
            }
            GameRankingPlayerItem rankingPlayerInfo = ui.GetComponent<GameRankingPlayerItem>();
            if(string.IsNullOrEmpty(data[i].countryCode))
            {
                // Writes back into the data entry, so the flag lookup always receives a non-empty
                // code.
                data[i].countryCode = "unknown";
            }
            rankingPlayerInfo.SetPlayerRankingInfo(FlagManager.Instance.GetCountryFlag(data[i].countryCode), (i + 1).ToString(), data[i].PlayerName, data[i].StarCollected.ToString(), data[i].BestEndlessArchived.ToString());

            if (!data[i].Id.Equals("-1"))
            {
                GameManager.Instance.GetProfilePictureById(data[i].Id, rankingPlayerInfo.FBAvatar);
            }
        }
        // Rows beyond the filtered count stay pooled but hidden.
        for (int i = data.Count; i < uiList.Count; i++)
        {
            uiList[i].SetActive(false);
        }
        parent.transform.localPosition = Vector3.zero;
        LoadMyInfo();
        // Uses the tab that just loaded, not the tab on screen. A late reply can therefore show
        // the other tab's rank in the pinned row.
        ApplySelfRank(parent);
    }

    private void ApplySelfRank(GameObject parent)
    {
        if (parent == NationRankingTab)
        {
            if (currentNationSelfRank != -1)
            {
                myRank.RankNo.text = currentNationSelfRank.ToString();
            }
            else
            {
                myRank.RankNo.text = "...";
            }

        }
        else
        {
            if (currentGlobalSelfRank != -1)
            {
                myRank.RankNo.text = currentGlobalSelfRank.ToString();
            }
            else
            {
                myRank.RankNo.text = "...";
            }
        }
    }

    private void Sort(List<GameRankUserJson> data)
    {
        // This swap sort works like selection. For each i, every later entry that is better
        // replaces data[i], so position i ends with the best of the rest. Example with (stars,
        // endless): (5,10), (7,2), (7,9) becomes (7,9), (7,2), (5,10).
        for (int i = 0; i < data.Count; i++)
        {
            for (int j = i; j < data.Count; j++)
            {
                if (data[j].StarCollected > data[i].StarCollected)
                {
                    var temp = data[i];
                    data[i] = data[j];
                    data[j] = temp;
                }

                // Runs after a possible swap; a swap leaves data[i] with more stars, so the same
                // pair never swaps twice.
                if (data[j].StarCollected == data[i].StarCollected)
                {
                    if (data[j].BestEndlessArchived > data[i].BestEndlessArchived)
                    {
                        var temp = data[i];
                        data[i] = data[j];
                        data[j] = temp;
                    }
                }
            }
        }
    }

    private int CompareCondition(GameRankUserJson itemA, GameRankUserJson itemB)
    {
        if (itemA.StarCollected > itemB.StarCollected)
            return 1;

        return 0;
    }
}
