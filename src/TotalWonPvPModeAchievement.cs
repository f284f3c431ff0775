/*
 * Tiered achievement that counts the PvP wins stored in the profile. Levels 0 to 15 map to targets
 * from 10 up to 1000000 with rising rewards. WON_PVP notifications refresh the count from the
 * profile, and a level-up is saved to the profile before the local tier is recomputed.
 */
using UnityEngine;

public class TotalWonPvPModeAchievement : Achievement {
	public TotalWonPvPModeAchievement(int _id,int _level,string _des):base(_id,_level,_des,MissionTargetID.WON_PVP){
		maxLevel = 15;
	}

	// OVERRIDE METHODS

	public override void init ()
	{
		this.isClaimed = ProfileManager.Instance.GetMyProfile().IsCompletedAchievement(this.id);

		this.collected = ProfileManager.Instance.GetMyProfile().GetTotalWonPvPGame();


		this.UpdateAchievementInfo();
	}



	public override void onUpLevel ()
	{

		// Below level 15, the level is saved and raised, isClaimed is cleared and the next tier is
		// loaded; for example, level 4 moves to target 500 and reward 25.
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
		
		// Clamping to 0..15 keeps every reachable level covered by a case.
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
			this.reward = 50;
			break;
		case 11:
			this.targetNum = 50000;
			this.reward = 50;
			break;
		case 12:
			this.targetNum = 100000;
			this.reward = 55;
			break;
		case 13:
			this.targetNum = 200000;
			this.reward = 55;
			break;
		case 14:
			this.targetNum = 500000;
			this.reward = 60;
			break;
		case 15:
			this.targetNum = 1000000;
			this.reward = 60;
			break;
		}

	}

	public override void onNotify (MissionTargetID id, string info)
	{
			// Only notifications for this achievement's own target id are acted on; all others are
			// ignored.
			if(this.targetID==id){
				onCollect(0);
			}
	}



	public override void onCollect (int amount)
	{
		int tempC = collected;
		collected = ProfileManager.Instance.GetMyProfile().GetTotalWonPvPGame();
		// IsCompleted also rewrites collected, so if it reads a risen profile count first, there
		// is nothing left to cross here and the event does not fire.
		if(tempC<targetNum && collected>=targetNum){
			EventManager.TriggerEvent("CheckQuestOrAchievementClaim");
		} 

	}

	public override bool IsCompleted ()
	{
		this.collected = ProfileManager.Instance.GetMyProfile().GetTotalWonPvPGame();
		if(this.collected>=this.targetNum){
			return true;
		}
		return false;
	}
}
