// Destroy a number of enemies in one endless run. DESTROY_ENDLESSMODE_ENEMY carries the run's
// count so far, so progress is the best run.
public class Quest_ReachDestroyedEnemyEndlessMode : CountQuest
{
    public Quest_ReachDestroyedEnemyEndlessMode()
    {
    }

    public Quest_ReachDestroyedEnemyEndlessMode(int target, int questRank)
    {
        Setup(QuestID.DESTROY_ENEMY_ENDLESS_MODE, MissionTargetID.DESTROY_ENDLESSMODE_ENEMY, target, questRank, 807, false);
    }

    public Quest_ReachDestroyedEnemyEndlessMode(int questRank, bool mainQuest)
    {
        Setup(QuestID.DESTROY_ENEMY_ENDLESS_MODE, MissionTargetID.DESTROY_ENDLESSMODE_ENEMY, 1, questRank, 807, mainQuest);
    }

    public override void GenerateMainQuestByLevel(int _level)
    {
        base.GenerateMainQuestByLevel(_level);
        targetNumber = 50 * (rank + 1) + 2 * _level;
    }

    public override void onNotify(MissionTargetID id, string info)
    {
        if (isSuccess || id != targetID)
        {
            return;
        }
        int runCount = int.Parse(info);
        if (runCount > collected)
        {
            OnCollect(runCount - collected);
        }
    }
}
