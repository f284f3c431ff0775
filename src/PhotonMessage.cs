/*
 * Holds the player-facing texts for Photon room, connection and authentication failures; the PvP
 * manager shows OnConnectionLoss in its popup when it detects a timeout.
 */
using System.Linq;
using Photon;
using UnityEngine;
using Random = UnityEngine.Random; 
public class PhotonMessage
{
    public static string OnPhotonCreateRoomFailed = "Unable to create game, check room name or connection!";
    public static string OnPhotonJoinRoomFailed = "Unable to join room, does the name correct?";
    public static string OnPhotonRandomJoinFailed = "No Connection, please try again!";
    public static string OnFailedToConnectToPhoton = "No Connection, please try again!";
    public static string OnConnectionFail = "No Connection, please try again!";
    public static string OnCustomAuthenticationFailed = "No Connection, please try again!";
    public static string OnConnectionLoss = "You were disconnect from server";
}
