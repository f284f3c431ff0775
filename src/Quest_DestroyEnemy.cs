// Destroy a number of enemies in any mode ("1" per enemy).
public class Quest_DestroyEnemy : CountQuest
{
    public Quest_DestroyEnemy()
    {
    }

    /// <summary>
    /// Explicit target and rank; never a main quest.
    /// </summary>
    public Quest_DestroyEnemy(int target, int questRank)
    {
        Setup(QuestID.DESTROY_ENEMY, MissionTargetID.DESTROY_ENEMY, target, questRank, 801, false);
    }

    /// <summary>
    /// Target 1 until GenerateMainQuestByLevel replaces it.
    /// </summary>
    public Quest_DestroyEnemy(int questRank, bool mainQuest)
    {
        Setup(QuestID.DESTROY_ENEMY, MissionTargetID.DESTROY_ENEMY, 1, questRank, 801, mainQuest);
    }

    public override void GenerateMainQuestByLevel(int _level)
    {
        base.GenerateMainQuestByLevel(_level);
        // Overrides the target the base call leaves; rank 0 at level 10 gives 50 + 50 = 100
        // enemies.
        targetNumber = 50 * (rank + 1) + 5 * _level;
    }
}
