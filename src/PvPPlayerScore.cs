/*
 * Shows one player's live PvP status: score, HP bar and current ship icons. Start collects the
 * five ship icon arrays and then polls UpdateUI every 0.1 s. UpdateUI reads the values from the
 * Photon player and passes the icons for its ship type and level to the ship info panel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

public class PvPPlayerScore : MonoBehaviour {
	public Text scoreText;
	public Text playerName;
	/// <summary>
	/// This is the source of every value shown here, and it must be set before the first UpdateUI
	/// tick; the scoreboard sets it in its Start.
	/// </summary>
	public PhotonPlayer photonPlayer;
	public int currentRank;
	public Image HP;
	[HideInInspector]
	public Sprite[] ship1Icons;
	public Sprite[] ship2Icons;
	public Sprite[] ship3Icons;
	public Sprite[] ship4Icons;
	public Sprite[] ship5Icons;
	public Sprite[] tinyShipIcons;
	public List<Sprite[]> listShipIcons;

	public int ship1Level;
	public int ship2Level;
	public int ship3Level;
	public int ship4Level;
	public int ship5Level;
	public PhotonPanelShipInfo photonPanelShipInfo;
	// Use this for initialization
	void Start() {
		InitUI();
		listShipIcons = new List<Sprite[]>();
		listShipIcons.Add(ship1Icons);
		listShipIcons.Add(ship2Icons);
		listShipIcons.Add(ship3Icons);
		listShipIcons.Add(ship4Icons);
		listShipIcons.Add(ship5Icons);
		InvokeRepeating("UpdateUI", 0.1f, 0.1f);
	}

	public void InitUI() {
		scoreText.text = "0";
	}
	public void UpdateUI() {
		// Each tick waits until every icon array is filled, then rebuilds the list so that arrays
		// assigned after Start are picked up.
		if (ship1Icons == null || ship1Icons.Length <= 0) return;
		if (ship2Icons == null || ship2Icons.Length <= 0) return;
		if (ship3Icons == null || ship3Icons.Length <= 0) return;
		if (ship4Icons == null || ship4Icons.Length <= 0) return;
		if (ship5Icons == null || ship5Icons.Length <= 0) return;
		listShipIcons = new List<Sprite[]> { ship1Icons, ship2Icons, ship3Icons, ship4Icons, ship5Icons };
		if (listShipIcons == null || listShipIcons.Count <= 0) return;
		if (tinyShipIcons == null || tinyShipIcons.Length <= 0) return;
		// Ship HP is read as a percentage, so a value of 75 fills the bar to 0.75.
		HP.fillAmount = photonPlayer.GetShipHP() / 100f;
		scoreText.text = photonPlayer.GetMatchPoint().ToString();
		// Ship types 1 to 5 index the list as type minus 1 and take the sprite at that ship's
		// level, so type 3 uses listShipIcons[2][ship3Level]. The tiny ship icon is picked the
		// same way from its own type, and any other ship type leaves the panel unchanged.
		if (photonPlayer.GetShipType() == 1) {
			photonPanelShipInfo.UpdateWeapon(photonPlayer.GetShipLevelDamage(), listShipIcons[photonPlayer.GetShipType() - 1][ship1Level], tinyShipIcons[photonPlayer.GetTinyShipType() - 1]);
		} else if (photonPlayer.GetShipType() == 2) {
			photonPanelShipInfo.UpdateWeapon(photonPlayer.GetShipLevelDamage(), listShipIcons[photonPlayer.GetShipType() - 1][ship2Level], tinyShipIcons[photonPlayer.GetTinyShipType() - 1]);	
		}

		if (photonPlayer.GetShipType() == 3) {
			photonPanelShipInfo.UpdateWeapon(photonPlayer.GetShipLevelDamage(), listShipIcons[photonPlayer.GetShipType() - 1][ship3Level], tinyShipIcons[photonPlayer.GetTinyShipType() - 1]);	
		}

		if (photonPlayer.GetShipType() == 4) {
			photonPanelShipInfo.UpdateWeapon(photonPlayer.GetShipLevelDamage(), listShipIcons[photonPlayer.GetShipType() - 1][ship4Level], tinyShipIcons[photonPlayer.GetTinyShipType() - 1]);	
		}

		if (photonPlayer.GetShipType() == 5) {
			photonPanelShipInfo.UpdateWeapon(photonPlayer.GetShipLevelDamage(), listShipIcons[photonPlayer.GetShipType() - 1][ship5Level], tinyShipIcons[photonPlayer.GetTinyShipType() - 1]);	
		}
	}

	public void SetRankText(int rank) {
	}

	public void SetPlayerName(string namee) {
		if (string.IsNullOrEmpty(namee)) {
			name = "Unnamed";
		}
		playerName.text = namee;
	}

	public void SetPlayerDead() {
	}

	public void SetPlayerDisconnected() {
	}

	public void SetPlayerWeaponDamageShip(){

	}
}
