// Upgrade power cores a number of times. The notice carries no amount: each one is one upgrade.
public class Quest_UpgradePowerCore : CountQuest
{
    public Quest_UpgradePowerCore()
    {
    }

    public Quest_UpgradePowerCore(int target, int questRank)
    {
        Setup(QuestID.UPGRADE_POWER_CORE, MissionTargetID.UPGRADE_COREPOWER, target, questRank, 810, false);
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
