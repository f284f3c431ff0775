/*
 * A Unity UI row that shows one skill and lets the player unlock it or raise its level with gold
 * or gems. Setup loads the skill's static info and the profile's owned copy. It then calls
 * InitUnlockInfo for a skill not yet owned, or InitUpgradeInfo for an owned one. Both fill the
 * shared price and star fields (_GoldValue, _GemValue, _StarValue) that the click handlers check
 * later. Start wires the buttons, and OnUseGold and OnUseGem route by _IsUnlock to the unlock or
 * upgrade paths; each path checks the profile, charges through a callback, updates the profile and
 * redraws, or opens a message popup on a shortfall.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Spine.Unity;

public class SkillItem : MonoBehaviour {

    public int _ID;
    /// <summary>
    /// Current level: 0 while locked, otherwise copied from the profile's skill. Level 5 is the
    /// top, and reaching it hides the buttons.
    /// </summary>
    public int _level;
    /// <summary>
    /// Chooses which buttons InitButtonWithCurrency shows (GOLD, GEM or BOTH). Setup reads it from
    /// the skill info.
    /// </summary>
    public CURRENCY_UNIT _currency;

    [Header("Info")]
    public Text _txtTitle;
    public Text _txtDescription;
    public Image _Icon;
    public Image _imgPartType;
    /// <summary>
    /// Per-level icons. Index 0 is used while locked and in the unlock popup, and index _level - 1
    /// once owned, so a skill that reaches level 5 needs five entries.
    /// </summary>
    public Sprite[] _ImageIcon;
    public Text _txtSubRequired;

    /// <summary>
    /// UpdateProgress turns on the first N of its first five children as level pips.
    /// </summary>
    public Transform _LevelUpgradeLayout; //0,1,2,3,4
    public GameObject _ButtonLayout;

    public GameObject _PanelPricing;
    public GameObject _PanelFree;

    [Header("Unlock Properties")]
    public SkeletonGraphic _LockAnimation;
    /// <summary>
    /// Two gold buttons both call OnUseGold. The code shows the condition button when the star
    /// requirement applies and the no-condition button otherwise, and never shows both at once.
    /// </summary>
    public Button _ButtonGoldCondition;
    public Button _ButtonGoldNoCondition;
    public Button _ButtonGem;
    /// <summary>
    /// Both entries always receive the same gold price.
    /// </summary>
    public Text[] _txtGoldPrices;
    public Text _txtGemPrice;
    public Text _txtRequiredStar;
    public Text _txtRequiredStarUnlock;
    public GameObject _PanelBlack2;
    public GameObject _PanelUnlockRequired;
    /// <summary>
    /// Both gold helper marks are toggled together by ShowHelper.
    /// </summary>
    public GameObject[] _HelperGold;
    public GameObject _HelperGem;
    public GameObject _PanelUnlockRequiredStars;
    public GameObject _partTypeLayout;

    /// <summary>
    /// Cost of the next step: the price for level _level + 1 (level 1 while locked) and the stars
    /// in requiredStars[_level].
    /// </summary>
    private int _GoldValue;
    private int _GemValue;
    private int _StarValue;
    private string title;
    /// <summary>
    /// Starts true; Setup sets it false when the profile has no copy of the skill, and OnUnlock
    /// sets it back. The click handlers branch on it.
    /// </summary>
    private bool _IsUnlock = true;

    /// <summary>
    /// Localized star word loaded in Setup before either Init method runs, because both append it
    /// to the requirement line.
    /// </summary>
    private string txtStar = string.Empty;

    private SkillInfo _skillInfo;
    private Skill _skill;

    // Use this for initialization
    void Start()
    {
        // Both gold buttons share one handler because the unlock or upgrade choice is made inside
        // it.
        GUIManager.Instance.AddClickEvent(_ButtonGoldCondition, OnUseGold);
        GUIManager.Instance.AddClickEvent(_ButtonGoldNoCondition, OnUseGold);
        GUIManager.Instance.AddClickEvent(_ButtonGem, OnUseGem);
    }

    /// <summary>
    /// Stops listening to "IsCloseTut" once the profile has enough stars and gold for the current
    /// step.
    /// </summary>
    private void CheckShowTut()
    {
        if (ProfileManager.Instance.GetMyProfile().IsEnoughStar(this._StarValue) &&
            ProfileManager.Instance.GetMyProfile().IsEnoughGold(this._GoldValue))
        {
            EventManager.StopListening("IsCloseTut", CheckShowTut);
        }
    }

    public void SetupIcon(Sprite[] img)//khai bao tat ca icon
    {
        this._ImageIcon = img;
    }

    /// <summary>
    /// A null sprite hides the part-type image instead of clearing it.
    /// </summary>
    public void SetupPartType(Sprite sp)
    {
        if (sp != null)
        {
            _imgPartType.sprite = sp;
            _imgPartType.SetNativeSize();/// sua thanh size icon images
        }
        else
        {
            _imgPartType.gameObject.SetActive(false);
        }
    }

    public void SetState(bool isLock)
    {
        Color curIconColor = this._Icon.color;
        Color curDescription = this._txtDescription.color;
        Color curTitle = this._txtTitle.color;
        Color curPartType = this._imgPartType.color;


        this._Icon.color = curIconColor;
        this._txtDescription.color = curDescription;
        this._txtTitle.color = curTitle;
        this._imgPartType.color = curPartType;


    }

    /// <summary>
    /// SetupIcon must run first, since both Init methods read _ImageIcon. The text lookup at the
    /// top must also come before either Init method builds the star requirement text.
    /// </summary>
    public void Setup(int ID)
    {
        txtStar = GameManager.Instance.GetGameTextByID(126);

        this._ID = ID;
        _skillInfo = GameManager.Instance.GetGameData().GetSkillInfo(_ID);
        _skill = ProfileManager.Instance.GetMyProfile().GetSkillByID(_skillInfo.id);
        if (_skill != null)
        {
            this._level = _skill.level;
        }

        //hieu chinh chi so bo phan so sanh voi images
        if (_skillInfo.GetRequiredType() == PartType.COREPOWER)
        {
            // COREPOWER skills get their part-type image offset by (20, 20); all others are
            // centred.
            _imgPartType.rectTransform.localPosition = new Vector3(20, 20, 0);
        }
        else
        {
            _imgPartType.rectTransform.localPosition = Vector3.zero;
        }

        if (_skill == null)
        {
            this._IsUnlock = false;
        }

        if (!_IsUnlock)
        {
            _LockAnimation.gameObject.SetActive(true);
            InitUnlockInfo();
        }
        else
        {
            _LockAnimation.gameObject.SetActive(false);
            InitUpgradeInfo();
        }
        //hieu chinh hien thi ten va tinh chat
        title = _skillInfo.GetTitle();
        _txtTitle.text = title;

        _txtDescription.text = _skillInfo.GetDescription();

        // The currency is read after the Init method has computed _StarValue and _GoldValue.
        // InitButtonWithCurrency then overrides the button visibility set inside that method, and
        // the branches below refine it again against the profile.
        _currency = _skillInfo.GetCurrencyUnity();
        InitButtonWithCurrency();

        // When the unlock condition holds, the buttons show. A star shortfall adds the star panel
        // only while locked. With enough stars, the no-condition gold button replaces the
        // condition one, except for GEM-only skills.
        if (_skillInfo.IsGoodToUnlockSkill())
        {
            _ButtonLayout.SetActive(true);

            _PanelUnlockRequired.SetActive(false);

            if (!ProfileManager.Instance.GetMyProfile().IsEnoughStar(this._StarValue))
            {
                if (!_IsUnlock)
                {
                    _PanelUnlockRequiredStars.SetActive(true);
                }
                else
                {
                    _PanelUnlockRequiredStars.SetActive(false);
                }

                string txtUnlockStar = GameManager.Instance.GetGameTextByID(85);
                string _txtRequiredStar = string.Format(txtUnlockStar, this._StarValue);
                _txtRequiredStarUnlock.text = _txtRequiredStar;
            }
            else
            {
                _PanelUnlockRequiredStars.SetActive(false);
                _ButtonGoldCondition.gameObject.SetActive(false);
                _ButtonGoldNoCondition.gameObject.SetActive(_currency != CURRENCY_UNIT.GEM);
            }
        }
        else
        {
            // When the unlock condition fails, the buttons are hidden and both requirement panels
            // show, with text 85 formatted with _StarValue.
            _ButtonLayout.SetActive(false);

            _PanelUnlockRequired.SetActive(true);
            _PanelUnlockRequiredStars.SetActive(true);

            string txtUnlockStar = GameManager.Instance.GetGameTextByID(85);
            string _txtRequiredStar = string.Format(txtUnlockStar, this._StarValue);
            _txtRequiredStarUnlock.text = _txtRequiredStar;
        }

        // Checked last so that level 5 hides the buttons whichever branch ran above.
        if (this._level == 5)
        {
            this._ButtonLayout.SetActive(false);
        }
    }

    /// <summary>
    /// For BOTH, the gem button appears only when the gold price is nonzero. For example, if
    /// _GoldValue is 0 the step is free, so only gold is offered.
    /// </summary>
    private void InitButtonWithCurrency()
    {
        //tao tuong tac thay doi button theo gold hay kim cuong
        switch (this._currency)
    {
            case CURRENCY_UNIT.GOLD: //chu trinh cho money goldn
                ShowGoldButton(true);
                _ButtonGem.gameObject.SetActive(false);
            break;
            case CURRENCY_UNIT.GEM:
                ShowGoldButton(false);
                _ButtonGem.gameObject.SetActive(true);
                break;

        case CURRENCY_UNIT.BOTH: //chapnhan ca 2 gold va kim cuong - tac dong theo gold va kim cuong
                ShowGoldButton(true);

            if (_GoldValue == 0)
            {
                _ButtonGem.gameObject.SetActive(false);
            }
            else
            {
                _ButtonGem.gameObject.SetActive(true);
            }

            break;
    }
}

/// <summary>
/// Picks the gold button by _StarValue &gt; 0 alone, not by the player's stars. For example,
/// _StarValue 3 shows the condition button even for a player with 10 stars. Setup and
/// InitUpgradeInfo correct this afterwards with a profile check.
/// </summary>
public void ShowGoldButton(bool isShow) {
        if (isShow) {
            if (_StarValue > 0) {
                _ButtonGoldCondition.gameObject.SetActive(true);
                _ButtonGoldNoCondition.gameObject.SetActive(false);
            }
            else {
                _ButtonGoldCondition.gameObject.SetActive(false);
                _ButtonGoldNoCondition.gameObject.SetActive(true);
            }
        }
        else{
            _ButtonGoldCondition.gameObject.SetActive(false);
            _ButtonGoldNoCondition.gameObject.SetActive(false);

        }
    }
    #region Use
    /// <summary>
    /// While the skill is not owned, a click unlocks it; once owned, the same click upgrades it.
    /// </summary>
    void OnUseGold() {
        if(!_IsUnlock) OnUnlockGold();
        else OnUpgradeGold();
    }

    void OnUseGem() {
        if (!_IsUnlock) OnUnlockGem();
        else OnUpgradeGem();
    }

    /// <summary>
    /// The gold unlock needs both stars and gold. The gem unlock below checks only diamonds.
    /// </summary>
    void OnUnlockGold() {
        if (!ProfileManager.Instance.GetMyProfile().IsEnoughStar(_StarValue)) {
            ShowNotEnoughStar();
            return;
        }

        if (!ProfileManager.Instance.GetMyProfile().IsEnoughGold(_GoldValue)) {

            ShowPopupNotEnoughMoneyGold();
            return;
        }

        // The charge is passed as a callback so that OnUnlock runs it before it changes anything
        // else.
        OnUnlock(() => { ProfileManager.Instance.ConsumeGold(_GoldValue,CONSUME_CHANNEL.UPGRADE_SKILL); });
    }

    void OnUnlockGem()
    {
        if (!ProfileManager.Instance.GetMyProfile().IsEnoughDiamond(_GemValue))
        {
            ShowPopupNotEnoughMoneyGem();
            return;
        }

        OnUnlock(() => { ProfileManager.Instance.ConsumeGem(_GemValue,CONSUME_CHANNEL.UPGRADE_SKILL); });
    }

    /// <summary>
    /// Order matters here: charge first, then mark the skill unlocked and call UnlockSkill in the
    /// profile. Only then do InitButtonWithCurrency and InitUpgradeInfo run, because
    /// InitUpgradeInfo reads the skill and its level back from the profile.
    /// </summary>
    void OnUnlock(UnityAction callback) {
        callback();

        _IsUnlock = true;
        ProfileManager.Instance.GetMyProfile().UnlockSkill(this._ID);
        InitButtonWithCurrency();
        InitUpgradeInfo();
        SetState(false);

        _LockAnimation.gameObject.SetActive(false);
        this._PanelUnlockRequiredStars.SetActive(false);

        // The success popup gets the skill title and the first icon.
        PopupUnlockSkill_ShipSucess _popup = GUIManager.Instance.GetUICanvasByID(UIID.UnlockSkill_ShipSucess) as PopupUnlockSkill_ShipSucess;
        {
            _popup.SetView(title, this._ImageIcon[0]);
            GUIManager.Instance.ShowUIPopup(_popup);
            _popup.Show();
        }
    }

    void OnUpgradeGold() {
        if (!ProfileManager.Instance.GetMyProfile().IsEnoughStar(_StarValue)) {
            // Show Thong bao Star
            ShowNotEnoughStar();
            return;
        }

        if (!ProfileManager.Instance.GetMyProfile().IsEnoughGold(_GoldValue)) {
            ShowPopupNotEnoughMoneyGold();
            return;
        }
        OnUpgrade(() => { ProfileManager.Instance.ConsumeGold(_GoldValue, CONSUME_CHANNEL.UPGRADE_SKILL); });
    }

    void OnUpgradeGem()
    {
        if (!ProfileManager.Instance.GetMyProfile().IsEnoughDiamond(_GemValue))
        {
            ShowPopupNotEnoughMoneyGem();
            return;
        }

        OnUpgrade(() => { ProfileManager.Instance.ConsumeGem(_GemValue, CONSUME_CHANNEL.UPGRADE_SKILL); });
    }

    /// <summary>
    /// InitUpgradeInfo runs after LevelUpSkill, so it rereads the new level and prices the
    /// following step.
    /// </summary>
    void OnUpgrade(UnityAction callback) {
        callback();
        ProfileManager.Instance.GetMyProfile().LevelUpSkill(this._ID);
        InitUpgradeInfo();
    }
    #endregion

    #region INIT
    /// <summary>
    /// Shows the locked state at level 0, priced for level 1. For example, if GetPrice(1) returns
    /// 0, the FREE panel replaces pricing and the gem button is hidden.
    /// </summary>
    public void InitUnlockInfo() {

        this._level = 0;
        this._GoldValue = _skillInfo.GetPrice(1);

        if (this._GoldValue == 0)
        {
            this._PanelPricing.SetActive(false);
            this._PanelFree.SetActive(true);
            this._ButtonGem.gameObject.SetActive(false);
        }
        else
        {
            this._PanelPricing.SetActive(true);
            this._PanelFree.SetActive(false);
            this._ButtonGem.gameObject.SetActive(true);
        }

        this._GemValue = _skillInfo.GetDiamondPrice(1);
        this._StarValue = _skillInfo.requiredStars[_level];

        _txtGoldPrices[0].text = _GoldValue.ToString();
        _txtGoldPrices[1].text = _GoldValue.ToString();
        _txtGemPrice.text = _GemValue.ToString();
        
        // Asks ProfileManager directly rather than the profile object that the other star checks
        // use.
        if (ProfileManager.Instance.IsEnoughStar(this._StarValue))
        {
            _ButtonGoldNoCondition.gameObject.SetActive(true);
            _ButtonGoldCondition.gameObject.SetActive(false);
        }
        else
        {
            _ButtonGoldNoCondition.gameObject.SetActive(false);
            _ButtonGoldCondition.gameObject.SetActive(true);
        }
        // Builds "[ text106 N starword ]" from the current star requirement.
        _txtRequiredStar.text = "[ " + GameManager.Instance.GetGameTextByID(106) + " " + this._StarValue.ToString() + " " + txtStar + " ]"; 


        _Icon.sprite = _ImageIcon[0];
        this._StarValue = _skillInfo.requiredStars[_level];

        // Active progress
        UpdateProgress(0);

        // The sub-requirement line shows only while locked; InitUpgradeInfo hides it.
        _txtSubRequired.gameObject.SetActive(true);
        _txtSubRequired.text = _skillInfo.GetSubRequire();
        _PanelBlack2.SetActive(true);
        SetState(true);
    }

    /// <summary>
    /// Reads the level from the profile, so the level must be between 1 and 5 for the icon index
    /// _level - 1. For example, at level 2 it shows icon[1] and two pips, prices the step with
    /// GetPrice(3), and needs requiredStars[2] stars. At level 5 it skips pricing and hides the
    /// buttons.
    /// </summary>
    public void InitUpgradeInfo() {
        _txtSubRequired.gameObject.SetActive(false);

        _skill = ProfileManager.Instance.GetMyProfile().GetSkillByID(_skillInfo.id);
        _level = this._skill.level;

        _Icon.sprite = _ImageIcon[_level - 1];
        UpdateProgress(_level);
        _PanelBlack2.SetActive(false);

        if (_level == 5) {
            _ButtonLayout.gameObject.SetActive(false);
        }
        else {
            _GoldValue = _skillInfo.GetPrice(_level + 1);

            //hieu chinh mua skill

            if (this._GoldValue == 0)
            {
                this._PanelPricing.SetActive(false);
                this._PanelFree.SetActive(true);        //FREE PANEL
            }
            else
            {
                this._PanelPricing.SetActive(true);
                this._PanelFree.SetActive(false);
            }

            _GemValue = _skillInfo.GetDiamondPrice(_level + 1);
            // Applies the same rule as InitButtonWithCurrency for BOTH: no gem button when the
            // next step is free.
            if (_currency == CURRENCY_UNIT.BOTH) _ButtonGem.gameObject.SetActive(_GoldValue != 0);
            _StarValue = _skillInfo.requiredStars[_level];
            _txtGoldPrices[0].text = _GoldValue.ToString();
            _txtGoldPrices[1].text = _GoldValue.ToString();
            _txtGemPrice.text = _GemValue.ToString();
            _txtRequiredStar.text = "[ " + GameManager.Instance.GetGameTextByID(106) + " " + this._StarValue.ToString() + " " + txtStar + " ]";
            this._StarValue = _skillInfo.requiredStars[_level];

            // A star requirement of 0 or less counts as met even without the profile check.
            if (ProfileManager.Instance.GetMyProfile().IsEnoughStar(this._StarValue) || this._StarValue <= 0)
            {
                _ButtonGoldCondition.gameObject.SetActive(false);
                _ButtonGoldNoCondition.gameObject.SetActive(_currency != CURRENCY_UNIT.GEM);
            }
            else
            {
                _ButtonGoldCondition.gameObject.SetActive(_currency != CURRENCY_UNIT.GEM);
                _ButtonGoldNoCondition.gameObject.SetActive(false);
            }

            ShowHelper();
        }
        SetState(false);
    }

    /// <summary>
    /// Progress 0 hides all five pips, and 3 shows children 0 to 2 and hides 3 and 4. The layout
    /// needs at least five children.
    /// </summary>
    void UpdateProgress(int progress) {
        for (int i = 0; i < 5; i++) {
            if (i < progress) {
                _LevelUpgradeLayout.GetChild(i).gameObject.SetActive(true);
            }
            else {
                _LevelUpgradeLayout.GetChild(i).gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Marks which currencies the player can afford right now. Both marks also require the star
    /// requirement to be met.
    /// </summary>
    void ShowHelper() {
        if (ProfileManager.Instance.GetMyProfile().IsEnoughStar(_StarValue)
            && ProfileManager.Instance.GetMyProfile().IsEnoughGold(_GoldValue)) {
            _HelperGold[0].SetActive(true);
            _HelperGold[1].SetActive(true);
        }
        else {
            _HelperGold[0].SetActive(false);
            _HelperGold[1].SetActive(false);
        }


        if (ProfileManager.Instance.GetMyProfile().IsEnoughStar(_StarValue)
            && ProfileManager.Instance.GetMyProfile().IsEnoughDiamond(_GemValue)) {
            _HelperGem.SetActive(true);
        }
        else {
            _HelperGem.SetActive(false);
        }
    }

    #endregion

    #region Check Unlock
    //tb ngoi sao
    public void ShowNotEnoughStar() {
        // The message uses text 83 as its title and text 85 formatted with _StarValue as its body,
        // with the game's star icon.
        PopupMessage _popup = GUIManager.Instance.GetUICanvasByID(UIID.MESSAGE) as PopupMessage;
        {
            string txtTitle = GameManager.Instance.GetGameTextByID(83);

            string firstContentTxt = GameManager.Instance.GetGameTextByID(85);
            string txtContent = string.Format(firstContentTxt, this._StarValue);
            _popup.SetupOKState(txtTitle, txtContent);
            _popup.SetTextState(3);

            _popup.SetImage(GameManager.Instance.m_StarIcon);

            GUIManager.Instance.ShowUIPopup(_popup);
        }

    }
    //chu trinh mo khoa money goldnw
    void ShowPopupNotEnoughMoneyGold() {

        // Gives the message the upgrade popup and the in-app popup canvases, then sets the gold
        // error state before showing it.
        PopupUpgradeSkill _currepopup = GUIManager.Instance.GetUICanvasByID(UIID.UPGRADE_SKILL) as PopupUpgradeSkill;
        PopupInAppManager _popupGold = GUIManager.Instance.GetUICanvasByID(UIID.InApp) as PopupInAppManager;
        PopupMessage _popup = GUIManager.Instance.GetUICanvasByID(UIID.MESSAGE) as PopupMessage;
        {
            _popup.SetUICanvas(_currepopup, _popupGold);
            _popup.SetupStateErrorMoney();

            GUIManager.Instance.ShowUIPopup(_popup);
        }
    }
    /// <summary>
    /// Same as the gold version, but sets the gem error state.
    /// </summary>
    private void ShowPopupNotEnoughMoneyGem()
    {
        PopupUpgradeSkill _currepopup = GUIManager.Instance.GetUICanvasByID(UIID.UPGRADE_SKILL) as PopupUpgradeSkill;
        PopupInAppManager _popupGem = GUIManager.Instance.GetUICanvasByID(UIID.InApp) as PopupInAppManager;
        PopupMessage _popup = GUIManager.Instance.GetUICanvasByID(UIID.MESSAGE) as PopupMessage;
        {
        _popup.SetUICanvas(_currepopup, _popupGem);
        _popup.SetupStateErrorGem();

        GUIManager.Instance.ShowUIPopup(_popup);
        }
    }

    #endregion
}
