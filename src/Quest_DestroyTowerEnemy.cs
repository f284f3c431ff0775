// Destroy a number of tower enemies.
public class Quest_DestroyTowerEnemy : CountQuest
{
    public Quest_DestroyTowerEnemy()
    {
    }

    /// <summary>
    /// Target 1 until GenerateMainQuestByLevel replaces it.
    /// </summary>
    public Quest_DestroyTowerEnemy(int questRank, bool mainQuest)
    {
        Setup(QuestID.DESTROY_TOWER_ENEMY, MissionTargetID.DESTROY_TOWER, 1, questRank, 815, mainQuest);
    }

    public override void GenerateMainQuestByLevel(int _level)
    {
        base.GenerateMainQuestByLevel(_level);
        // Integer division: rank 0 at level 8 gives 3 + 2 = 5 towers.
        targetNumber = 3 * (rank + 1) + _level / 3;
    }
}
