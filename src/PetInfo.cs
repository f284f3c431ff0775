/*
 * Holds one pet's weapon id, name text id, power, two ability values and price, and builds
 * instances from JSON with SimpleJSON. FromJson requires an ID field and treats the other fields
 * as optional. Each optional field stays at 0 when its node prints as an empty string.
 */
using System;
using UnityEngine;
using SimpleJSON;
public class PetInfo
{
    public int id;
    public int name;

    public int weaponID;

    public float power;
    public float ability1;
    public float ability2;

    public float price;

    /// <summary>
    /// The argument order differs from the field order: weaponID comes before the name text id.
    /// </summary>
    public void Init(int _id,int _weaponID,int _name, float _power, float _ability1, float _ability2, float _price)
    {
        id = _id;
        weaponID = _weaponID;
        name = _name;
        power = _power;
        ability1 = _ability1;
        ability2 = _ability2;
        price = _price;
    }

    public string GetName()
    {
        return GameManager.Instance.GetGameTextByID(name);
    }

    public static PetInfo FromJson(string json)
    {
        PetInfo i = new PetInfo();
        try
        {
            JSONNode n = JSONNode.Parse(json);
            // ID is parsed without a check, so a missing or non-numeric ID throws into the catch
            // below.
            int _id = int.Parse(n["ID"]);

            string key = string.Empty;
            int _name = 0;
            key = "Name";
            if (n[key].ToString().Length>0)
            {
                _name = int.Parse(n[key]);
            }

            float _power = 0.0f;
            key = "Power";
            if (n[key].ToString().Length > 0)
            {
                _power = float.Parse(n[key]);
            }

            float _ability1 = 0.0f;
            key = "Ability_1";
            if (n[key].ToString().Length > 0)
            {
                _ability1 = float.Parse(n[key]);
            }

            float _ability2 = 0.0f;
            key = "Ability_2";
            if (n[key].ToString().Length > 0)
            {
                _ability2 = float.Parse(n[key]);
            }

            int _price = 0;
            // Price is read with int.Parse although the field is a float, so a value such as 9.5
            // throws and the pet comes back with default fields.
            key = "Price";
            if (n[key].ToString().Length > 0)
            {
                _price = int.Parse(n[key]);
            }

            int _weaponId = 0;
            key = "WeaponID";
            if (n[key].ToString().Length > 0)
            {
                _weaponId = int.Parse(n[key]);
            }

            // Init runs only after every field has parsed. Any exception therefore leaves the
            // returned pet with all fields at their defaults, including id 0.
            i.Init(_id,_weaponId,_name,_power,_ability1,_ability2,_price);
        }
        catch (Exception e)
        {
            // Errors are logged and swallowed, so callers receive a non-null PetInfo either way.
            Debug.Log("Erro  " + e.Message);
        }
        return i;
    }
}
