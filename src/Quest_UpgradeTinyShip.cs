// Upgrade sub ships a number of times. The notice carries no amount: each one is one upgrade.
public class Quest_UpgradeTinyShip : CountQuest
{
    public Quest_UpgradeTinyShip()
    {
    }

    public Quest_UpgradeTinyShip(int target, int questRank)
    {
        Setup(QuestID.UPGRADE_TINY_SHIP, MissionTargetID.UPGRADE_SUBSHIP, target, questRank, 809, false);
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
