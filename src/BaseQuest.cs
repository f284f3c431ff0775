/*
 * Extends Quest with a percentage reward bonus and with write-back of progress into the player
 * profile. Progress arrives through onNotify, which parses the info string as an integer and
 * passes it to OnCollect. OnCollect and Claim both choose the profile's main or daily list by
 * isMainQuest, store this object at index inUserID and save locally, so inUserID must be a valid
 * index in that list before either runs.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class BaseQuest : Quest
{
    /// <summary>
    /// Position of this quest in the profile's list; DailyQuestManager sets it to the loop index.
    /// </summary>
    public int inUserID = 0;

    int bonusPercent = 0;    

    public BaseQuest() { }

    public void SetBonusPercent(int per)
    {
        bonusPercent = per;
    }

    public int GetBonusPercent()
    {
        return bonusPercent;
    }

    public virtual void GenerateMainQuestByLevel(int _level)
    {
        level = _level;
    }

    public virtual void Reload()
    {
        
    }

    public override int GetRewardAmount()
    {
        int amount = base.GetRewardAmount();

        if (bonusPercent > 0)
        {
            // Integer math truncates: 5000 with a 50 bonus gives 5000 + 250000 / 100 = 7500.
            amount = amount + amount * bonusPercent / 100;
        }

        return amount;
    }

	public override void OnCollect(int num)
	{
		// Once collected reaches targetNumber, further progress neither changes state nor triggers
		// a save.
		if (IsCompleted())
			return;

        base.OnCollect(num);

        List<BaseQuest> source = ProfileManager.Instance.GetMyProfile().GetDailyQuests();
        if(isMainQuest)
        {
            source = ProfileManager.Instance.GetMyProfile().GetMainQuests();

            if(IsJustFinished())
            {
                EventManager.TriggerEvent("QuestJustFinished");
            }
        }

        //override
        source[inUserID] = this;
		// Saving after the slot is overwritten persists the updated progress.
		ProfileManager.Instance.GetMyProfile().SaveDataToLocal(true);
	}

	public override void Claim()
	{
		base.Claim();

        List<BaseQuest> source = ProfileManager.Instance.GetMyProfile().GetDailyQuests();

        if(isMainQuest)
        {
            source = ProfileManager.Instance.GetMyProfile().GetMainQuests();
            ProfileManager.Instance.GetMyProfile().OnClaimMainQuest(this);
        }

        //override
        source[inUserID] = this;
		ProfileManager.Instance.GetMyProfile().SaveDataToLocal(true);
	}

    public override void onNotify(MissionTargetID id, string info)
    {
        // Gated on isSuccess, not IsCompleted, so notifications still reach OnCollect after the
        // target is met.
        if (isSuccess)
            return;

        if (targetID == id)
        {
            // int.Parse throws on info that is not an integer.
            int amount = int.Parse(info);
            //save value collected
            OnCollect(amount);
        }
    }

    public override bool IsCompleted()
    {
        return (collected >= targetNumber);
    }

    /// <summary>
    /// Returns 0 while in progress, 1 when completed but unclaimed and 2 when completed and
    /// claimed.
    /// </summary>
    public int GetStatus()
    {
        if (IsCompleted() && isClaimed)
        {
            return 2;
        }
        else if (IsCompleted() && !isClaimed)
        {
            return 1;
        }
        return 0;
    }
}
