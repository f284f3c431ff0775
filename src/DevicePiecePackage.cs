/*
 * Describes an offer of device pieces for one part type, priced in a given currency, and converts
 * it to and from JSON with LitJson.
 */
using LitJson;
using UnityEngine;

public class DevicePiecePackage
{
    public int id;
    public PartType partType;
    public CURRENCY_UNIT currency;
    public int amount;
    public int price;
    public bool isBought;

    public void init(int _id, int _amount, int _price, PartType _pt, CURRENCY_UNIT _currency)
    {
        id = _id;
        amount = _amount;
        price = _price;
        partType = _pt;
        currency = _currency;
        // A fresh init always marks the offer as not yet bought.
        isBought = false;
    }

    public string ToJsonString()
    {
        return JsonMapper.ToJson(this); ;
    }

    public static DevicePiecePackage FromJsonString(string json)
    {
        // Builds a new instance whose public fields come from the JSON text.
        return JsonMapper.ToObject<DevicePiecePackage>(json);
    }
}
