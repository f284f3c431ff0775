/*
 * Tiered achievement that tracks the profile's total played-game count. Levels 0 to 12 each set a
 * target and a reward, and the count is reread from the profile whenever it is collected or
 * checked. Leveling up advances the level both here and in the profile.
 */
using UnityEngine;

public class TotalPlayedTimeAchievement : Achievement {

	public TotalPlayedTimeAchievement(int _id,int _level,string _des):base(_id,_level,_des,MissionTargetID.PLAY_TIME){
		maxLevel = 12;
	}

	// OVERRIDE METHODS

	public override void init ()
	{
		// Claimed state and count come from the profile, so a new object shows saved progress
		// before its tier is applied.
		this.isClaimed = ProfileManager.Instance.GetMyProfile().IsCompletedAchievement(this.id);

		this.collected = ProfileManager.Instance.GetMyProfile().GetTotalPlayedGame();


		this.UpdateAchievementInfo();

	}

	public override void onUpLevel ()
	{
		// At level 12 this does nothing, and isClaimed is left as it was.
		if(this.level<this.maxLevel){
			ProfileManager.Instance.GetMyProfile().LevelUpAchievement(this.id);//to save level to profile
			this.level++;
			this.isClaimed = false;
			this.UpdateAchievementInfo();
		}
	}

	// PRIVATE METHODS

	private void UpdateAchievementInfo ()
	{

		// Clamping keeps an out-of-range saved level inside the table; for example, a stored 15
		// becomes 12, with target 100000 and reward 50.
		this.level = Mathf.Clamp(this.level,0,this.maxLevel);
		switch(this.level){
		case 0:
			this.targetNum = 10;
			this.reward = 5;
			break;
		case 1:
			this.targetNum = 20;
			this.reward = 10;
			break;
		case 2:
			this.targetNum = 50;
			this.reward = 15;
			break;
		case 3:
			this.targetNum = 100;
			this.reward = 20;
			break;
		case 4:
			this.targetNum = 200;
			this.reward = 20;
			break;
		case 5:
			this.targetNum = 500;
			this.reward = 25;
			break;
		case 6:
			this.targetNum = 1000;
			this.reward = 30;
			break;
		case 7:
			this.targetNum = 2000;
			this.reward = 35;
			break;
		case 8:
			this.targetNum = 5000;
			this.reward = 40;
			break;
		case 9:
			this.targetNum = 10000;
			this.reward = 45;
			break;
		case 10:
			this.targetNum = 20000;
			this.reward = 45;
			break;
		case 11:
			this.targetNum = 50000;
			this.reward = 50;
			break;
		case 12:
			this.targetNum = 100000;
			this.reward = 50;
			break;
		}
	}

	public override void onCollect (int amount)
	{

		int tempC = collected;
		int tempPlayTime = ProfileManager.Instance.GetMyProfile().GetTotalPlayedGame(); 
		collected = tempPlayTime;
		// The amount is ignored. The event fires only on the call that crosses the target, such as
		// 9 to 10 at level 0, and not on a later call at 11.
		if(tempC<targetNum && collected>=targetNum){
			EventManager.TriggerEvent("CheckQuestOrAchievementClaim");
		} 

	}

	public override bool IsCompleted ()
	{
		this.collected = ProfileManager.Instance.GetMyProfile().GetTotalPlayedGame();
		if(this.collected>=this.targetNum){
			return true;
		}
		return false;
	}
}
