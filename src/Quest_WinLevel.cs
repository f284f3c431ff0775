// Win a number of campaign levels whose number lies in a range (subParameters: first, last).
// PASSED_LEVEL carries the level that was won.
public class Quest_WinLevel : CountQuest
{
    public Quest_WinLevel()
    {
    }

    public Quest_WinLevel(int target, int questRank, int firstLevel, int lastLevel)
    {
        Setup(QuestID.WIN_LEVEL, MissionTargetID.PASSED_LEVEL, target, questRank, 803, false);
        subParameters.Add(firstLevel);
        subParameters.Add(lastLevel);
    }

    public override void onNotify(MissionTargetID id, string info)
    {
        if (isSuccess || id != targetID)
        {
            return;
        }
        int level = int.Parse(info);
        if (level >= subParameters[0] && level <= subParameters[1])
        {
            OnCollect(1);
        }
    }

    public override string GetDescription()
    {
        return string.Format(GameManager.Instance.GetGameTextByID(descriptionID), targetNumber, subParameters[0], subParameters[1]);
    }
}
