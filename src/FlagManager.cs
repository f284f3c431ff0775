/*
 * Finds the player's country code and English name from a given ISO region code or from the device
 * region, filling them on first read. Flag sprites are loaded from Resources under Flags/<CODE>
 * and cached. Codes are upper-cased before the lookup, so "us" and "US" share one cache entry.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

// The player's country (from the device region) and the flag sprites by two-letter country code.
public class FlagManager : Singleton<FlagManager>
{
    private string m_MyCountryCode = string.Empty;
    private string m_MyCountryName = string.Empty;
    private Dictionary<string, Sprite> m_Flags = new Dictionary<string, Sprite>();

    // An empty code means the device's region.
    public void LoadData(string countryCode)
    {
        // new RegionInfo throws ArgumentException for an unknown code; when it succeeds, both
        // fields are set together.
        RegionInfo region = string.IsNullOrEmpty(countryCode) ? RegionInfo.CurrentRegion : new RegionInfo(countryCode);
        m_MyCountryCode = region.TwoLetterISORegionName.ToUpper();
        m_MyCountryName = region.EnglishName;
    }

    public string GetMyContryCode()
    {
        if (string.IsNullOrEmpty(m_MyCountryCode))
        {
            LoadData(string.Empty);
        }
        return m_MyCountryCode;
    }

    public string GetMyContryName()
    {
        if (string.IsNullOrEmpty(m_MyCountryName))
        {
            LoadData(string.Empty);
        }
        return m_MyCountryName;
    }

    public Sprite GetMyContryFlag()
    {
        return GetCountryFlag(GetMyContryCode());
    }

    public Sprite GetCountryFlag(string countryCode)
    {
        string code = string.IsNullOrEmpty(countryCode) ? string.Empty : countryCode.ToUpper();
        Sprite flag;
        if (!m_Flags.TryGetValue(code, out flag))
        {
            flag = Resources.Load<Sprite>("Flags/" + code);
            // A missing sprite is cached as null too, so Resources.Load is tried only once per
            // code.
            m_Flags[code] = flag;
        }
        return flag;
    }
}
