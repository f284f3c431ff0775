using UnityEngine;

// A stat change on a character. A permanent buff lasts the whole match; a timed one counts its
// affected time down and is removed when it runs out.
[System.Serializable]
public class BuffInfo
{
    private static int m_NextID = 0;

    public int ID;
    public BuffTypeID BuffType;
    public float Value;
    public float m_AffectedTime;
    public bool IsPernamentBuff;
    private bool m_IsLinked;
    private int m_OwnerID = -1;

    public BuffInfo()
    {
        m_NextID++;
        ID = m_NextID;
    }

    // A main effect (a core power or pre-booster bonus) is permanent.
    public void Init(BuffTypeID type, float value, bool isMainEffect)
    {
        Init(type, value, 0f, isMainEffect, false);
    }

    public void Init(BuffTypeID type, float value, float affectedTime, bool isPernament, bool isLinked = false)
    {
        BuffType = type;
        Value = value;
        m_AffectedTime = affectedTime;
        IsPernamentBuff = isPernament;
        m_IsLinked = isLinked;
    }

    public void SetOwnerID(int ownerID)
    {
        m_OwnerID = ownerID;
    }

    public int GetOwnerID()
    {
        return m_OwnerID;
    }

    public bool IsLinkedBuff()
    {
        return m_IsLinked;
    }

    public void Update()
    {
        m_AffectedTime -= Time.deltaTime;
    }

    public bool IsOverTime()
    {
        return m_AffectedTime <= 0f;
    }
}
