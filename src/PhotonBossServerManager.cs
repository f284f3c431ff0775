/*
 * Runs a host-side control panel that publishes a boss event to Firebase and then hosts the Photon
 * room for it. The Connect button leads to ConnectUsingSettings, then OnConnectedToMaster joins
 * the lobby, then OnJoinedLobby shows the setup panel filled from PlayerPrefs. The Create button
 * saves the form and writes a BossInfor record to Firebase; only when that write succeeds is a
 * room created whose custom properties carry the boss data. OnJoinedRoom starts a once-per-second
 * UpdateRoomInfor loop that shows HP and player count, hands out gifts and ends the event when
 * BossHP reaches zero. Ending by HP, by the Leave button or by quitting writes a blank ended
 * record, then broadcasts DEAD_EVENT and disconnects.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ExitGames.Client.Photon;
using System;
using UnityEngine.UI;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public class PhotonBossServerManager : Photon.MonoBehaviour
{
	/// <summary>
	/// Keys of the room custom properties written in CreateBoss; UpdateRoomInfor reads the live HP
	/// through the literal "BossHP", which must stay equal to BossHP's value.
	/// </summary>
	public static string EventName = "EventName";
	public static string EventBossName = "EventBossName";
	public static string EventBossType = "EventBossType";
	public static string BossHPDefault = "BossHPDefault";
	public static string BossHP = "BossHP";

	private static PhotonBossServerManager instance;
	/// <summary>
	/// Set once the zero-HP ending has been sent, so later ticks of UpdateRoomInfor do not repeat
	/// the Firebase write and broadcast; cleared in ActivePanelMonitoring.
	/// </summary>
	private bool isEndedorDead;

	public static PhotonBossServerManager Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new PhotonBossServerManager();
			}
			return instance;
		}
	}

	private PhotonBossServerManager()
	{

	}

	[Header("START PanelVariables")]
	public Button ButtonCreateBoss;
	public Button ButtonConnect;
	public Button ButtonLeave;
	public Text TextConnectStatus;
	public GameObject PanelStart;
	public GameObject PanelSettingUp;
	public GameObject PanelMonitoring;

	public InputField InputEventName;
	public InputField InputBossName;
	public InputField InputBossLevel;
	public InputField InputBossMaxHP;
	public InputField InputStartDate;
	public InputField InputEndDate;
	private string mEventName;
	private string mBossName;
	private string mBossLevel;
	private string mBossMaxHP;
	private string mStartDate;
	private string mEndDate;

	/// <summary>
	/// Keys copied to CustomRoomPropertiesForLobby in CreateBoss, which sets the properties shown
	/// in the lobby room list.
	/// </summary>
	public string[] customPropertyRoom;


	private void Start()
	{
		Application.targetFrameRate = 24;

		ActiveAllButtonListener();
		// Removed again in OnDisable, so a disabled panel receives no events.
		PhotonNetwork.OnEventCall += this.OnEventCall;

	}

	void Update()
	{
		UpdateStatus();

		// Sends the same DEAD_EVENT as OnTerminateBossComplete, but without the Firebase write or
		// the disconnect.
		if(Input.GetKeyDown(KeyCode.Space))
		{
			PhotonNetworkManager.Instance.RaiseEvent((int)ClientManager.EventsTransCode.DEAD_EVENT, "dead", ReceiverGroup.All);
		}
	}


	public void OnDisable()
	{
		PhotonNetwork.OnEventCall -= this.OnEventCall;

	}


	void OnEventCall(byte eventCode, object content, int senderId)
	{

		switch (eventCode)
		{
			case (int)ClientManager.EventsTransCode.DEAD_EVENT:
				{
				}
				break;

		}
	}

	[Header("STATUS PlayerVariables")]
	public Text MonitorPlayerConnected;
	public Text MonitorCurrentHP;
	public Text MonitorEventName;
	public Text MonitorBossName;
	public Text MonitorBossLevel;
	public Text MonitorBossMaxHP;
	public Text MonitorStartDate;
	public Text MonitorEndDate;

	private BossInfor bossInformation;
	[Header("Time to gift randomly")]
	public int giftTimeRate;


	void UpdateStatus()
	{
		TextConnectStatus.text = PhotonNetwork.connectionStateDetailed.ToString();
	}

	#region CONNECT_PHOTON_SERVER
	void ConnectToPhoton()
	{
		StartConnect();
	}

	public virtual void OnConnectedToMaster()
	{
		ConnectDone(true);
	}

	public virtual void OnFailedToConnectToMasterServer(NetworkConnectionError error)
	{
		ConnectDone(false);
	}

	public virtual void OnJoinedLobby()
	{
		// The coroutine waits 0.5 s before swapping from the status text to the setup panel.
		StartCoroutine(ActivePanelSettingUp());
	}

	public virtual void OnFailedToConnectToPhoton(DisconnectCause cause)
	{
		Debug.Log("OnFailedToConnectToPhoton: "+cause);

		TextConnectStatus.gameObject.SetActive(false);

		PanelSettingUp.SetActive(false);
		PanelStart.SetActive(true);
		PanelMonitoring.SetActive(false);
	}

	public virtual void OnConnectionFail()
	{
		Debug.LogError("OnConnectionFail");
	}


	#endregion

	void StartConnect()
	{
		TextConnectStatus.gameObject.SetActive(true);
		PanelStart.gameObject.SetActive(false);
		PhotonNetworkManager.Instance.ConnectUsingSettings();
	}

	void ConnectDone(bool success)
	{

		// On failure SetActive(success) is SetActive(false), so the start panel stays hidden.
		if (success)
		{
			PhotonNetworkManager.Instance.JoinLobby();
		}
		else
		{
			PanelStart.gameObject.SetActive(success);
		}
	}

	void ActiveAllButtonListener()
	{
		ButtonCreateBoss.onClick.AddListener(() => InitBossInformation());
		ButtonConnect.onClick.AddListener(() => ConnectToPhoton());
		ButtonLeave.onClick.AddListener(() => LeaveRoom());
		ButtonConnect.interactable = true;
	}


	#region FIREBASE
	void LeaveRoom()
	{
		// The ended record: id 1, first flag false, empty names, max HP "0", default dates, last
		// flag true. The completion callback ignores success, so DEAD_EVENT and Disconnect follow
		// even if the write fails.
		bossInformation = new BossInfor(1, false, string.Empty, string.Empty, string.Empty, "0", default(System.DateTime), default(System.DateTime), true);

		FirebaseServerManager.Instance.CreateBossInformation(bossInformation, (bool success) =>
															 { OnTerminateBossComplete(success); });

		PanelMonitoring.SetActive(false);
		TextConnectStatus.gameObject.SetActive(true);
	}


	void OnTerminateBossComplete(bool success)
	{
		PhotonNetworkManager.Instance.RaiseEvent((int)ClientManager.EventsTransCode.DEAD_EVENT, "dead", ReceiverGroup.All);


		PhotonNetworkManager.Instance.Disconnect();
	}

	/// <summary>
	/// After the disconnect in OnTerminateBossComplete, this starts the connect flow again, which
	/// leads back through the lobby to the setup panel.
	/// </summary>
	public virtual void OnLeftRoom()
	{

		if (!PhotonNetwork.connected)
		{
			StartConnect();
		}

	}
	#endregion


	IEnumerator ActivePanelSettingUp()
	{
		// Each value saved by an earlier InitBossInformation is restored only when non-empty; an
		// empty saved value leaves the field's current text.
		if (!string.IsNullOrEmpty(PlayerPrefs.GetString("mEventName", string.Empty)))
		{
			InputEventName.text = PlayerPrefs.GetString("mEventName", string.Empty);

		}
		if (!string.IsNullOrEmpty(PlayerPrefs.GetString("mBossName", string.Empty)))
		{

			InputBossName.text = PlayerPrefs.GetString("mBossName", string.Empty);
		}

		if (!string.IsNullOrEmpty(PlayerPrefs.GetString("mBossLevel", string.Empty)))
		{

			InputBossLevel.text = PlayerPrefs.GetString("mBossLevel", string.Empty);
		}

		if (!string.IsNullOrEmpty(PlayerPrefs.GetString("mBossMaxHP", string.Empty)))
		{
			InputBossMaxHP.text = PlayerPrefs.GetString("mBossMaxHP", string.Empty);
		}

		if (!string.IsNullOrEmpty(PlayerPrefs.GetString("mStartDate", string.Empty)))
		{
			InputStartDate.text = PlayerPrefs.GetString("mStartDate", string.Empty);
		}

		if (!string.IsNullOrEmpty(PlayerPrefs.GetString("mEndDate", string.Empty)))
		{
			InputEndDate.text = PlayerPrefs.GetString("mEndDate", string.Empty);
		}

		yield return new WaitForSeconds(0.5f);

		TextConnectStatus.gameObject.SetActive(false);
		PanelSettingUp.SetActive(true);
		PanelStart.SetActive(false);
		PanelMonitoring.SetActive(false);

	}

	IEnumerator ActivePanelMonitoring()
	{
		// Cleared before the loop starts, so a new boss can end again after an earlier one ended.
		isEndedorDead = false;
		yield return new WaitForSeconds(0.5f);

		TextConnectStatus.gameObject.SetActive(false);

		MonitorEventName.text = bossInformation.mEventName;
		MonitorBossName.text = bossInformation.mBossName;
		MonitorBossLevel.text = bossInformation.mBossLevel;
		MonitorBossMaxHP.text = bossInformation.mBossMaxHP.ToString();
		MonitorStartDate.text = bossInformation.mStartDate.ToString();
		MonitorEndDate.text = bossInformation.mEndDate.ToString();

		PanelMonitoring.SetActive(true);

		// Cancelling first keeps a second monitoring start from running two loops; the loop then
		// runs every second, starting after one second.
		CancelInvoke("UpdateRoomInfor");
		InvokeRepeating("UpdateRoomInfor", 1, 1);


	}

	#region INIT_BOSS_INFOR

	void InitBossInformation()
	{
		TextConnectStatus.gameObject.SetActive(true);
		PanelStart.gameObject.SetActive(false);
		PanelSettingUp.gameObject.SetActive(false);

		mEventName = InputEventName.text;
		PlayerPrefs.SetString("mEventName", mEventName);

		mBossName = InputBossName.text;
		PlayerPrefs.SetString("mBossName", mBossName);


		mBossLevel = InputBossLevel.text;
		PlayerPrefs.SetString("mBossLevel", mBossLevel);

		mBossMaxHP = InputBossMaxHP.text;
		PlayerPrefs.SetString("mBossMaxHP", mBossMaxHP);

		mStartDate = InputStartDate.text;
		PlayerPrefs.SetString("mStartDate", mStartDate);

		mEndDate = InputEndDate.text;
		PlayerPrefs.SetString("mEndDate", mEndDate);

		// If parsing fails, TryParse leaves DateTime.MinValue. The start date is also the base of
		// the gift timing.
		DateTime startDateTime = new DateTime();
		DateTime.TryParse(mStartDate, out startDateTime);

		DateTime endDateTiem = new DateTime();
		DateTime.TryParse(mEndDate, out endDateTiem);

		// The event id counter is kept in PlayerPrefs across sessions, so the first event ever
		// gets id 1.
		int eventIDCurrent = PlayerPrefs.GetInt("bossEventId", 0);

		eventIDCurrent++;

		PlayerPrefs.SetInt("bossEventId", eventIDCurrent);
		bossInformation = new BossInfor(eventIDCurrent, true, mEventName, mBossName, mBossLevel, mBossMaxHP, startDateTime, endDateTiem, false);

		FirebaseServerManager.Instance.CreateBossInformation(bossInformation, (bool success) =>
															 { OnInitFirebaseBossDataComplete(success); });
	}

	void OnInitFirebaseBossDataComplete(bool onComplete)
	{
		// The room is created only after the Firebase record is stored; a failed write returns to
		// the setup panel.
		if (onComplete == true)
		{
			CreateBoss(bossInformation);
		}
		else
		{
			TextConnectStatus.gameObject.SetActive(false);
			PanelSettingUp.SetActive(true);
			PanelStart.SetActive(false);
			PanelMonitoring.SetActive(false);

		}
	}

	#endregion

	#region CREATE_BOSS
	void CreateBoss( BossInfor bossInfo )
	{
		// BossHPDefault and BossHP both start as the max-HP string; InitRoomCustomData then
		// replaces BossHP with a long.
		Hashtable customRoomData = new Hashtable();
		customRoomData.Add(EventName, bossInfo.mEventName);
		customRoomData.Add(EventBossName, bossInfo.mBossName);
		customRoomData.Add(EventBossType, bossInfo.mBossLevel);
		customRoomData.Add(BossHPDefault, bossInfo.mBossMaxHP);
		customRoomData.Add(BossHP, bossInfo.mBossMaxHP);

		RoomOptions packetData = new RoomOptions();
		// In Photon, 0 means no player limit.
		packetData.MaxPlayers = 0;
		packetData.CustomRoomProperties = customRoomData;
		packetData.CustomRoomPropertiesForLobby = customPropertyRoom;
		// Publishing user ids makes PhotonPlayer.UserId available, and BossGiftDistribution sends
		// that id.
		packetData.PublishUserId = true;

		// A null name lets the server choose the room name.
		PhotonNetwork.CreateRoom(null, packetData, TypedLobby.Default);
	}


	public virtual void OnJoinedRoom()
	{
		InitRoomCustomData();
	}


	void InitRoomCustomData()
	{

		// Parsed from the input field rather than from bossInformation; text that is not an
		// integer throws FormatException here.
		long maxHPLong = long.Parse(InputBossMaxHP.text);

		Hashtable gameMode = new Hashtable() { { BossHP, maxHPLong } };
		PhotonNetwork.room.SetCustomProperties(gameMode, null, false);

		StartCoroutine(ActivePanelMonitoring());
	}

	#endregion

	#region SERVER_PROCESSIONG

	public void UpdateRoomInfor()
	{
		if (!PhotonNetwork.inRoom)
		{
			return;
		}

		if (isEndedorDead)
		{
			return;
		}

		BossGiftDistribution();

		MonitorPlayerConnected.text = PhotonNetwork.room.PlayerCount.ToString();

		// Going through ToString and long.Parse accepts both the string and the long form of
		// BossHP. For example, 0 or -5 ends the event, while 120 is just shown.
		if (long.Parse(PhotonNetwork.room.CustomProperties["BossHP"].ToString()) <= 0)
		{
			bossInformation = new BossInfor(1, false, string.Empty, string.Empty, string.Empty, "0", default(System.DateTime), default(System.DateTime), true);

			FirebaseServerManager.Instance.CreateBossInformation(bossInformation, (bool success) =>
																 { OnTerminateBossComplete(success); });
			MonitorCurrentHP.text = "0";
			isEndedorDead = true;
		}
		else
		{
			MonitorCurrentHP.text = PhotonNetwork.room.CustomProperties["BossHP"].ToString();
		}


	}

	void BossGiftDistribution()
	{
		// Gives a gift when the whole seconds since the start date divide evenly by giftTimeRate.
		// For example, with a rate of 30 and 90.4 s elapsed, (int)90.4 % 30 is 0. The check runs
		// once per UpdateRoomInfor tick.
		if ( ((int)(System.DateTime.Now - bossInformation.mStartDate).TotalSeconds % giftTimeRate)== 0 )
		{
			if (PhotonNetwork.otherPlayers.Length <= 0)
			{
				return;
			}

			// The upper bound is exclusive, so the index is always a valid slot of otherPlayers.
			// The chosen UserId is broadcast to all clients rather than sent only to the winner.
			int randomIndex = UnityEngine.Random.Range(0, PhotonNetwork.otherPlayers.Length );

			PhotonPlayer playerReceived = PhotonNetwork.otherPlayers[randomIndex];

			string playerReceivedID = playerReceived.UserId;

			PhotonNetworkManager.Instance.RaiseEvent((int)ClientManager.EventsTransCode.REWARDED_EVENT, playerReceivedID, ReceiverGroup.All);

			Debug.Log("Gift " + playerReceivedID);

		}
	}

	#endregion


	#region QUIT GAME

	void OnApplicationQuit()
	{
		// Quitting also writes the ended record; its callback broadcasts DEAD_EVENT and
		// disconnects.
		bossInformation = new BossInfor(1, false, string.Empty, string.Empty, string.Empty, "0", default(System.DateTime), default(System.DateTime), true);

		FirebaseServerManager.Instance.CreateBossInformation(bossInformation, (bool success) =>
															 { OnTerminateBossComplete(success); });
	}
	#endregion
	void OnGUI()
	{
		if (!PhotonNetwork.inRoom)
		{
			return;
		}

		// Copying into a list lets Sort reorder the players without touching
		// PhotonNetwork.playerList.
		var players = new List<PhotonPlayer>(PhotonNetwork.playerList);
		Sort(players);

		for (int i = 0; i < players.Count; i++)
		{
			GUILayout.Label(players[i].GetPvp_name() + " dealed " + players[i].GetScore() + " damage");
		}
	}

	/// <summary>
	/// Sorts in place, in descending GetScore order: for each position i, any later player with a
	/// higher score is swapped into i. For example, [3,7,5] becomes [7,3,5] at i=0, then [7,5,3] at
	/// i=1.
	/// </summary>
	private void Sort(List<PhotonPlayer> data)
	{
		for (int i = 0; i < data.Count; i++)
		{
			for (int j = i; j < data.Count; j++)
			{
				if (data[j].GetScore() > data[i].GetScore())
				{
					PhotonPlayer temp = data[i];
					data[i] = data[j];
					data[j] = temp;
				}
			}
		}
	}

	#region OTHER_SERVER_EVENT
	/// <summary>
	/// These Photon failure callbacks only log through FailCallback and leave the panels unchanged.
	/// </summary>
	public virtual void OnFailedToConnectToPhoton()
	{
		FailCallback("OnFailedToConnectToPhoton");
	}

	public virtual void OnCustomAuthenticationFailed()
	{
		FailCallback("OnCustomAuthenticationFailed");
	}

	public virtual void OnPhotonCreateRoomFailed()
	{
		FailCallback("OnPhotonCreateRoomFailed");
	}

	public virtual void OnPhotonJoinRoomFailed()
	{
		FailCallback("OnPhotonJoinRoomFailed");
	}

	public virtual void OnPhotonRandomJoinFailed()
	{
		FailCallback("OnPhotonRandomJoinFailed");
	}

	private void OnDisconnectedFromServer(NetworkDisconnection info)
	{
		FailCallback("OnDisconnectedFromServer");
	}

	void FailCallback(string msg)
	{
		Debug.Log("Fail callback " + msg);
	}

	#endregion
}
