// Destroy a number of small enemies.
public class Quest_DestroySmallEnemy : CountQuest
{
    public Quest_DestroySmallEnemy()
    {
    }

    /// <summary>
    /// Target 1 until GenerateMainQuestByLevel replaces it.
    /// </summary>
    public Quest_DestroySmallEnemy(int questRank, bool mainQuest)
    {
        Setup(QuestID.DESTROY_SMALL_ENEMY, MissionTargetID.DESTROY_SMALL, 1, questRank, 812, mainQuest);
    }

    public override void GenerateMainQuestByLevel(int _level)
    {
        base.GenerateMainQuestByLevel(_level);
        // Rank 2 at level 4 gives 90 + 12 = 102 enemies.
        targetNumber = 30 * (rank + 1) + 3 * _level;
    }
}
