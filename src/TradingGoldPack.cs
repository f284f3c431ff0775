/*
 * Offer that trades a gem price for a fixed gold amount, with a title read from the game text
 * table.
 */
using UnityEngine;

public class TradingGoldPack
{
    public int id;
    public int baseGold;
    public int gemPrice;
    public int nameID;
    public string spriteName;

    /// <summary>
    /// The argument order puts the gem price before the base gold; spriteName is not set here.
    /// </summary>
    public TradingGoldPack(int _id,int _gemPrice,int _baseGold,int _nameID)
    {
        id = _id;
        gemPrice = _gemPrice;
        nameID = _nameID;
        baseGold = _baseGold;
    }

    public int GetGoldEarn()
    {
        return baseGold;
    }

    public int GetGemPrice()
    {
        return gemPrice;
    }

    public string GetTitle()
    {
        return GameManager.Instance.GetGameTextByID(nameID);
    }
}
