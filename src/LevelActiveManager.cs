/*
 * Drives the level map: it reads progress from the profile, sets up every UILevelInfo button with
 * every fifth one as a boss, locks the levels above the next playable one, unlocks the rest and
 * picks which level starts selected. PlayerPrefs flags under the prefix "_IsActiveFirst" record
 * whether a newly unlocked level has already been auto-selected. The map reloads on the
 * UpdateLevel event, and its buttons hide while any popup is open. In the editor, Update lays out
 * the path lines and boss markers; in play it hides buttons that are off camera.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Linq;
using System.Collections.Generic;
using System;

/// <summary>
/// Update also runs outside play mode; Awake returns early there, so the editor never touches the
/// profile or subscribes to events.
/// </summary>
[ExecuteInEditMode]
public class LevelActiveManager : MonoBehaviour
{
    public PanelMainMenu _PanelMainMenu;

    public Transform _StarPrefab;

    public Transform _SelectedPoint;

    public List<UILevelInfo> ListLevel;

    public Sprite[] _SpriteLevelNormalActive;

    public Sprite[] _SpriteLevelBossActive;

    public List<Transform> _PointBosses = new List<Transform>(); //just for editor

    /// <summary>
    /// Line i joins level i+1 to level i+2 (1-based), so this list needs one entry fewer than
    /// ListLevel.
    /// </summary>
    public List<RectTransform> _PathLines = new List<RectTransform>();

    private int TotalLevel = 30;

    private int _SelectedLevelCurrent;

    private int _LevelPassMax;

    private int _LevelLast;
    /// <summary>
    /// Per-button view positions read by list index, so this array needs at least as many entries
    /// as ListLevel.
    /// </summary>
    public float[] _ViewX;

    private bool IsShowAllLevelButton = true;

    void Awake()
    {
        if (!Application.isPlaying) return;
        this.LoadPlayerLevel();

        EventManager.StartListening("PopupClose", OnCheckingPopupToShowLevelButton);
        EventManager.StartListening("PopupOpen", OnCheckingPopupToShowLevelButton);
        EventManager.StartListening("UpdateLevel", LoadPlayerLevel);
    }

    public void LoadPlayerLevel()
    {
        TotalLevel = ProfileManager.Instance.GetMyProfile().GetMaxLevel();
        _SelectedLevelCurrent = ProfileManager.Instance.GetMyProfile().GetSelectedLevel();
        _LevelPassMax = GetLevelPassMax();
        // One past the highest passed level, capped at TotalLevel: 7 passed of 30 gives 8, and 30
        // passed of 30 stays 30.
        _LevelLast = (_LevelPassMax + 1 > TotalLevel) ? TotalLevel : _LevelPassMax + 1;


        // Index i is level i+1, so indices 4, 9, 14 and so on get the boss sprites.
        for (int i = 0, length = ListLevel.Count; i < length; i++)
        {
            //UpdateViewLevel
            if (i > 0 && (i + 1) % 5 == 0)
            {
                ListLevel[i].SetUp(i + 1, _SpriteLevelBossActive, _StarPrefab, _PanelMainMenu, _ViewX[i]);
            }
            else
            {
                ListLevel[i].SetUp(i + 1, _SpriteLevelNormalActive, _StarPrefab, _PanelMainMenu, _ViewX[i]);
            }
        }
        // Scrolls the map to the saved level (1-based, hence the -1): the offset is that button's
        // negated anchored x plus 540.
        var planeX = -ListLevel[_SelectedLevelCurrent - 1].GetComponent<RectTransform>().anchoredPosition.x + 540;
        _PanelMainMenu.UpdateView(planeX);
        // Levels from _LevelLast up are first reset to locked and those above it have their
        // first-unlock flag cleared; the loop below then re-activates _LevelLast itself.
        for (int i = _LevelLast; i <= TotalLevel; i++)
        {
            if (i > _LevelLast) PlayerPrefs.SetInt("_IsActiveFirst" + i, 0);
            ListLevel[i - 1].DisActiveLevel();
        }
        // Unlocks levels 1 to _LevelLast and marks every level below it as already seen; SetAvatar
        // places the avatar on _LevelLast.
        for (int i = 1; i <= _LevelLast; i++)
        {
            if (i < _LevelLast)
            {
                PlayerPrefs.SetInt("_IsActiveFirst" + i, 1);
            }
            ListLevel[i - 1].ActiveLevel();
            ListLevel[_LevelLast - 1].SetAvatar();
            // The newest level is auto-selected when its flag is still 0 (PlayerPrefs returns 0
            // for a missing key) and the saved selection is the level just before it. Setting the
            // flag makes this happen once. Example: 7 passed and 7 selected gives _LevelLast 8, so
            // level 8 becomes selected.
            if ((i == _LevelLast) && this.FirstActive(i) && _SelectedLevelCurrent == (i - 1))
            {
                PlayerPrefs.SetInt("_IsActiveFirst" + i, 1);
                ListLevel[i - 1].OnSetLevelSelect();
                ListLevel[i - 1].UpdateStarByGameMode();
                ListLevel[i - 1].ChangeViewMainMenyByGameMode();
                ListLevel[i - 1].UpdateView();
            }
            else if (_SelectedLevelCurrent == i)
            {
                // The saved level stays selected unless the next level is about to be
                // auto-selected by the branch above; when it is _LevelLast itself, there is no
                // next level.
                if (!this.FirstActive(i + 1) || _SelectedLevelCurrent == _LevelLast)
                {
                    ListLevel[i - 1].OnSetLevelSelect();
                    ListLevel[i - 1].UpdateStarByGameMode();
                    ListLevel[i - 1].ChangeViewMainMenyByGameMode();
                    ListLevel[i - 1].UpdateView();
                }
            }
        }
    }

    private void OnCheckingPopupToShowLevelButton()
    {
        if (GUIManager.Instance.CurrentOpenedPopup.Count > 0)
        {
            this.OnHideLevelButton();
        }
        else
        {
            this.OnShowLevelButton();
        }
    }

    private void OnShowLevelButton()
    {
        ShowLevelButton(true);
    }

    private void OnHideLevelButton()
    {
        ShowLevelButton(false);
    }

    /// <summary>
    /// Hiding turns every button off at once; showing only sets the flag, and Update then turns the
    /// visible buttons back on.
    /// </summary>
    public void ShowLevelButton(bool isShow)
    {
        if (IsShowAllLevelButton == isShow) return;
        IsShowAllLevelButton = isShow;
        if (!IsShowAllLevelButton)
        {
            for (int i = 0, length = ListLevel.Count; i < length; i++)
            {
                var minimap = ListLevel[i].transform;
                minimap.gameObject.SetActive(false);
            }
        }
    }

    void Update()
    {
        if (Application.isEditor && !Application.isPlaying)
        {
            for (int i = 0, length = ListLevel.Count; i < length; i++)
            {
                UILevelInfo levelInfo = ListLevel[i];
                if (i < ListLevel.Count - 1)
                {
                    UILevelInfo nextLevelInfo = ListLevel[i + 1];
                    RectTransform line = _PathLines[i];
                    levelInfo.SetupLinkedLevel(nextLevelInfo.GetComponent<RectTransform>(), line);
                }
                int indexNextLevel = i + 1;
                // Example: i = 9 is level 10, so boss marker 10/5 - 1 = 1 is placed on it.
                if (indexNextLevel % 5 == 0)
                {
                    var levelRewardIndex = indexNextLevel / 5;
                    _PointBosses[levelRewardIndex - 1].position = levelInfo.transform.position;
                }
            }
        }
        else
        {
            if (!IsShowAllLevelButton) return;
            for (int i = 0, length = ListLevel.Count; i < length; i++)
            {
                var minimap = ListLevel[i].transform;
                Vector2 viewPos = Camera.main.WorldToViewportPoint(minimap.position);
                // Buttons within a tenth of the screen width beyond either viewport edge stay
                // active; boss markers below use a half-screen margin.
                if (viewPos.x < 1.1f && viewPos.x > -0.1f)
                {
                    minimap.gameObject.SetActive(true);
                }
                else
                {
                    minimap.gameObject.SetActive(false);
                }
            }
            for (int i = 0, length = _PointBosses.Count; i < length; i++)
            {
                var minimap = _PointBosses[i].transform;
                Vector2 viewPos = Camera.main.WorldToViewportPoint(minimap.position);
                if (viewPos.x < 1.5f && viewPos.x > -0.5f)
                {
                    minimap.gameObject.SetActive(true);
                }
                else
                {
                    minimap.gameObject.SetActive(false);
                }
            }
        }
    }

    public void ActiveSelectedLevel(int level)
    {
        level--;
        level = Mathf.Clamp(level, 0, ListLevel.Count);
        UILevelInfo levelInfo = ListLevel[level];
        _SelectedPoint.transform.position = levelInfo.transform.position;
    }

    public void ActiveBoss(int level)
    {
        DeactiveBoss();
    }

    public void DeactiveBoss()
    {
    }

    private bool FirstActive(int level)
    {
        int active = PlayerPrefs.GetInt("_IsActiveFirst" + level);
        bool result = (active == 0) ? true : false;
        if (result)
        {
            return true;
        }
        return false;
    }

    private int GetLevelPassMax()
    {
        return ProfileManager.Instance.GetLevelPass();
    }
}
