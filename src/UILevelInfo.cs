/*
 * One level button on the map. SetUp stores its index and sprites and positions its star container
 * (child 0) and its label (child 1). ActiveLevel and DisActiveLevel switch between
 * _SpriteActive[1] and [0] and build or clear the stars, three per game mode, and LoadStarByMode
 * dims the rows of the unchosen modes. A click runs OnSelect, which after a short scale tween
 * calls OnSetLevelSelect to use sprite [2], notify the manager and panel, and save the selection.
 * In the editor, Update keeps the path line stretched to the next level.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;

[ExecuteInEditMode]
public class UILevelInfo : MonoBehaviour
{
    private float _ViewX;

    private int _IndexLevel;

    private bool _IsLevelBoss = false;

    private Sprite[] _SpriteActive;

    private Transform _StarPrefab;

    private Transform _StarViewContent;

    private PanelMainMenu _PanelMainMenu;

    private GameObject _TxtLevelIndex;

    // just for editor
    public RectTransform m_LinkedLineRect; // this is a way to edit this value both on Editor and Play mode
    public RectTransform m_LinkedLevel;

    public GameMode _modeCurrent;

    private int _modeMax;

    private int _SelectedLevelCurrent;

    private int _starNormal;
    private int _starHard;
    private int _starCrazy;

    private bool _IsSelect = false;

    /// <summary>
    /// The click listener is added once per instance, in Awake.
    /// </summary>
    void Awake()
    {
        GetComponent<Button>().onClick.AddListener(() =>
        {
            this.OnSelect();
        });
    }

    void Update()
    {
        // Application.isEditor is also true in editor play mode, so the line is refreshed every
        // frame there too.
        if(Application.isEditor)
            this.UpdateLine();
    }

    public void SetUp(int _Level, Sprite[] _Sprite, Transform StarPrefab, PanelMainMenu _MainMenu,float _ViewPosX)
    {
        _ViewX = _ViewPosX;
        _PanelMainMenu = _MainMenu;
        _SpriteActive = _Sprite;

        _StarPrefab = StarPrefab;
        _IndexLevel = _Level;

        // Every fifth level (5, 10, 15 and so on) is a boss; bosses get a higher star row and the
        // boss sprites passed in.
        if (_IndexLevel > 0 && _IndexLevel % 5 == 0)
        {
            _IsLevelBoss = true;
        }

        // Runs only on the first SetUp, so later calls neither move the star container again nor
        // rewrite the label.
        if (_StarViewContent == null)
        {
            _StarViewContent = this.transform.GetChild(0);
            var currentPos = _StarViewContent.localPosition;
            if (_IsLevelBoss)
            {
                currentPos.y = 120;
            }
            else
            {
                currentPos.y = 60;
            }
            _StarViewContent.localPosition = currentPos;
        }

        if (_TxtLevelIndex == null)
        {
            _TxtLevelIndex = this.transform.GetChild(1).gameObject;

            // The label text is the 1-based level index; the label stays hidden until ActiveLevel.
            _TxtLevelIndex.transform.GetChild(0).GetComponent<Text>().text = _IndexLevel.ToString();
            if (_IsLevelBoss)
            {
                _TxtLevelIndex.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, -75f);
            }
            else
            {
                _TxtLevelIndex.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, -75f);
            }
            _TxtLevelIndex.SetActive(false);
        }

    }

    public void SetupLinkedLevel(RectTransform level, RectTransform line)
    {
        m_LinkedLevel = level;
        m_LinkedLineRect = line;
    }

    public void UpdateLine()
    {
        if (null == m_LinkedLevel)
        {
            return;
        }

        if (null == m_LinkedLineRect)
        {
            return;
        }

        // Both ends sit 0.5 world units below each button's centre and use this button's z, so the
        // line lies flat between the two.
        Vector3 fromPoint = this.transform.position + new Vector3(0, -0.5f, 0);
        fromPoint.z = this.transform.position.z;
        m_LinkedLineRect.position = fromPoint;

        Vector3 toPoint = m_LinkedLevel.transform.position + new Vector3(0, -0.5f, 0);
        toPoint.z = this.transform.position.z;

        Vector3 lineDirection = Vector3.right;
        Vector3 levelDirection = toPoint - fromPoint;
        float angle = Utilss.AngleBetweenVectors(levelDirection, lineDirection);

        m_LinkedLineRect.localEulerAngles = new Vector3(0, 0, angle);
        Vector2 sizeDelta = m_LinkedLineRect.sizeDelta;
        // The line's width is the world distance to the next level, multiplied by 100.
        m_LinkedLineRect.sizeDelta = new Vector2(levelDirection.magnitude * 100, sizeDelta.y);
    }

    public void ActiveLevel()
    {

        LoadStarView();
        _TxtLevelIndex.SetActive(true);
        // Sprite index 1 is the unlocked look; index 0 is the locked look and index 2 the selected
        // look.
        this.GetComponent<Image>().sprite = _SpriteActive[1];
        this.GetComponent<Image>().SetNativeSize();
    }

    public void DisActiveLevel()
    {
        _StarViewContent.gameObject.SetActive(false);
        // Walks the children from the last one down, so every index stays valid while the star
        // children are destroyed.
        for (int i = _StarViewContent.childCount - 1; i >= 0; i--)
        {
            Transform trans = _StarViewContent.GetChild(i);
            Destroy(trans.gameObject);
        }
        this.GetComponent<Image>().sprite = _SpriteActive[0];
        this.GetComponent<Image>().SetNativeSize();
        _TxtLevelIndex.SetActive(false);
    }

    private bool FirstActive()
    {
        int active = PlayerPrefs.GetInt("_IsActiveFirst" + _IndexLevel);
        bool result = (active == 0) ? true : false;
        if ((result) && (_IndexLevel == _SelectedLevelCurrent + 1))
        {
            return true;
        }
        return false;
    }

    public void UpdateView()
    {
    }

    /// <summary>
    /// 1 means normal, 2 means hard and any other value means crazy; the call is ignored unless
    /// this level is selected.
    /// </summary>
    private void _OnSelectMode(int mode)
    {
        if (!_IsSelect) return;
        if (mode == 1)
        {
            ProfileManager.Instance.GetMyProfile().SetSelectedGameModeByLevel(_IndexLevel, GameMode.NORMAL);
        }
        else if (mode == 2)
        {
            ProfileManager.Instance.GetMyProfile().SetSelectedGameModeByLevel(_IndexLevel, GameMode.HARD);
        }
        else
        {
            ProfileManager.Instance.GetMyProfile().SetSelectedGameModeByLevel(_IndexLevel, GameMode.CRAZY);
        }
        this.LoadStarByMode(mode);
    }

    public void UpdateStarByGameMode()
    {
        _modeCurrent = ProfileManager.Instance.GetMyProfile().GetSelectedGameModeByLevel(_IndexLevel);

        if (_modeCurrent == GameMode.CRAZY)
        {
            this.LoadStarByMode(3);
        }
        else if (_modeCurrent == GameMode.HARD)
        {
            this.LoadStarByMode(2);
        }
        else
            this.LoadStarByMode(1);
    }

    /// <summary>
    /// Unlocked modes follow the stars: any hard star allows 3 modes, any normal star allows 2,
    /// otherwise only normal. Example: 2 normal stars and 0 hard stars give 2.
    /// </summary>
    public void ChangeViewMainMenyByGameMode()
    {
        if (_starHard > 0)
        {
            _PanelMainMenu.SetGameModeMax(3);
        }
        else if (_starNormal > 0)
        {
            _PanelMainMenu.SetGameModeMax(2);
        }
        else
        {
            _PanelMainMenu.SetGameModeMax(1);
        }

        _PanelMainMenu.ChangeViewGameModeByLevel();
    }

    /// <summary>
    /// The star children are in row order (0–2 normal, 3–5 hard, 6–8 crazy), as LoadStarView adds
    /// them. The chosen mode's row gets full alpha and the others 0.4.
    /// </summary>
    private void LoadStarByMode(int _mode)
    {
        var totalChildTransform = _StarViewContent.transform.childCount;
        if (_mode == 1)
        {
            // With only the normal row built, the stars are left as they are.
            if (totalChildTransform > 3)
            {
                for (int i = 0; i < 3; i++)
                {
                    Color color = _StarViewContent.transform.GetChild(i).GetComponent<Image>().color;
                    _StarViewContent.transform.GetChild(i).GetComponent<Image>().color = new Color(color.r, color.g, color.b, 1);
                }
                for (int i = 3; i < totalChildTransform; i++)
                {
                    Color color = _StarViewContent.transform.GetChild(i).GetComponent<Image>().color;
                    _StarViewContent.transform.GetChild(i).GetComponent<Image>().color = new Color(color.r, color.g, color.b, 0.4f);
                }
            }
        }

        else if (_mode == 2)
        {
            // This branch expects the hard row to exist, that is, at least six children.
            for (int i = 0; i < 3; i++)
            {
                Color color = _StarViewContent.transform.GetChild(i).GetComponent<Image>().color;
                _StarViewContent.transform.GetChild(i).GetComponent<Image>().color = new Color(color.r, color.g, color.b, 0.4f);
            }
            for (int i = 3; i < 6; i++)
            {
                Color color = _StarViewContent.transform.GetChild(i).GetComponent<Image>().color;
                _StarViewContent.transform.GetChild(i).GetComponent<Image>().color = new Color(color.r, color.g, color.b, 1f);
            }
            if (totalChildTransform > 6)
            {
                for (int i = 6; i < totalChildTransform; i++)
                {
                    Color color = _StarViewContent.transform.GetChild(i).GetComponent<Image>().color;
                    _StarViewContent.transform.GetChild(i).GetComponent<Image>().color = new Color(color.r, color.g, color.b, 0.4f);
                }
            }
        }

        else if (_mode == 3)
        {
            for (int i = 0; i < 6; i++)
            {
                Color color = _StarViewContent.transform.GetChild(i).GetComponent<Image>().color;
                _StarViewContent.transform.GetChild(i).GetComponent<Image>().color = new Color(color.r, color.g, color.b, 0.4f);
            }
            for (int i = 6; i < totalChildTransform; i++)
            {
                Color color = _StarViewContent.transform.GetChild(i).GetComponent<Image>().color;
                _StarViewContent.transform.GetChild(i).GetComponent<Image>().color = new Color(color.r, color.g, color.b, 1f);
            }
        }

    }

    public void LoadStarView()
    {
        _StarViewContent.gameObject.SetActive(true);
        List<int> listStars = ProfileManager.Instance.GetMyProfile().GetStarProgressByLevel(_IndexLevel);
        _starNormal = listStars[0];
        _starHard = listStars[1];
        _starCrazy = listStars[2];

        this.VisibleStar(_starNormal, 0);
        // A row appears only if the previous mode has a star. Example: 3 normal, 0 hard and 0
        // crazy stars build the normal and hard rows (six stars) but no crazy row.
        if (_starNormal < 1) return;
        this.VisibleStar(_starHard, 40);
        if (_starHard < 1) return;
        this.VisibleStar(_starCrazy, 80);
    }

    /// <summary>
    /// Adds three stars side by side at x 0, 40 and 80 on row _posY; only the first _star are set
    /// to opaque white, and the rest keep the prefab's colour.
    /// </summary>
    private void VisibleStar(int _star, int _posY)
    {
        for (int i = 0; i < 3; i++)
        {
            var star = Instantiate(_StarPrefab);
            star.transform.SetParent(_StarViewContent.transform);
            star.transform.localScale = new Vector3(1f, 1f, 1f);
            star.GetComponent<Image>().SetNativeSize();
            star.GetComponent<RectTransform>().sizeDelta = new Vector2(32f, 32f);
            star.transform.localPosition = new Vector3(40 * (i % 3), _posY, 0);
            if (i < _star)
            {
                star.GetComponent<Image>().color = new Color(1, 1, 1, 1);
            }
        }
    }

    private int GetLevelPassMax()
    {
        return ProfileManager.Instance.GetLevelPass();
    }

    public void OnSelect()
    {
        int _LevelPassMax = this.GetLevelPassMax();
        // Levels beyond the next playable one are locked, and clicking the level that is already
        // selected does nothing.
        if (_IndexLevel > _LevelPassMax + 1) return;
        if (_IsSelect) return;
        SoundManager.Instance.PlaySelectMapEffect(this.transform.position);
        // Shrinks to 0.9 over 0.05 s, selects the level and refreshes its stars and the panel's
        // modes, then scales back to full size.
        transform.DOScale(new Vector3(0.9f, 0.9f, 1f), 0.05f).OnComplete(() =>
        {
            this.OnSetLevelSelect();
            this.UpdateStarByGameMode();
            this.ChangeViewMainMenyByGameMode();
            transform.DOScale(new Vector3(1f, 1f, 1f), 0.05f);
        });
    }

    public void OnSetLevelSelect()
    {
        _IsSelect = true;
        if (_IsLevelBoss)
        {
            _PanelMainMenu.m_LevelActiveManager.ActiveBoss(_IndexLevel);
        }
        else
        {
            _PanelMainMenu.m_LevelActiveManager.DeactiveBoss();
        }
        _PanelMainMenu.m_LevelActiveManager.ActiveSelectedLevel(_IndexLevel);

        this.GetComponent<Image>().sprite = _SpriteActive[2];
        this.GetComponent<Image>().SetNativeSize();
        _PanelMainMenu.SetLevelCurrent(this);
        _PanelMainMenu.SetSelectedEffect(this.transform, _IsLevelBoss);
        // Saves the selection to the profile, which LevelActiveManager reads when it reloads.
        ProfileManager.Instance.GetMyProfile().SetSelectedLevel(_IndexLevel);
    }

    public void SetAvatar()
    {
        Vector2 currentPosition = this.GetComponent<RectTransform>().anchoredPosition;
        // The avatar sits 100 units right of and 50 units above this button's anchored position.
        Vector2 newOffsetPos = currentPosition + new Vector2(100, 50);
        _PanelMainMenu.SetAvatarPosition(newOffsetPos);
    }

    /// <summary>
    /// Undoes the selection: restores the unlocked sprite and sets every star back to full alpha.
    /// </summary>
    public void OnCancleSelect()
    {
        _IsSelect = false;
        this.GetComponent<Image>().sprite = _SpriteActive[1];
        this.GetComponent<Image>().SetNativeSize();
        var totalChildTransform = _StarViewContent.transform.childCount;
        for (int i = 0; i < totalChildTransform; i++)
        {
            Color color = _StarViewContent.transform.GetChild(i).GetComponent<Image>().color;
            _StarViewContent.transform.GetChild(i).GetComponent<Image>().color = new Color(color.r, color.g, color.b, 1f);
        }

    }

}
