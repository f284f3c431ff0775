using UnityEngine;

// A daily or main quest that counts progress towards its target. The collect that reaches the
// target marks it successful, so IsJustFinished is true right after that collect. Its text is
// the description id's format with the target as {0}.
public class CountQuest : BaseQuest
{
    public CountQuest()
    {
    }

    protected void Setup(QuestID questID, MissionTargetID target, int number, int questRank, int textID, bool mainQuest)
    {
        id = (int)questID;
        SetTarget(target, number);
        rank = questRank;
        descriptionID = textID;
        isMainQuest = mainQuest;
    }

    public override void OnCollect(int num)
    {
        isSuccessLast = isSuccess;
        isSuccess = Mathf.Clamp(collected + num, 0, targetNumber) >= targetNumber;
        base.OnCollect(num);
    }

    public override string GetDescription()
    {
        return string.Format(GameManager.Instance.GetGameTextByID(descriptionID), targetNumber);
    }
}
