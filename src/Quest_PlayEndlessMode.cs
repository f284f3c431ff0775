// Play endless matches. PLAY_TIME carries the play mode of the match that starts.
public class Quest_PlayEndlessMode : CountQuest
{
    public Quest_PlayEndlessMode()
    {
    }

    public Quest_PlayEndlessMode(int target, int questRank)
    {
        Setup(QuestID.PLAY_ENDLESS_MODE, MissionTargetID.PLAY_TIME, target, questRank, 806, false);
    }

    public override void onNotify(MissionTargetID id, string info)
    {
        if (isSuccess || id != targetID)
        {
            return;
        }
        if (int.Parse(info) == (int)PlayMode.PM_ENDLESS)
        {
            OnCollect(1);
        }
    }
}
