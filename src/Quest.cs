/*
 * Holds a quest's target, progress, completion flags and reward, and receives mission
 * notifications as an Observer that ignores them by default. Progress goes through OnCollect,
 * which clamps it to the target; the reward comes from Accept, and Claim marks it taken.
 */
using UnityEngine;
using System.Collections.Generic;

public class Quest : Observer
{
	public int id;
	public int rank;
    public string title = string.Empty;

	public MissionTargetID targetID {get;set;}
	public int targetNumber {get;set;}
	public int collected {get;set;}
	public int descriptionID {get;set;}
	public bool isSuccess {get;set;}
    public bool isSuccessLast {get;set;}
	public bool isClaimed {get;set;}
	public ItemPackage rewards {get;set;}
    public int subID { get; set; }    
    public int level { get; set; }
    public bool isMainQuest { get; set; }
    public List<int> subParameters = new List<int>();

	public Quest(){}	
	
	
	public void SetTarget(MissionTargetID id, int number)
	{
		targetID = id;
		targetNumber = number;
	}
	
	public virtual void OnCollect(int num)
	{
        collected += num;
        // Clamping keeps progress between 0 and targetNumber: target 5, collected 3, plus 4 gives
        // 5.
        collected = Mathf.Clamp(collected, 0, targetNumber);
	}

	public virtual void Accept(ItemPackage _rewads)
	{
		rewards = _rewads;
	}

	public virtual void Claim()
	{
		isClaimed = true;
	}
	
	public override void onNotify(MissionTargetID id, string info)
	{
	}
	
	public virtual string GetDescription()
	{
		return "Default Description";
	}
	
	public virtual int GetRewardAmount()
	{
		// rewards must be set through Accept before this is called.
		return rewards.GetAmount();
	}
	
	public virtual string GetProgressString()
	{
		return string.Empty + collected + "/" + targetNumber;
	}

	public virtual float GetProgress()
	{
		// Float division, so a targetNumber of 0 gives infinity or NaN rather than an exception.
		return (float)collected/(float)targetNumber;
	}

	public virtual bool IsCompleted()
	{
		return (collected >= targetNumber);
	}

    public virtual bool IsJustFinished()
    {
        // True only while isSuccess is set and isSuccessLast is not.
        return (!isSuccessLast && isSuccess);
    }
}
