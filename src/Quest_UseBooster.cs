// Start matches with one pre-booster type (subParameters[0]). USE_BOOSTER carries the index of
// the pre-booster that was used.
public class Quest_UseBooster : CountQuest
{
    public Quest_UseBooster()
    {
    }

    /// <summary>
    /// Explicit target for a non-main quest; the booster type is stored as an int.
    /// </summary>
    public Quest_UseBooster(int target, int questRank, PreBoosterType booster)
    {
        Setup(QuestID.USE_BOOSTER, MissionTargetID.USE_BOOSTER, target, questRank, 804, false);
        // onNotify and GetDescription read the booster type from subParameters[0].
        subParameters.Add((int)booster);
    }

    /// <summary>
    /// Target 1 until GenerateMainQuestByLevel replaces it.
    /// </summary>
    public Quest_UseBooster(int questRank, PreBoosterType booster, bool mainQuest)
    {
        Setup(QuestID.USE_BOOSTER, MissionTargetID.USE_BOOSTER, 1, questRank, 804, mainQuest);
        subParameters.Add((int)booster);
    }

    public override void GenerateMainQuestByLevel(int _level)
    {
        base.GenerateMainQuestByLevel(_level);
        // The level is ignored; rank 1 gives 2 uses.
        targetNumber = rank + 1;
    }

    public override void onNotify(MissionTargetID id, string info)
    {
        if (isSuccess || id != targetID)
        {
            return;
        }
        // Only the stored booster type counts; info that isn't an integer makes int.Parse throw.
        if (int.Parse(info) == subParameters[0])
        {
            OnCollect(1);
        }
    }

    public override string GetDescription()
    {
        string booster = GameManager.Instance.GetGameData().GetPreBoosterPackagedInfo((PreBoosterType)subParameters[0]).GetTitle();
        // The text gets the target as {0} and the booster title as {1}.
        return string.Format(GameManager.Instance.GetGameTextByID(descriptionID), targetNumber, booster);
    }
}
