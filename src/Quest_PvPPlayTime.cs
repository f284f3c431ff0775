// Play PvP matches. PLAY_TIME carries the play mode of the match that starts.
public class Quest_PvPPlayTime : CountQuest
{
    public Quest_PvPPlayTime()
    {
    }

    public Quest_PvPPlayTime(int questRank, bool mainQuest)
    {
        Setup(QuestID.PVP_PLAY_TIME, MissionTargetID.PLAY_TIME, 1, questRank, 814, mainQuest);
    }

    public override void GenerateMainQuestByLevel(int _level)
    {
        base.GenerateMainQuestByLevel(_level);
        // The level is ignored; rank 2 gives 3 matches.
        targetNumber = rank + 1;
    }

    public override void onNotify(MissionTargetID id, string info)
    {
        // Once the target is reached, later notices are ignored.
        if (isSuccess || id != targetID)
        {
            return;
        }
        // Other modes are ignored; info that isn't an integer makes int.Parse throw
        // FormatException.
        if (int.Parse(info) == (int)PlayMode.PM_PVP)
        {
            OnCollect(1);
        }
    }
}
