using System.Collections.Generic;

// Tracks the three missions of the campaign level being played. Enemies and the fighter notify
// it during the match; GameManager sets it up at the start and judges it on a win.
public class QuestManager : Subject
{
    public IngameQuest m_PassedLevelQuest;
    public IngameQuest m_DestroyAllQuest;
    public IngameQuest m_UndamagedQuest;

    public QuestManager()
    {
        Setup(new List<int>() { 0, 0, 0 }, 0);
    }

    // doneBefore: the level's stars for the mode (passed, destroy all, undamaged).
    public void Setup(List<int> doneBefore, int totalEnemy)
    {
        clearObserver();
        m_PassedLevelQuest = new IngameQuest(MissionTargetID.PASSED_LEVEL, 1, doneBefore[0] == 1);
        m_DestroyAllQuest = new IngameQuest(MissionTargetID.DESTROY_ALL, totalEnemy, doneBefore[1] == 1);
        m_UndamagedQuest = new IngameQuest(MissionTargetID.UNDAMAGED, 1, doneBefore[2] == 1);
        addObserver(m_PassedLevelQuest);
        addObserver(m_DestroyAllQuest);
        addObserver(m_UndamagedQuest);
    }

    // In mission order: passed level, destroy all, undamaged.
    public List<IngameQuest> GetQuests()
    {
        return new List<IngameQuest>() { m_PassedLevelQuest, m_DestroyAllQuest, m_UndamagedQuest };
    }

    public IngameQuest GetQuest(MissionTargetID id)
    {
        switch (id)
        {
            case MissionTargetID.PASSED_LEVEL:
                return m_PassedLevelQuest;
            case MissionTargetID.DESTROY_ALL:
                return m_DestroyAllQuest;
            case MissionTargetID.UNDAMAGED:
                return m_UndamagedQuest;
        }
        return null;
    }

    // 0: done in this match for the first time (its reward is new), 1: done in an earlier match,
    // -1: not done.
    public int IsJustFinished(MissionTargetID id)
    {
        IngameQuest quest = GetQuest(id);
        if (quest == null || !quest.isSuccess)
        {
            return -1;
        }
        return quest.IsJustFinished() ? 0 : 1;
    }
}
