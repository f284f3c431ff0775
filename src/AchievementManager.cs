/*
 * Builds and holds the player's achievements. Load turns each AchievementInfo in the game data
 * into a typed Achievement at the level saved in the profile. It keeps each one in a single list
 * and registers it as an observer of this Subject, so notifications sent through the manager reach
 * every achievement. AnyToClaim scans that list for rewards waiting to be claimed, and the getters
 * find an achievement by id or return the whole list.
 */
using UnityEngine;
using System.Collections.Generic;

public class AchievementManager:Subject {

	private List<Achievement> m_AchievementList = new List<Achievement>();

	public AchievementManager ()
	{
	}


	public void Load(){

		// Clearing first lets Load rebuild the list from the current game data and profile levels.
		this.m_AchievementList.Clear();

		List<AchievementInfo> temps = GameManager.Instance.GetGameData().m_AchievementInfos;

		int tl = temps.Count;
		for(int i =0;i<tl;i++){
			AchievementInfo tempAIF = temps[i];
			// The level is read from the profile by id, so each achievement starts at the player's
			// saved tier.
			Achievement tempAM = this.CreateAchievementByAIF(tempAIF,ProfileManager.Instance.GetMyProfile().GetAchievementLevel(tempAIF.id));
			tempAM.achievementInfo = tempAIF;
			this.m_AchievementList.Add(tempAM);
			this.addObserver(tempAM);
		}

	}


	public Achievement CreateAchievementByAIF(AchievementInfo aif,int _level){

		// Ids 1 to 9 each map to one Achievement subclass, which is built with the info's
		// description format, run through init and tagged with its info; any other id returns
		// null.
		switch (aif.id)
		{
		case 1:

			DestroyEnemyAchievement destroyEamAM = new DestroyEnemyAchievement(aif.id,_level,aif.GetDesFormat());
			destroyEamAM.init();
			destroyEamAM.achievementInfo= aif;

			return destroyEamAM;
		case 2:

			KilledBossAchievement killedBossAM = new KilledBossAchievement(aif.id,_level,aif.GetDesFormat());
			killedBossAM.init();
			killedBossAM.achievementInfo = aif;
			return killedBossAM;
		case 3:

			CollectedStar collectedStarAM = new CollectedStar(aif.id,_level,aif.GetDesFormat());
			collectedStarAM.init();
			collectedStarAM.achievementInfo = aif;

			return collectedStarAM;
		case 4:

			UnlockedSkillAchievement collectedSA = new UnlockedSkillAchievement(aif.id,_level,aif.GetDesFormat());
			collectedSA.init();
			collectedSA.achievementInfo = aif;

			return collectedSA;
		case 5:

			UpgradeMainShipAchievement upgradedMSAM = new UpgradeMainShipAchievement(aif.id,_level,aif.GetDesFormat());
			upgradedMSAM.init();
			upgradedMSAM.achievementInfo = aif;

			return upgradedMSAM;
		case 6:

			UpgradeSubShipAchievement upgradedSSAM = new UpgradeSubShipAchievement(aif.id,_level,aif.GetDesFormat());
			upgradedSSAM.init();
			upgradedSSAM.achievementInfo = aif;

			return upgradedSSAM;
		case 7:

			UpgradeCorePowerAchievement upgradedCPAM = new UpgradeCorePowerAchievement(aif.id,_level,aif.GetDesFormat());
			upgradedCPAM.init();
			upgradedCPAM.achievementInfo = aif;

			return upgradedCPAM;
		case 8:

			TotalPlayedTimeAchievement totalPlayTimeAM = new TotalPlayedTimeAchievement(aif.id,_level,aif.GetDesFormat());
			totalPlayTimeAM.init();
			totalPlayTimeAM.achievementInfo = aif;

			return totalPlayTimeAM;
		case 9://total won pvp mode
			
			TotalWonPvPModeAchievement totalWonPvPAM = new TotalWonPvPModeAchievement(aif.id,_level,aif.GetDesFormat());
			totalWonPvPAM.init();
			totalWonPvPAM.achievementInfo = aif;
			return totalWonPvPAM;
		}

		return null;
	}


	public override bool AnyToClaim ()
	{

		int tlen = this.m_AchievementList.Count;
		for(int i = 0;i<tlen;i++){
			Achievement tempAM = m_AchievementList[i];
			// An achievement counts only if it is completed, not flagged as claimed in memory, and
			// not yet recorded as completed in the profile; the first match ends the scan.
			if(tempAM.IsCompleted() && !tempAM.isClaimed && !ProfileManager.Instance.GetMyProfile().IsCompletedAchievement(tempAM.id)){
				return true;
			}
		}
		
		return false;
	}

	public Achievement GetAchievementByID(int id){
		if(this.m_AchievementList.Count>0){
			foreach(Achievement a in this.m_AchievementList){
				if(a.id==id){
					return a;
				}
			}
		}
		return null;
	}


	public List<Achievement> GetAchievements(){
		// This returns the live list, not a copy, so a caller's changes alter what the manager
		// holds.
		return this.m_AchievementList;
	}
}
