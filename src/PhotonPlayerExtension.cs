using UnityEngine;
using ExitGames.Client.Photon;

/// <summary>
/// Work with custom property data of PhotonPlayerData
/// </summary>
public static class PhotonPlayerExtension
{
    /// <summary>
    /// Update Local Player data to peers
    /// </summary>
    /// <param name="player"></param>
    public static void UpdatePlayerData(this PhotonPlayer player)
    {
        // Copies the local profile's PvP fields into a Photon Hashtable, one key per value. Each
        // key is the exact string a getter below looks up, so if a key changes on one side only,
        // the getter falls back to its default.
        Hashtable playerProp = new Hashtable();
        playerProp.Add("isDead", ProfileManager.Instance.playerData.isDead);
        playerProp.Add("pvp_name", ProfileManager.Instance.playerData.pvp_name);
        playerProp.Add("pvp_life", ProfileManager.Instance.playerData.pvp_life);
        playerProp.Add("betting_mode", ProfileManager.Instance.playerData.betting_mode);
        playerProp.Add("betting_amount", ProfileManager.Instance.playerData.betting_amount);
        playerProp.Add("pvp_mode", ProfileManager.Instance.playerData.pvp_mode);
        playerProp.Add("estimated_point_win", ProfileManager.Instance.playerData.estimated_point_win);
        playerProp.Add("estimated_point_lose", ProfileManager.Instance.playerData.estimated_point_lose);
        playerProp.Add("pvp_level", ProfileManager.Instance.playerData.pvp_level);
        playerProp.Add("pvp_point", ProfileManager.Instance.playerData.pvp_point);
        playerProp.Add("rank_icon_id", ProfileManager.Instance.playerData.rank_icon_id);
        playerProp.Add("win_rate", ProfileManager.Instance.playerData.win_rate);
        playerProp.Add("match_point", ProfileManager.Instance.playerData.match_point);
        playerProp.Add("isWaittingForWin", ProfileManager.Instance.playerData.isWaittingForWin);
        playerProp.Add("ready", ProfileManager.Instance.playerData.ready);
        playerProp.Add("shipType", ProfileManager.Instance.playerData.shipType);
        playerProp.Add("shipLevel", ProfileManager.Instance.playerData.shipLevel);
        playerProp.Add("ship1baseLevel", ProfileManager.Instance.playerData.ship1baseLevel);
        playerProp.Add("ship2baseLevel", ProfileManager.Instance.playerData.ship2baseLevel);
        playerProp.Add("ship3baseLevel", ProfileManager.Instance.playerData.ship3baseLevel);
        playerProp.Add("ship4baseLevel", ProfileManager.Instance.playerData.ship4baseLevel);
        playerProp.Add("ship5baseLevel", ProfileManager.Instance.playerData.ship5baseLevel);
        playerProp.Add("shipHP", ProfileManager.Instance.playerData.shipHP);
        playerProp.Add("tinyShipType", ProfileManager.Instance.playerData.tinyShipType);
        playerProp.Add("countryCode", ProfileManager.Instance.playerData.countryCode);
        // The table is handed to SetCustomProperties on the given player. Hashtable.Add throws on
        // a duplicate key, so every key in the table must stay distinct.
        player.SetCustomProperties(playerProp);
    }

    /// <summary>
    /// Every getter in this class follows the same pattern: it looks up one key, casts the boxed
    /// value and returns a default ("" for strings, 0 for ints, false for bools) when the key is
    /// absent.
    /// </summary>
    public static string GetPlayerCountry(this PhotonPlayer player)
    {
        object country;
        if (player.CustomProperties.TryGetValue("countryCode", out country))
        {
            // The cast throws an InvalidCastException if the stored value is not a string. A null
            // stored value comes back as null, not "".
            return (string)country;
        }
        return string.Empty;
    }

    public static int GetShip1BaseLevel(this PhotonPlayer player)
    {
        object level;
        if (player.CustomProperties.TryGetValue("ship1baseLevel", out level))
        {
            // Unboxing to int requires the stored value to be a boxed int. Any other numeric type
            // throws an InvalidCastException instead of converting.
            return (int)level;
        }
        return 0;
    }

    public static int GetShip2BaseLevel(this PhotonPlayer player)
    {
        object level;
        if (player.CustomProperties.TryGetValue("ship2baseLevel", out level))
        {
            return (int)level;
        }
        return 0;
    }

    public static int GetShip3BaseLevel(this PhotonPlayer player)
    {
        object level;
        if (player.CustomProperties.TryGetValue("ship3baseLevel", out level))
        {
            return (int)level;
        }
        return 0;
    }

