/*
 * Runs the local side of a Photon PvP match each frame. Once started, it watches for a silent
 * connection and runs a countdown while any player is flagged as a prepared winner. It then
 * compares synced match points and lives to call GameManager's Win or Lose. Local pvp_life and
 * match_point changes go out through PhotonPlayerExtension.UpdatePlayerData, and remote values
 * come back per player through isPrepareWinner, GetMatchPoint and Get_Pvp_life. Update does
 * nothing until the public isGameStarted is true, and isGameOver, isGamePaused or isConnectionLoss
 * each halt the per-frame checks once set.
 */
using Random = UnityEngine.Random;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using System;
using ExitGames.Client.Photon;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PhotonEndlessPvPManager : MonoBehaviour
{
    private static PhotonEndlessPvPManager instance;
    [SerializeField] private Text countDownTimer;
    /// <summary>
    /// Countdown in seconds, decremented only while some player is flagged as a prepared winner;
    /// below zero the match is settled on match points.
    /// </summary>
    public float timeLeft = 34;
    public bool timeisup = false;
    public bool isGameOver = false;
    public bool isGameStarted = false;
    public bool isGamePaused = false;
    private bool isAll;
    public bool isConnectionLoss = false;

    /// <summary>
    /// The last LastSendAckTime seen from the networking peer, and the PhotonNetwork.time at which
    /// it last changed; ConnectionDetection measures silence from the latter.
    /// </summary>
    private int m_LastPhotonACKTime;
    private double m_LastPhotonACKTimeReceived;
    public int networkConnectionTimeout = 8;  //seconds

    private PhotonEndlessPvPManager() { }

    public static PhotonEndlessPvPManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new PhotonEndlessPvPManager();
            }
            return instance;
        }
    }

    /// <summary>
    /// Treats the connection as lost when the peer's ack time has not changed for more than
    /// networkConnectionTimeout seconds. Example: it last changed at PhotonNetwork.time 100.0; at
    /// 108.5 the silence is 8.5 &gt; 8, so the fighter dies, the client disconnects and the loss
    /// popup shows. The isConnectionLoss flag keeps this from firing twice.
    /// </summary>
    private void ConnectionDetection()
    {
        if (PhotonNetwork.connected && !isConnectionLoss)
        {
            // Computed before the timestamp is refreshed, so it is only acted on in the unchanged
            // branch.
            double silenceTime = PhotonNetwork.time - this.m_LastPhotonACKTimeReceived;
            if (this.m_LastPhotonACKTime != PhotonNetwork.networkingPeer.LastSendAckTime)
            {
                this.m_LastPhotonACKTime = PhotonNetwork.networkingPeer.LastSendAckTime;
                this.m_LastPhotonACKTimeReceived = PhotonNetwork.time;
            }
            else if (this.m_LastPhotonACKTimeReceived != 0.0 && silenceTime > this.networkConnectionTimeout)
            {
                // Only reachable once an ack change has been recorded, because a 0.0 timestamp
                // blocks the timeout before the first one.
                isConnectionLoss = true;

                Fighter fighter = FindObjectOfType<Fighter>();
                fighter.Dead();

                PhotonNetwork.Disconnect();
                ShowPopupError(PhotonMessage.OnConnectionLoss);
            }
        }
    }
    private void OnEnable()
    {
        isGameOver = false;
    }
    void Awake()
    {
        // Registers this scene component as the object returned by Instance.
        instance = this;
        isGameStarted = false;
    }

    void Start()
    {

        // Marks the local player alive with one life and publishes it, so opponents' IsNotAllDead
        // count this player as alive.
        ProfileManager.Instance.playerData.pvp_life = 1;
        PhotonPlayerExtension.UpdatePlayerData(PhotonNetwork.player);
    }

    /// <summary>
    /// Shows the message popup in its OK state with gold text; dismissing it ends the match as a
    /// loss through EndGameDisconnect.
    /// </summary>
    public void ShowPopupError(string message)
    {
        var popup = GUIManager.Instance.GetUICanvasByID(UIID.MESSAGE) as PopupMessage;
        popup.SetupOKState("Message", message, () =>
        {
            EndGameDisconnect();
        });

        popup.SetImage(GameManager.Instance.m_ErrorIcon);
        popup.SetTextState(2);
        GUIManager.Instance.ShowUIPopup(popup, false);
    }

    #region Event Action
    void EndGameDisconnect()
    {
        GameManager.Instance.Lose(3);
    }
    #endregion

    #region Unity Callbacks
    /// <summary>
    /// On resume, a client that is no longer in the room while the match is still running is
    /// treated as timed out. Its fighter dies and it disconnects. Setting isGameOver and
    /// isGamePaused keeps Update idle from then on.
    /// </summary>
    private void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            this.isGamePaused = true;
            Debug.Log("PvP Game has paused");
        }
        else
        {
            Debug.Log("PvP Game has resumed");
            if (!PhotonNetwork.inRoom && !isGameOver && !isConnectionLoss)
            {
                Fighter fighter = FindObjectOfType<Fighter>();
                fighter.OnStartDead();
                PhotonNetwork.Disconnect();
                ShowPopupError("Timed out! You has been kicked from the game");
                isGamePaused = true;
                isGameOver = true;
            }
            else
            {
                this.isGamePaused = false;
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (isGamePaused)
            return;
        if (!isGameStarted)
            return;
        // Runs before the loss check so a timeout detected this frame stops the remaining checks
        // at once.
        ConnectionDetection();
        if (isConnectionLoss)
            return;
        if (isGameOver)
            return;

        if (Input.GetKeyDown(KeyCode.O))
        {
            GenerateWays();
        }

        // On expiry the local player wins only with a strictly higher match point than every
        // opponent; a tie ends as a loss.
        if (CheckWinnerPreDetected())
        {
            timeLeft -= Time.deltaTime;
            if (timeLeft < 0)
            {
                timeisup = true;
                isGameOver = true;
                ClosePanelWait();
                GUIManager.Instance.GetPanelIngame().TurnOffPvPWarning();
                if (IsHighestMatchPoint())
                {
                    GameManager.Instance.Win();
                }
                else
                {
                    GameManager.Instance.Lose(3);
                }
            }
        }

        if (!isGameOver)
            Check();

    }
	
    #endregion

    #region Game Condition checking
    /// <summary>
    /// Truncates to whole seconds; for example timeLeft 9.7 gives "00:9".
    /// </summary>
    public string GetCooldownTime()
    {
        return "00:" + ((int)timeLeft).ToString();
    }

    /// <summary>
    /// Decides an early result from the last player in playerList flagged as prepared winner. Not
    /// waiting to win: the local player wins with more points than that player, or loses if any
    /// opponent has more than that player. Waiting to win: it wins once every opponent has no
    /// lives, or loses if any opponent outscores it. With no prepared winner it wins once all
    /// opponents are dead. Otherwise play continues.
    /// </summary>
    private void Check()
    {
        var isPrepareWinner = false;
        PhotonPlayer potentialWinner = null;
        for (var i = 0; i < PhotonNetwork.playerList.Length; i++)
        {
            if (PhotonNetwork.playerList[i].isPrepareWinner())
            {
                potentialWinner = PhotonNetwork.playerList[i];
                isPrepareWinner = true;
            }
        }

        if (isPrepareWinner)
        {
            if (!ProfileManager.Instance.playerData.isWaittingForWin)
            {
                if (potentialWinner != null)
                {
                    if (ProfileManager.Instance.playerData.match_point > potentialWinner.GetMatchPoint())
                    {

                        isGameOver = true;
                        ClosePanelWait();
                        GameManager.Instance.Win();
                    }
                    else
                    {
                        for (var i = 0; i < PhotonNetwork.otherPlayers.Length; i++)
                        {
                            if (PhotonNetwork.otherPlayers[i].GetMatchPoint() > potentialWinner.GetMatchPoint())
                            {
                                isGameOver = true;
                                ClosePanelWait();
                                GameManager.Instance.Lose(3);
                                return;
                            }
                        }
                    }
                }
            }
            else
            {
                if (!IsNotAllDead())
                {
                    isGameOver = true;
                    ClosePanelWait();
                    GameManager.Instance.Win();
                }
                else
                {
                    for (var i = 0; i < PhotonNetwork.otherPlayers.Length; i++)
                    {
                        if (PhotonNetwork.otherPlayers[i].GetMatchPoint() > ProfileManager.Instance.playerData.match_point)
                        {
                            isGameOver = true;
                            ClosePanelWait();
                            GameManager.Instance.Lose(3);
                            return;
                        }
                    }
                }
            }
        }
        else
        {
            if (!IsNotAllDead())
            {
                isGameOver = true;
                ClosePanelWait();
                GameManager.Instance.Win();
            }
        }
    }

    /// <summary>
    /// Looks at every player in the room, local included.
    /// </summary>
    private bool CheckWinnerPreDetected()
    {
        for (var i = 0; i < PhotonNetwork.playerList.Length; i++)
        {
            if (PhotonNetwork.playerList[i].isPrepareWinner())
                return true;
        }

        return false;
    }

    /// <summary>
    /// Broadcasts event code 4 reliably to all players, sender included, as JSON wrapping a
    /// one-element list.
    /// </summary>
    public void GenerateWays()
    {
        var photonData = new PhotonDataObject(new List<int>());
        photonData.list.Add(1111);
        var message = JsonUtility.ToJson(photonData);
        var raiseEventOptions = new RaiseEventOptions {Receivers = ReceiverGroup.All};
        PhotonNetwork.RaiseEvent(4, message, true, raiseEventOptions);
    }

    /// <summary>
    /// True when at least one opponent still has life above zero; with no opponents it returns
    /// false, which Check reads as all opponents dead.
    /// </summary>
    public bool IsNotAllDead()
    {
        isAll = false;
        for (var i = 0; i < PhotonNetwork.otherPlayers.Length; i++)
        {
            if (PhotonNetwork.otherPlayers[i].Get_Pvp_life() > 0)
            {
                isAll = true;
            }
        }
       
        return isAll;
    }

    public void OnOpponentDead()
    {
        if (ProfileManager.Instance.playerData.isWaittingForWin)
        {
            for (var i = 0; i < PhotonNetwork.otherPlayers.Length; i++)
            {
            }


        }
    }

    /// <summary>
    /// In PvP mode, sets the local life to zero and publishes it so opponents' IsNotAllDead count
    /// this player as dead.
    /// </summary>
    public void EndPvpMatch()
    {
        if (ProfileManager.Instance.GetCurrentPlayMode() == PlayMode.PM_PVP)
        {
            //Photon
            var raiseEventOptions = new RaiseEventOptions { Receivers = ReceiverGroup.Others };
            ProfileManager.Instance.playerData.pvp_life = 0;
            PhotonPlayerExtension.UpdatePlayerData(PhotonNetwork.player);
        }
    }

    /// <summary>
    /// Example: local 5 against opponents 3 and 5 returns false, because a tie fails the test; with
    /// no opponents it returns true.
    /// </summary>
    public bool IsHighestMatchPoint()
    {
        if (isConnectionLoss)
            return false;
        for (var i = 0; i < PhotonNetwork.otherPlayers.Length; i++)
        {
            if (ProfileManager.Instance.playerData.match_point <= PhotonNetwork.otherPlayers[i].GetMatchPoint())
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// In PvP mode, adds point to the local total and publishes it for other players'
    /// GetMatchPoint.
    /// </summary>
    public void UpdatePvpMatchPoint(int point)
    {
        if (ProfileManager.Instance.GetCurrentPlayMode() == PlayMode.PM_PVP)
        {
            ProfileManager.Instance.playerData.match_point += point;
            //Photon
            PhotonPlayerExtension.UpdatePlayerData(PhotonNetwork.player);
        }
    }
    #endregion

    private void ClosePanelWait()
    {
        GUIManager.Instance.GetPanelIngame().TurnOffPvPWarning();
    }
}
