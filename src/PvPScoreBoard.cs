/*
 * Ranks the PvP players by match points and moves their score entries between slot positions.
 * Start picks the 1v1 or 1v3 slot layout from the player count, puts the local player first, and
 * binds one PvPPlayerScore per player with its name, ship levels and icon arrays.
 * UpdateRankingBoard then runs every 0.1 s: it sorts the bound entries and tweens any entry whose
 * rank changed to its new slot.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class PvPScoreBoard : MonoBehaviour{
	public List<PvPPlayerScore> listPlayerScore;
	public List<PvPPlayerScore> currentListPlayerScore;
	public List<Transform> listPvP1V1 = new List<Transform>();
	public List<Transform> listPvP1V3 = new List<Transform>();
	public Sprite[] ship1Icons;
	public Sprite[] ship2Icons;
	public Sprite[] ship3Icons;
	public Sprite[] ship4Icons;
	public Sprite[] ship5Icons; 
	public Sprite[] tinyShipIcons;

	List<Transform> currentListRank = new List<Transform>();

	PvpMode mode;
	enum PvpMode {
		pvp1V1,
		pvp1V3,
	};
	ProgressBarMode state = ProgressBarMode.No_full;
	enum ProgressBarMode {
		Has_full,
		No_full
	};

	void Awake() {
		PlayMode playmode = ProfileManager.Instance.GetCurrentPlayMode();
		// Outside PvP play mode the whole board is hidden.
		if (playmode != PlayMode.PM_PVP) {
			gameObject.SetActive(false);
		}
	}
	void Start() {
		// Three or more players use the 1v3 slots, while one or two players use the 1v1 slots.
		if (PhotonNetwork.playerList.Length > 2) {
			mode = PvpMode.pvp1V3;
			currentListRank = listPvP1V3;
		} else {
			currentListRank = listPvP1V1;
		}

		for (int i = 0; i < PhotonNetwork.playerList.Length; i++) {
			// The local player is swapped into index 0 so that it binds to the first score entry.
			if (PhotonNetwork.playerList[i] == PhotonNetwork.player) {
				var temp = PhotonNetwork.playerList[0];
				PhotonNetwork.playerList[0] = PhotonNetwork.playerList[i];
				PhotonNetwork.playerList[i] = temp;
			}
		}
		for (int i = 0; i < listPlayerScore.Count; i++) {
			// Entries beyond the player count are left as they are and never join the ranking.
			if (i < PhotonNetwork.playerList.Length) {
				listPlayerScore[i].gameObject.SetActive(true);
				listPlayerScore[i].photonPlayer = PhotonNetwork.playerList[i];
				listPlayerScore[i].SetPlayerName(listPlayerScore[i].photonPlayer.GetPvp_name());
				listPlayerScore[i].ship1Level = listPlayerScore[i].photonPlayer.GetShip1BaseLevel();
				listPlayerScore[i].ship2Level = listPlayerScore[i].photonPlayer.GetShip2BaseLevel();
				listPlayerScore[i].ship3Level = listPlayerScore[i].photonPlayer.GetShip3BaseLevel();
				listPlayerScore[i].ship4Level = listPlayerScore[i].photonPlayer.GetShip4BaseLevel();
				listPlayerScore[i].ship5Level = listPlayerScore[i].photonPlayer.GetShip5BaseLevel();
				listPlayerScore[i].ship1Icons = ship1Icons;
				listPlayerScore[i].ship2Icons = ship2Icons;
				listPlayerScore[i].ship3Icons = ship3Icons;
				listPlayerScore[i].ship4Icons = ship4Icons;
				listPlayerScore[i].ship5Icons = ship5Icons;
				listPlayerScore[i].tinyShipIcons = tinyShipIcons;
				currentListPlayerScore.Add(listPlayerScore[i]);
			}
		}
			
		InvokeRepeating("UpdateRankingBoard", 0.1f, 0.1f);
	}

	public void UpdateRankingBoard() {
		Sort();
		for (int i = 0; i < currentListPlayerScore.Count; i++) {
			if (currentListPlayerScore[i].currentRank != i) {
				int rank = i;
				// rank copies i so that each completion callback snaps to its own slot position
				// after the 0.4 s move.
				currentListPlayerScore[i].transform.DOMove(currentListRank[i].position, 0.4f).SetEase(Ease.InOutCirc).OnComplete(()=>OnMoveComplete(currentListRank[rank].position, currentListPlayerScore[rank].transform));
				currentListPlayerScore[i].SetPlayerName(currentListPlayerScore[i].photonPlayer.GetPvp_name());
				// An entry that has just moved into first place gets a punch scale on its ship
				// icon, which is reset to 1 when the punch finishes.
				if (i == 0) {
					currentListPlayerScore[i].photonPanelShipInfo.shipIcon.transform.DOPunchScale(new Vector3(1.2f, 1.2f, 1.2f), 0.4f, 10, 1.0f).OnComplete(()=>OnPunchComplete(currentListPlayerScore[rank].photonPanelShipInfo.shipIcon.transform));
				}
			}
			currentListPlayerScore[i].currentRank = i;
		}
	}

	void OnPunchComplete(Transform trans) {
		trans.localScale = new Vector3(1, 1, 1);
	}
	void OnMoveComplete(Vector3 pos, Transform trans) {
		trans.position = pos;
	}

	void Sort () {
		for (int i = 0; i < currentListPlayerScore.Count; ++i) {
			// For each i, any later entry with strictly more points is swapped into position i,
			// which gives a descending order; for example, points [3,7,5] become [7,3,5] and then
			// [7,5,3].
			for (int j = i;j < currentListPlayerScore.Count; ++j) {
				if (currentListPlayerScore[j].photonPlayer.GetMatchPoint() > currentListPlayerScore[i].photonPlayer.GetMatchPoint()) {
					var temp = currentListPlayerScore[i];
					currentListPlayerScore[i] = currentListPlayerScore[j];
					currentListPlayerScore[j] = temp;
				}
			}
		}
	}
}
