/*
 * Holds one list of owned parts and one selected index per part kind, both indexed by the PartType
 * value cast to int, so MAIN, SUB and COREPOWER must map to 0, 1 and 2. Setup fills the lists and
 * indexes, OnNext moves one index forward, UpdateView draws that kind's slot, and OnOK passes the
 * three picks to ProfileManager. Setup must run first: before it the lists are null, so OnNext
 * returns and OnOK selects nothing.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// Lets the player choose the main ship, sub ship and core power for the next game among the parts
// owned. Each next button steps through the owned parts of its kind; OK applies the choice and
// sets up the map details again.
public class PopupReSelect : UICanvas
{
    public Image m_ImageMainShip;
    public Image m_ImageSubShip;
    public Image m_ImageCorePower;
    public Text m_LabelMainShip;
    public Text m_LabelSubShip;
    public Text m_LabelCorePower;
    public Button m_ButtonNextMainShip;
    public Button m_ButtonNextSubShip;
    public Button m_ButtonNextCorePower;
    public Button m_ButtonOK;

    /// <summary>
    /// Null until Setup; a kind with no owned parts keeps an empty list.
    /// </summary>
    private List<MachinePart>[] m_Parts = new List<MachinePart>[3];
    /// <summary>
    /// Stays inside its list: Setup clamps it to 0 or more and OnNext wraps it.
    /// </summary>
    private int[] m_Indexes = new int[3];

    void Awake()
    {
        Init(false);
        GUIManager.Instance.AddClickEvent(m_ButtonNextMainShip, () => OnNext(PartType.MAIN));
        GUIManager.Instance.AddClickEvent(m_ButtonNextSubShip, () => OnNext(PartType.SUB));
        GUIManager.Instance.AddClickEvent(m_ButtonNextCorePower, () => OnNext(PartType.COREPOWER));
        GUIManager.Instance.AddClickEvent(m_ButtonOK, OnOK);
    }

    // Starts from the parts in use.
    public void Setup()
    {
        PlayerProfile profile = ProfileManager.Instance.GetMyProfile();
        m_Parts[(int)PartType.MAIN] = profile.GetMainMachineParts();
        m_Parts[(int)PartType.SUB] = profile.GetSubShipMachineParts();
        m_Parts[(int)PartType.COREPOWER] = profile.GetCoreMachineParts();
        for (int i = 0; i < 3; i++)
        {
            int usingID = profile.GetUsingPartID((PartType)i);
            // FindIndex gives -1 when the part in use isn't in the list, and Max turns that into
            // the first part; for an empty list the index is 0 but GetSelected returns null, so
            // the slot is not redrawn.
            m_Indexes[i] = Mathf.Max(0, m_Parts[i].FindIndex(p => p.id == usingID));
            UpdateView((PartType)i);
        }
    }

    public void OnNext(PartType pt)
    {
        int i = (int)pt;
        if (m_Parts[i] == null || m_Parts[i].Count == 0)
        {
            return;
        }
        // Example: with 3 parts, index 2 becomes (2 + 1) % 3 = 0, back to the first.
        m_Indexes[i] = (m_Indexes[i] + 1) % m_Parts[i].Count;
        UpdateView(pt);
    }

    void UpdateView(PartType pt)
    {
        MachinePart part = GetSelected(pt);
        if (part == null)
        {
            return;
        }
        // The sprite depends on the part's rank and milestone level as well as its id.
        Sprite sprite = GameManager.Instance.GetUIDeviceSprite(part.id, part.rank, part.GetMilestoneLevel(), pt);
        // Example: a title followed by " LV 5" for a level 5 part.
        string label = GameManager.Instance.GetGameData().GetMachineTitle(pt, part.id) + " LV " + part.level;
        switch (pt)
        {
            case PartType.MAIN:
                m_ImageMainShip.sprite = sprite;
                m_LabelMainShip.text = label;
                break;
            case PartType.SUB:
                m_ImageSubShip.sprite = sprite;
                m_LabelSubShip.text = label;
                break;
            // Only COREPOWER reaches here from the callers.
            default:
                m_ImageCorePower.sprite = sprite;
                m_LabelCorePower.text = label;
                break;
        }
    }

    MachinePart GetSelected(PartType pt)
    {
        List<MachinePart> parts = m_Parts[(int)pt];
        if (parts == null || parts.Count == 0)
        {
            return null;
        }
        // Valid only while the list is unchanged after Setup, because the index was clamped
        // against that list.
        return parts[m_Indexes[(int)pt]];
    }

    public void OnOK()
    {
        MachinePart main = GetSelected(PartType.MAIN);
        MachinePart sub = GetSelected(PartType.SUB);
        MachinePart core = GetSelected(PartType.COREPOWER);
        // A kind with no parts is skipped, so the profile keeps its current choice.
        if (main != null)
        {
            ProfileManager.Instance.SelectMainPart(main.id);
        }
        if (sub != null)
        {
            ProfileManager.Instance.SelectSubPart(sub.id);
        }
        if (core != null)
        {
            // The core power choice goes through SelectShieldPart.
            ProfileManager.Instance.SelectShieldPart(core.id);
        }
        // The flag and the selections are set before the popup closes and "Resetup" fires, so
        // listeners read the new choice.
        ProfileManager.Instance.GetMyProfile().SetReselectNextGame(true);
        OnClose();
        EventManager.TriggerEvent("Resetup");
    }
}
