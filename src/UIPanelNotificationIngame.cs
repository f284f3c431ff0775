/*
 * Drives the in-game quest notices through three events. ShowNotifiQuest shows the first three
 * slots in turn, UpdateNotifiQuest refreshes each slot from the profile's main quests, and
 * QuestJustFinished announces quests that have just been completed. Setup pairs quest i with slot
 * i and keeps its own copy of the quest list, which the completion check scans. The slot list
 * needs at least as many entries as there are main quests.
 */
using DG.Tweening;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class UIPanelNotificationIngame : MonoBehaviour
{
    public List<UINotifiQuestIngame> m_NotifiQuestIngames = new List<UINotifiQuestIngame>();
    public List<BaseQuest> m_MainQuests = new List<BaseQuest>();

    void Awake()
    {
        EventManager.StartListening("ShowNotifiQuest", ShowOn);
        EventManager.StartListening("UpdateNotifiQuest", UpdateQuest);
        EventManager.StartListening("QuestJustFinished", CheckJustFinishedQuest);
    }

    public void Setup()
    {
        List<BaseQuest> quests = ProfileManager.Instance.GetMyProfile().GetMainQuests();
        m_MainQuests.Clear();
        for (int i = 0; i < quests.Count; i++) {
            BaseQuest quest = quests[i];
            if (quest.IsCompleted()) {
                // Completed quests start with the flag false, and unfinished ones start with it
                // true.
                quest.isSuccessLast = false;
            } else {
                quest.isSuccessLast = true;
            }
            UINotifiQuestIngame notifiQuestIngame = m_NotifiQuestIngames[i];
            notifiQuestIngame.Setup(quest);
            m_MainQuests.Add(quest);
        }
    }

    public void UpdateQuest()
    {
        List<BaseQuest> quests = ProfileManager.Instance.GetMyProfile().GetMainQuests();
        for (int i = 0; i < quests.Count; i++) {
            UINotifiQuestIngame notifiQuestIngame = m_NotifiQuestIngames[i];
            notifiQuestIngame.Setup(quests[i]);
        }
    }

    public void ShowOn()
    {
        StartCoroutine(OnShowing());
    }

    /// <summary>
    /// Needs at least three slots; each one appears 0.2 seconds after the previous one.
    /// </summary>
    IEnumerator OnShowing()
    {
        m_NotifiQuestIngames[0].Show();
        yield return Yielders.Get(0.2f);
        m_NotifiQuestIngames[1].Show();
        yield return Yielders.Get(0.2f);
        m_NotifiQuestIngames[2].Show();
    }

    public void CheckJustFinishedQuest()
    {
        for (int i = m_MainQuests.Count, j = 0; j < i; j++) {
            BaseQuest quest = m_MainQuests[j];
            if (quest.IsJustFinished()) {
                ShowNotifiQuestComplete(quest);
                // The flag is set to true once the notice has been requested.
                quest.isSuccessLast = true;
            }
        }
    }

    public void ShowNotifiQuestComplete(BaseQuest _quest)
    {
        // Picks the first slot that is not already showing; with slots 0 and 1 busy, idx ends at
        // 2. If every slot is busy, the notice is dropped.
        UINotifiQuestIngame notifiQuestIngame = m_NotifiQuestIngames[0];
        int idx = 0;
        while (notifiQuestIngame.IsShowing) {
            idx++;
            if (idx >= m_NotifiQuestIngames.Count) {
                return;
            }
            notifiQuestIngame = m_NotifiQuestIngames[idx];
        }
        notifiQuestIngame = m_NotifiQuestIngames[idx];
        notifiQuestIngame.Setup(_quest);
        notifiQuestIngame.Show();
    }
}
