// Destroy a number of medium enemies.
public class Quest_DestroyMediumEnemy : CountQuest
{
    public Quest_DestroyMediumEnemy()
    {
    }

    /// <summary>
    /// Target 1 until GenerateMainQuestByLevel replaces it.
    /// </summary>
    public Quest_DestroyMediumEnemy(int questRank, bool mainQuest)
    {
        Setup(QuestID.DESTROY_MEDIUM_ENEMY, MissionTargetID.DESTROY_MEDIUM, 1, questRank, 811, mainQuest);
    }

    public override void GenerateMainQuestByLevel(int _level)
    {
        base.GenerateMainQuestByLevel(_level);
        // Integer division: rank 1 at level 7 gives 10 + 3 = 13 enemies.
        targetNumber = 5 * (rank + 1) + _level / 2;
    }
}
