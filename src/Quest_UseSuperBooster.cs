// Use one super booster type (subParameters[0]) in matches. USE_SUPERBOOSTER carries the type.
public class Quest_UseSuperBooster : CountQuest
{
    public Quest_UseSuperBooster()
    {
    }

    /// <summary>
    /// Explicit target for a non-main quest; the super booster type is stored as an int.
    /// </summary>
    public Quest_UseSuperBooster(int target, int questRank, SuperPreBoosterType booster)
    {
        Setup(QuestID.USE_SUPER_BOOSTER, MissionTargetID.USE_SUPERBOOSTER, target, questRank, 805, false);
        // onNotify and GetDescription read the type back from subParameters[0].
        subParameters.Add((int)booster);
    }

    /// <summary>
    /// Target 1 until GenerateMainQuestByLevel replaces it.
    /// </summary>
    public Quest_UseSuperBooster(int questRank, SuperPreBoosterType booster, bool mainQuest)
    {
        Setup(QuestID.USE_SUPER_BOOSTER, MissionTargetID.USE_SUPERBOOSTER, 1, questRank, 805, mainQuest);
        subParameters.Add((int)booster);
    }

    public override void GenerateMainQuestByLevel(int _level)
    {
        base.GenerateMainQuestByLevel(_level);
        // The level is ignored; rank 0 gives 1 use.
        targetNumber = rank + 1;
    }

    public override void onNotify(MissionTargetID id, string info)
    {
        if (isSuccess || id != targetID)
        {
            return;
        }
        // Only the stored type counts; info that isn't an integer makes int.Parse throw.
        if (int.Parse(info) == subParameters[0])
        {
            OnCollect(1);
        }
    }

    public override string GetDescription()
    {
        // Unlike the pre-booster quest, the title comes from m_SuperPreBoosterPackageInfos, keyed
        // by the type cast back from its int.
        string booster = GameManager.Instance.GetGameData().m_SuperPreBoosterPackageInfos[(SuperPreBoosterType)subParameters[0]].GetTitle();
        // The text gets the target as {0} and the booster title as {1}.
        return string.Format(GameManager.Instance.GetGameTextByID(descriptionID), targetNumber, booster);
    }
}
