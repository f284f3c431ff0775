// Pass one more campaign level. PASSED_LEVEL carries the level that was won.
public class Quest_PassOneLevel : CountQuest
{
    public Quest_PassOneLevel()
    {
    }

    public Quest_PassOneLevel(int questRank, bool mainQuest)
    {
        Setup(QuestID.PASS_ONE_LEVEL, MissionTargetID.PASSED_LEVEL, 1, questRank, 813, mainQuest);
    }

    public override void onNotify(MissionTargetID id, string info)
    {
        if (isSuccess || id != targetID)
        {
            return;
        }
        OnCollect(1);
    }
}
