using System;
using UnityEngine;

// A count that refills by one every m_RefillTime seconds up to m_MaxVlue (lives, free spins,
// free boxes). The count and the time of the last refill are kept in PlayerPrefs under m_Key.
[System.Serializable]
public class TimeRefillUnit
{
    public int m_RefillTime;
    public int m_MaxVlue;
    public int m_StartValue;
    public string m_Key = string.Empty;

    private int m_CurrentValue;
    private DateTime m_LastRefillTime;

    public TimeRefillUnit()
    {
        m_LastRefillTime = DateTime.Now;
    }

    public TimeRefillUnit(int refillTime, int maxValue, int startValue, string key)
    {
        m_RefillTime = refillTime;
        m_MaxVlue = maxValue;
        m_StartValue = startValue;
        m_Key = key;
        m_CurrentValue = startValue;
        m_LastRefillTime = DateTime.Now;
    }

    public void Load()
    {
        m_CurrentValue = PlayerPrefs.GetInt(m_Key + "_Value", m_StartValue);
        m_MaxVlue = PlayerPrefs.GetInt(m_Key + "_Max", m_MaxVlue);
        long ticks;
        if (long.TryParse(PlayerPrefs.GetString(m_Key + "_Time", string.Empty), out ticks))
        {
            m_LastRefillTime = new DateTime(ticks);
        }
        else
        {
            m_LastRefillTime = DateTime.Now;
        }
    }

    public void Save()
    {
        PlayerPrefs.SetInt(m_Key + "_Value", m_CurrentValue);
        PlayerPrefs.SetInt(m_Key + "_Max", m_MaxVlue);
        PlayerPrefs.SetString(m_Key + "_Time", m_LastRefillTime.Ticks.ToString());
    }

    // Adds one for every full refill period since the last refill. A full count keeps the clock
    // at now, so the first refill comes one period after the count drops.
    public void Update()
    {
        if (m_CurrentValue >= m_MaxVlue)
        {
            m_LastRefillTime = DateTime.Now;
            return;
        }
        if (m_RefillTime <= 0)
        {
            return;
        }
        int refills = (int)((DateTime.Now - m_LastRefillTime).TotalSeconds / m_RefillTime);
        if (refills > 0)
        {
            m_CurrentValue = Mathf.Min(m_MaxVlue, m_CurrentValue + refills);
            m_LastRefillTime = m_LastRefillTime.AddSeconds((double)refills * m_RefillTime);
            Save();
        }
    }

    public void SetupRefillTime(int refillTime)
    {
        m_RefillTime = refillTime;
    }

    public int GetCurrentValue()
    {
        return m_CurrentValue;
    }

    // Bought or rewarded amounts may go past the maximum.
    public void Add(int amount)
    {
        m_CurrentValue += amount;
        Save();
    }

    public void Consume(int amount)
    {
        if (m_CurrentValue >= m_MaxVlue)
        {
            m_LastRefillTime = DateTime.Now;
        }
        m_CurrentValue = Mathf.Max(0, m_CurrentValue - amount);
        Save();
    }

    // Time to the next refill as HH:MM:SS (fields 3) or MM:SS (fields 2); fullText when full.
    public string GetTimeToNextAdd(int fields, string fullText)
    {
        if (m_CurrentValue >= m_MaxVlue)
        {
            return fullText;
        }
        int left = m_RefillTime - (int)(DateTime.Now - m_LastRefillTime).TotalSeconds;
        if (left < 0)
        {
            left = 0;
        }
        if (fields >= 3)
        {
            return string.Format("{0:00}:{1:00}:{2:00}", left / 3600, (left % 3600) / 60, left % 60);
        }
        return string.Format("{0:00}:{1:00}", left / 60, left % 60);
    }
}
