/*
 * Holds the settings of a queued match. Launch copies them onto the PhotonGUIManager, then applies
 * the betting information, sets up the next match and starts matchmaking for that player count.
 */
using UnityEngine;
using DG.Tweening;

public class PvPNextMatch
{
	public int maxPlayer;
	public int bettingAmount;
	public BettingMode bettingMode;
	public PhotonGUIManager.GameMode gameMode;

	public PvPNextMatch(int maxPlayer, int bettingAmount, BettingMode bettingMode, PhotonGUIManager.GameMode gameMode)
	{
		this.maxPlayer = maxPlayer;
		this.bettingAmount = bettingAmount;
		this.bettingMode = bettingMode;
		this.gameMode = gameMode;
	}

	public void Launch(PhotonGUIManager gui)
	{
		gui.maxPlayerr = this.maxPlayer;
		gui.mBettingMode = this.bettingMode;
		gui.mGameMode = this.gameMode;
		
		gui.mBettingAmount = bettingAmount;
		// The fields are assigned first because these calls are passed the values just stored on
		// gui.
		gui.SetBettingInformation(gui.mBettingAmount, gui.mBettingMode);
		gui.SetNextMatch(gui.maxPlayerr);
		gui.FindMatch(this.maxPlayer);
	}
}
