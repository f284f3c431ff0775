// Destroy a number of bosses.
public class Quest_DestroyBoss : CountQuest
{
    public Quest_DestroyBoss()
    {
    }

    /// <summary>
    /// Explicit target and rank; never a main quest.
    /// </summary>
    public Quest_DestroyBoss(int target, int questRank)
    {
        Setup(QuestID.DESTROY_BOSS, MissionTargetID.DESTROY_BOSS, target, questRank, 802, false);
    }

    /// <summary>
    /// Starts with a target of 1; GenerateMainQuestByLevel sets the real target.
    /// </summary>
    public Quest_DestroyBoss(int questRank, bool mainQuest)
    {
        Setup(QuestID.DESTROY_BOSS, MissionTargetID.DESTROY_BOSS, 1, questRank, 802, mainQuest);
    }

    public override void GenerateMainQuestByLevel(int _level)
    {
        base.GenerateMainQuestByLevel(_level);
        // Integer division: rank 2 at level 25 gives 2 + 1 + 2 = 5 bosses.
        targetNumber = rank + 1 + _level / 10;
    }
}