    public static int GetShip4BaseLevel(this PhotonPlayer player)
    {
        object level;
        if (player.CustomProperties.TryGetValue("ship4baseLevel", out level))
        {
            return (int)level;
        }
        return 0;
    }

    public static int GetShip5BaseLevel(this PhotonPlayer player)
    {
        object level;
        if (player.CustomProperties.TryGetValue("ship5baseLevel", out level))
        {
            return (int)level;
        }
        return 0;
    }

    public static int GetShipHP(this PhotonPlayer player)
    {
        object level;
        if (player.CustomProperties.TryGetValue("shipHP", out level))
        {
            return (int)level;
        }
        return 0;
    }

    public static int GetTinyShipType(this PhotonPlayer player)
    {
        object level;
        if (player.CustomProperties.TryGetValue("tinyShipType", out level))
        {
            return (int)level;
        }
        return 0;
    }

    public static int GetShipLevelDamage(this PhotonPlayer player)
    {
        object level;
        // This getter reads the "shipLevel" key.
        if (player.CustomProperties.TryGetValue("shipLevel", out level))
        {
            return (int)level;
        }
        return 0;
    }

    public static int GetShipType(this PhotonPlayer player)
    {
        object type;
        if (player.CustomProperties.TryGetValue("shipType", out type))
        {
            return (int)type;
        }
        return 0;
    }

    public static string GetPvp_name(this PhotonPlayer player)
    {
        object better;
        if (player.CustomProperties.TryGetValue("pvp_name", out better))
        {
            return (string)better;
        }
        return string.Empty;
    }

    public static int GetPvP_Mode(this PhotonPlayer player)
    {
        object pvp_mode;
        if (player.CustomProperties.TryGetValue("pvp_mode", out pvp_mode))
        {
            return (int)pvp_mode;
        }
        // A missing key returns 0, which callers cannot tell apart from a real mode value of 0.
        return 0;
    }

    public static int GetBetting_Mode(this PhotonPlayer player)
    {
        object betting_mode;
        if (player.CustomProperties.TryGetValue("betting_mode", out betting_mode))
        {
            return (int)betting_mode;
        }
        return 0;
    }

    public static int GetBetting_amount(this PhotonPlayer player)
    {
        object better;
        if (player.CustomProperties.TryGetValue("betting_amount", out better))
        {
            return (int)better;
        }
        return 0;
    }

    public static int Get_Pvp_life(this PhotonPlayer player)
    {
        object pvp_life;
        if (player.CustomProperties.TryGetValue("pvp_life", out pvp_life))
        {
            return (int)pvp_life;
        }
        return 0;
    }

    public static int GetRankIconID(this PhotonPlayer player)
    {
        object rank_icon_id;
        if (player.CustomProperties.TryGetValue("rank_icon_id", out rank_icon_id))
        {
            return (int)rank_icon_id;
        }
        return 0;
    }

    public static int GetWinrate(this PhotonPlayer player)
    {
        object win_rate;
        if (player.CustomProperties.TryGetValue("win_rate", out win_rate))
        {
            return (int)win_rate;
        }
        return 0;
    }

    public static int GetPvpLevel(this PhotonPlayer player)
    {
        object pvp_level;
        if (player.CustomProperties.TryGetValue("pvp_level", out pvp_level))
        {
            return (int)pvp_level;
        }
        return 0;
    }

    public static int GetMatchPoint(this PhotonPlayer player)
    {
        object match_point;
        if (player.CustomProperties.TryGetValue("match_point", out match_point))
        {
            return (int)match_point;
        }
        return 0;
    }

    /// <summary>
    /// A player with no "isDead" key reads as not dead.
    /// </summary>
    public static bool isDead(this PhotonPlayer player)
    {
        object dead;
        if (player.CustomProperties.TryGetValue("isDead", out dead))
        {
            return (bool)dead;
        }
        return false;
    }

    public static bool isPrepareWinner(this PhotonPlayer player)
    {
        object dead;
        // Reads the "isWaittingForWin" key that UpdatePlayerData writes.
        if (player.CustomProperties.TryGetValue("isWaittingForWin", out dead))
        {
            return (bool)dead;
        }
        return false;
    }

    public static bool ready(this PhotonPlayer player)
    {
        // Returns false until the player has published a "ready" value.
        object ready;
        if (player.CustomProperties.TryGetValue("ready", out ready))
        {
            return (bool)ready;
        }
        return false;
    }
}
