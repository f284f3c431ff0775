// One of a campaign level's three missions (passed level, destroy all, undamaged) during a
// match. isSuccessLast: done in an earlier match; isSuccess: done now or earlier.
public class IngameQuest : Quest
{
    private bool m_IsFailed;

    public IngameQuest(MissionTargetID target, int number, bool isDoneBefore)
    {
        SetTarget(target, number);
        isSuccessLast = isDoneBefore;
        isSuccess = isDoneBefore;
    }

    // DESTROY_ALL counts one enemy, UNDAMAGED "false" fails the mission, PASSED_LEVEL completes it.
    public override void onNotify(MissionTargetID id, string info)
    {
        if (id != targetID)
        {
            return;
        }
        switch (id)
        {
            case MissionTargetID.DESTROY_ALL:
                OnCollect(1);
                break;
            case MissionTargetID.UNDAMAGED:
                m_IsFailed = info == "false";
                break;
            case MissionTargetID.PASSED_LEVEL:
                collected = targetNumber;
                break;
        }
    }

    // Called when the level is won: the mission is done if its condition held during the match.
    public bool Judge()
    {
        bool achieved = false;
        switch (targetID)
        {
            case MissionTargetID.DESTROY_ALL:
                achieved = collected >= targetNumber;
                break;
            case MissionTargetID.UNDAMAGED:
                achieved = !m_IsFailed;
                break;
            case MissionTargetID.PASSED_LEVEL:
                achieved = true;
                break;
        }
        if (achieved)
        {
            isSuccess = true;
        }
        return achieved;
    }

    public int GetProgressPercent()
    {
        if (targetNumber <= 0)
        {
            return 0;
        }
        return collected * 100 / targetNumber;
    }
}
