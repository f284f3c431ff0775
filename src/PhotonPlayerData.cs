/*
 * Holds the player state that is exchanged with the opponent client as a plain set of
 * auto-properties. Values are filled either by property setters or all at once through the long
 * constructor. The property names match the string keys that PhotonPlayerExtension writes into and
 * reads from a player's custom properties, so a rename here must be mirrored there.
 */
using UnityEngine;

/// <summary>
/// Player data using to send to opponent client
/// </summary>
public class PhotonPlayerData
{
    /// <summary>
    /// Leaves every property at its default: false for bools, null for strings and 0 for ints.
    /// </summary>
    public PhotonPlayerData()
    {
    }

    /// <summary>
    /// Arguments are positional and many are adjacent ints, so swapping two of them (for example
    /// shipHP and tinyShipType) still compiles and silently stores the values in the wrong
    /// properties.
    /// </summary>
    public PhotonPlayerData(bool isDead, string pvp_name, int pvp_life, int betting_mode, int betting_amount, int pvp_mode, int estimated_point_win, int estimated_point_lose, int pvp_level, int pvp_point, int rank_icon_id, int win_rate, int match_point, bool isWaittingForWin, bool ready, int shipType, int shipLevel, int shipHP, int tinyShipType, int ship1baseLevel, int ship2baseLevel, int ship3baseLevel, int ship4baseLevel, int ship5baseLevel, string countryCode)
    {
        this.isDead = isDead;
        this.pvp_name = pvp_name;
        this.pvp_life = pvp_life;
        this.betting_mode = betting_mode;
        this.betting_amount = betting_amount;
        this.pvp_mode = pvp_mode;
        this.estimated_point_win = estimated_point_win;
        this.estimated_point_lose = estimated_point_lose;
        this.pvp_level = pvp_level;
        this.pvp_point = pvp_point;
        this.rank_icon_id = rank_icon_id;
        this.win_rate = win_rate;
        this.match_point = match_point;
        this.isWaittingForWin = isWaittingForWin;
        this.ready = ready;
        this.shipType = shipType;
        this.shipLevel = shipLevel;
        this.shipHP = shipHP;
        this.tinyShipType = tinyShipType;
        this.ship1baseLevel = ship1baseLevel;
        this.ship2baseLevel = ship2baseLevel;
        this.ship3baseLevel = ship3baseLevel;
        this.ship4baseLevel = ship4baseLevel;
        this.ship5baseLevel = ship5baseLevel;
        this.countryCode = countryCode;
    }

    #region PROPERTIES
    public bool isDead { get; set; }
    public string pvp_name { get; set; }
    public int pvp_life { get; set; }
    public int betting_mode { get; set; }
    public int betting_amount { get; set; }
    public int pvp_mode { get; set; }
    public int estimated_point_win { get; set; }
    public int estimated_point_lose { get; set; }
    public int pvp_level { get; set; }
    public int pvp_point { get; set; }
    public int rank_icon_id { get; set; }
    public int win_rate { get; set; }
    public int match_point { get; set; }
    public bool isWaittingForWin { get; set; }
    public bool ready { get; set; }
    public int shipType { get; set; }
    public int shipLevel { get; set; }
    public int shipHP { get; set; }
    public int tinyShipType { get; set; }
    public int ship1baseLevel { get; set; }
    public int ship2baseLevel { get; set; }
    public int ship3baseLevel { get; set; }
    public int ship4baseLevel { get; set; }
    public int ship5baseLevel { get; set; }
    public string countryCode { get; set; }
    #endregion
}
