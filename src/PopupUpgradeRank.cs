/*
 * Compares a machine part's current rank with the next one and lets the player rank it up. Setup
 * reads the part from the profile and fills the rank titles, progress, old and new item sprites
 * and power gain. It also stores the id and part type, which OnUpgrade uses, so Setup must run
 * first. The upgrade button is enabled only when the part reports that it can rank up.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupUpgradeRank : UICanvas {

    [Header("Title")]
    public Text m_Title;

    public Text m_TextOldRankTitle;
    public Text m_TextNewRankTitle;

    [Header("Upgrade Image")]
    public Image m_ImageOldItem;
    public Image m_ImageNewItem;

    public UIProgressBar m_UIRankProgressBar;

    [Header("Power Change")]
    public Text m_TextPowerChange;

    public GameObject m_ChangedValue1;
    public Image m_ImageValue1;
    public Text m_TextOldValue1;
    public Text m_TextNewValue1;

    public GameObject m_ChangedValue2;
    public Image m_ImageValue2;
    public Text m_TextOldValue2;
    public Text m_TextNewValue2;

    [Header("Star Power")]
    public Image[] m_ImageStars;

    public Button m_ButtonUpgrade;
    public Button m_ButtonClose;
    public Button m_ButtonClose2;

    public UIUpgradeSuccess m_UIUpgradeSuccess;

    int m_DeviceID;
    PartType m_PartType;

    void Awake() {
        Init(false);
    }

    void Start() {
        GUIManager.Instance.AddClickEvent(m_ButtonClose, OnClose);
        GUIManager.Instance.AddClickEvent(m_ButtonClose2, OnClose);
        GUIManager.Instance.AddClickEvent(m_ButtonUpgrade, OnUpgrade);
    }

    public void Setup(int _id, PartType _partType) {
        m_UIUpgradeSuccess.gameObject.SetActive(false);
        m_DeviceID = _id;
        m_PartType = _partType;

        MachinePart machine = ProfileManager.Instance.GetMyProfile().GetMachinePartById(_id, _partType);
        // Holds the part's current rank; the next rank's config is read at nextRank + 1.
        int nextRank = machine.rank;

        MachineRankConfig currentRank = GameManager.Instance.GetGameData().GetMachineRankConfig(nextRank);
        MachineRankConfig upgradeRank = GameManager.Instance.GetGameData().GetMachineRankConfig(nextRank + 1);

        m_TextOldRankTitle.text = currentRank.name;
        m_TextNewRankTitle.text = upgradeRank.name;

        m_Title.text = machine.GetName();

        m_UIRankProgressBar.SetTextProgress(machine.GetProgressRankString());
        m_UIRankProgressBar.SetProgress(machine.GetRankProgress());

        int oldAmount = 0;
        // These overwrite the config names set above, so the titles shown come from the part
        // itself.
        string oldRank = machine.GetCurrentRankTitle();
        m_TextOldRankTitle.text = oldRank;

        string newRank = machine.GetNextRankTitle();
        m_TextNewRankTitle.text = newRank;


        //Setup Compare Point
        string partString = string.Empty;
        // Part types not listed here leave oldAmount at 0 and the part label empty.
        switch (_partType) {
            case PartType.MAIN:
                oldAmount = GameManager.Instance.GetGameData().GetAttackMainShipPoint(_id, machine.level, nextRank);
                partString = GameManager.Instance.GetGameTextByID(297);
                break;

            case PartType.SUB:
                oldAmount = GameManager.Instance.GetGameData().GetAttackSubShipPoint(_id, machine.level, nextRank);
                partString = GameManager.Instance.GetGameTextByID(297);
                break;

            case PartType.COREPOWER:
                oldAmount = GameManager.Instance.GetGameData().GetPowerCorePoint(_id, machine.level, nextRank);
                partString = GameManager.Instance.GetGameTextByID(298);
                break;
        }

        // The new value is the old one raised by the next rank's changedValue percent, truncated:
        // 200 with changedValue 15 gives 200 * 115 / 100 = 230.
        int newAmount = (int)(oldAmount * (100f + upgradeRank.changedValue) / 100f);


        m_TextOldValue1.text = oldAmount.ToString();
        m_TextNewValue1.text = newAmount.ToString();

        //Setup title
        string changePower = GameManager.Instance.GetGameTextByID(294);
        // The text template is filled with the part label and the percentage.
        changePower = string.Format(changePower, partString, upgradeRank.changedValue);
        m_TextPowerChange.text = changePower;

        PanelShop panel = GUIManager.Instance.GetUICanvasByID(UIID.UPGRADE) as PanelShop;

        // Both sprites share the current milestone level and differ only in rank.
        m_ImageOldItem.sprite = GameManager.Instance.GetUIDeviceSprite(_id, machine.rank, machine.GetMilestoneLevel(), _partType);
        m_ImageNewItem.sprite = GameManager.Instance.GetUIDeviceSprite(_id, machine.rank + 1, machine.GetMilestoneLevel(), _partType);

        if (machine.IsGoodToRankUp()) {
            m_ButtonUpgrade.interactable = true;
        }
        else {
            m_ButtonUpgrade.interactable = false;
        }
    }

    /// <summary>
    /// Shows the success view with the two sprites from Setup, ranks the part up, then raises
    /// UpdateShopInfo so that listeners refresh.
    /// </summary>
    public void OnUpgrade() {
        m_UIUpgradeSuccess.gameObject.SetActive(true);
        // The sprites are passed before RankUp, while they still show the old and the new rank.
        m_UIUpgradeSuccess.Setup(m_ImageOldItem.sprite, m_ImageNewItem.sprite);

        MachinePart machine = ProfileManager.Instance.GetMyProfile().GetMachinePartById(m_DeviceID, m_PartType);
        machine.RankUp();

        EventManager.TriggerEvent("UpdateShopInfo");
    }
}
