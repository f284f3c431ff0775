/*
 * Skill-upgrade screen split into main-ship, sub-ship and power-core tabs. Awake creates one row
 * per entry in _Icons. Setup looks up each skill's info, moves its row under the parent for the
 * part type it requires, and fills its part sprite, icons and id. m_CurrentState (1 to 3) picks
 * the active tab, and UpdateButton and UpdatePanel redraw the tab buttons and panels from it. Each
 * enable replays a staggered pop-in of the rows and may show a one-time tutorial.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class PopupUpgradeSkill : UICanvas
{
    [System.Serializable]
    public class Icon
    {
        public int              id;
        public PartType         m_PartType;
        public Sprite[]         _ImageIcons;
    }

    public RectTransform[]  _ParentContents;
    public Transform        _ChildClone;
    public Icon[]           _Icons;

    public Sprite[]         MainShipSprite;
    public Sprite[]         SubShipSprite;
    public Sprite[]         CorePowerSprite;

    public Sprite[]         m_TitleButtonSprites;
    public Button           _btBack;
    public Button           _btnMainShip;
    public Button           _btnSubShip;
    public Button           _btnPowerCore;

    public RectTransform    m_PanelMainShip;
    public RectTransform    m_PanelSubShip;
    public RectTransform    m_PanelPowerCore;

    /// <summary>
    /// Rows are kept in _Icons order; Setup relies on index i here matching _Icons[i].
    /// </summary>
    List<RectTransform>     m_UISkillList = new List<RectTransform>();
    /// <summary>
    /// Active tab: 1 is main ship, 2 is sub ship and 3 is power core; the screen starts on main
    /// ship.
    /// </summary>
    int                     m_CurrentState = 1;

    int                     isShowTut;

    public event CloseEvent _CloseCallback;

    void Awake()
    {
        Init();
        for(int i = 0; i < _Icons.Length; i++)
        {
            // Every row is first created under the first content parent; Setup later moves it by
            // part type.
            var child = Instantiate(_ChildClone, _ParentContents[0].transform);
            child.transform.localScale = Vector3.one;
            var childRect = child.GetComponent<RectTransform>();
            childRect.anchoredPosition3D = new Vector3(0, 0, 0);
            m_UISkillList.Add(childRect);
        }
    }

    void Start()
    {
        GUIManager.Instance.AddClickEvent(_btnMainShip, OnOpenMainShipPanel);
        GUIManager.Instance.AddClickEvent(_btnSubShip, OnOpenSubShipPanel);
        GUIManager.Instance.AddClickEvent(_btnPowerCore, OnOpenPowerCorePanel);

        // Outside the main menu scene, the back button also refreshes the in-game main UI after
        // closing.
        if (GameManager.Instance.GetScenename().Contains("MainMenu"))
        {
            GUIManager.Instance.AddClickEvent(_btBack, OnBack);
        }
        else
        {
            GUIManager.Instance.AddClickEvent(_btBack, () => {
                OnBack();
                GUIManager.Instance.UpdateUIMainFunctionIngame();
            });
        }
    }

    public override void OnBack()
    {   
        if(_CloseCallback != null)
        {
            _CloseCallback();
        }
        OnClose();
    }

    public void Setup()
    {
        EventManager.TriggerEvent("HideCrossAds");
        List<SkillInfo> infoList = new List<SkillInfo>();
        for (int i = 0; i < _Icons.Length; i++)
        {
            int id = _Icons[i].id;
            SkillInfo info = GameManager.Instance.GetGameData().GetSkillInfo(id);
            infoList.Add(info);
        }

        for(int i = 0; i < m_UISkillList.Count; i++)
        {
            SkillItem item = m_UISkillList[i].GetComponent<SkillItem>();

            // Required part ids are 1-based, so requiredMainShipID 1 picks MainShipSprite[0].
            // Skills that need no part keep their current parent and get a null part sprite.
            switch(infoList[i].GetRequiredType())
            {
                case PartType.MAIN: {
                    item.SetupPartType(MainShipSprite[infoList[i].requiredMainShipID - 1]);
                    item.transform.SetParent(_ParentContents[0]);
                    break;
                }
                case PartType.SUB: {
                    item.SetupPartType(SubShipSprite[infoList[i].requiredSubShipID - 1]);
                    item.transform.SetParent(_ParentContents[1]);
                    break;
                }
                case PartType.COREPOWER: {
                    item.SetupPartType(CorePowerSprite[infoList[i].requiredCorePowerID - 1]);
                    item.transform.SetParent(_ParentContents[2]);
                    break;
                }
                case PartType.NONE: {
                    item.SetupPartType(null);
                    break;
                }
            }

            // GetSpriteBySkillID yields null when no _Icons entry has this id.
            item.SetupIcon(GetSpriteBySkillID(infoList[i].id));
            item.Setup(infoList[i].id);
        }

        UpdateButton();
        UpdatePanel();
    }

    /// <summary>
    /// Linear search over _Icons that returns the first matching entry's sprites, or null.
    /// </summary>
    public Sprite[] GetSpriteBySkillID(int id)
    {
        for (int i = 0; i < _Icons.Length; i++)
        {
            Icon icon = _Icons[i];
            if (id == icon.id)
            {
                return icon._ImageIcons;
            }
        }
        return null;
    }

    void OnOpenMainShipPanel()
    {
        m_CurrentState = 1;

        m_PanelMainShip.gameObject.SetActive(true);
        m_PanelSubShip.gameObject.SetActive(false);
        m_PanelPowerCore.gameObject.SetActive(false);

        UpdateButton();
        UpdatePanel();
    }

    void OnOpenSubShipPanel()
    {
        m_CurrentState = 2;

        m_PanelMainShip.gameObject.SetActive(false);
        m_PanelSubShip.gameObject.SetActive(true);
        m_PanelPowerCore.gameObject.SetActive(false);

        UpdateButton();
        UpdatePanel();
    }

    void OnOpenPowerCorePanel()
    {
        m_CurrentState = 3;

        m_PanelMainShip.gameObject.SetActive(false);
        m_PanelSubShip.gameObject.SetActive(false);
        m_PanelPowerCore.gameObject.SetActive(true);

        UpdateButton();
        UpdatePanel();
    }

    /// <summary>
    /// Resets all three tab buttons to clickable with sprite 0, then disables the current tab and
    /// gives it sprite 1. Any state outside 1 to 3 leaves every tab clickable.
    /// </summary>
    void UpdateButton()
    {
        _btnMainShip.interactable = true;
        _btnSubShip.interactable = true;
        _btnPowerCore.interactable = true;

        _btnMainShip.image.sprite = m_TitleButtonSprites[0];
        _btnSubShip.image.sprite = m_TitleButtonSprites[0];
        _btnPowerCore.image.sprite = m_TitleButtonSprites[0];

        switch (m_CurrentState)
        {
            case 1:
            {
                _btnMainShip.interactable = false;
                _btnMainShip.image.sprite = m_TitleButtonSprites[1];
                break;
            }
            case 2:
            {
                _btnSubShip.interactable = false;
                _btnSubShip.image.sprite = m_TitleButtonSprites[1];
                break;
            }
            case 3:
            {
                _btnPowerCore.interactable = false;
                _btnPowerCore.image.sprite = m_TitleButtonSprites[1];
                break;
            }
        }
    }

    /// <summary>
    /// Shows only the panel for m_CurrentState; any other value leaves the panels as they are.
    /// </summary>
    void UpdatePanel()
    {
        switch (m_CurrentState)
        {
            case 1:
            {
                m_PanelMainShip.gameObject.SetActive(true);
                m_PanelSubShip.gameObject.SetActive(false);
                m_PanelPowerCore.gameObject.SetActive(false);
                break;
            }
            case 2:
            {
                m_PanelMainShip.gameObject.SetActive(false);
                m_PanelSubShip.gameObject.SetActive(true);
                m_PanelPowerCore.gameObject.SetActive(false);
                break;
            }
            case 3:
            {
                m_PanelMainShip.gameObject.SetActive(false);
                m_PanelSubShip.gameObject.SetActive(false);
                m_PanelPowerCore.gameObject.SetActive(true);
                break;
            }
        }
    }
    void OnEnable()
    {
        EventManager.TriggerEvent("IsShowTutUpgradeSkill2");
        // Rows are zeroed first, then each grows to full size over 0.3 s with a delay of 0.05 s
        // per index, e.g. row 4 starts at 0.2 s and finishes at 0.5 s.
        for (int i = 0; i < m_UISkillList.Count; i++)
        {
            m_UISkillList[i].transform.localScale = Vector3.zero;
        }
        for (int i = 0; i < m_UISkillList.Count; i++)
        {
            var tran = m_UISkillList[i].transform;
            tran.DOScale(Vector3.one, 0.3f).SetDelay(0.05f * i);

        }

        // The tutorial shows only when the button tutorial flag is 1 and this tutorial's flag is
        // still 0. The flag is saved as 1 before the coroutine starts, so the tutorial appears
        // once.
        int btnvalue = PlayerPrefs.GetInt("IsShowTutButtonUpgradeSkill");
        isShowTut = PlayerPrefs.GetInt("IsShowTutorialUpgradeSkill");
        if (btnvalue == 1 && isShowTut == 0)
        {
            isShowTut = 1;
            PlayerPrefs.SetInt("IsShowTutorialUpgradeSkill", 1);
            StartCoroutine(ShowTut());
        }

        // Outside the main menu scene, the main button panel is shown along with this popup.
        if (!GameManager.Instance.GetScenename().Contains("MainMenu"))
        {
            GUIManager.Instance.ShowPanelMainButtons(true);
        }
    }

    IEnumerator ShowTut()
    {
        // Waits half a second, then opens the tutorial popup at position 2 with game text 128.
        yield return new WaitForSeconds(0.5f);
        PopupTutorial prs = (GUIManager.Instance.GetUICanvasByID(UIID.Tutorial) as PopupTutorial);
        GUIManager.Instance.ShowUIPopup(prs);
        string s = GameManager.Instance.GetGameTextByID(128);
        prs.SetPos(2);
        prs.Show(s);
    }

    public override void OnClose()
    {
        EventManager.TriggerEvent("OnUpdateAchievementHelper");
        base.OnClose();
        GUIManager.Instance.RemoveMainPopups();
    }
}
