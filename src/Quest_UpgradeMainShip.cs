// Upgrade main ships a number of times. The notice carries no amount: each one is one upgrade.
public class Quest_UpgradeMainShip : CountQuest
{
    public Quest_UpgradeMainShip()
    {
    }

    public Quest_UpgradeMainShip(int target, int questRank)
    {
        Setup(QuestID.UPGRADE_MAIN_SHIP, MissionTargetID.UPGRADE_MAINSHIP, target, questRank, 808, false);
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
