using UnityEngine;

// Base of everything that takes part in a fight (characters, parts, bullets, items). An object gets
// an ID when it registers in the scene; IngameEntityManager finds it by that ID, by its
// m_IngameType and by distance. Unregistering sets the ID back to -1. A part keeps its part ID in
// m_ID and registers under it, so new IDs start far above the part IDs.
public class IngameObject : MonoBehaviour, ITakenDamage
{
    private static int s_NextID = 100000;

    [HideInInspector]
    public int m_ID = -1;

    public IngameType m_IngameType;

    [HideInInspector]
    public bool IsHideOnRadar;
    [HideInInspector]
    public bool IsInSideCamera;

    protected int m_HP;
    protected int m_MaxHp;

    public IngameType IngameType
    {
        get { return m_IngameType; }
    }

    public int ID()
    {
        return m_ID;
    }

    public virtual void Init()
    {
    }

    public virtual void Reset()
    {
    }

    public void RegisterInScene()
    {
        if (m_ID < 0)
        {
            m_ID = ++s_NextID;
        }
        IngameEntityManager.Instance.RegisterEntity(this);
    }

    public void UnregisterInScene()
    {
        IngameEntityManager.Instance.UnregisterEntity(this);
    }

    public virtual bool IsDead()
    {
        return m_HP <= 0;
    }

    // Hit with no position: the hit counts at the object's own position.
    public virtual void OnHit(int damage)
    {
        OnHit(damage, transform.position);
    }

    public virtual void OnHit(int damage, Vector3 hitPos)
    {
    }

    public virtual bool HandleMessage(Telegram msg)
    {
        return false;
    }

    // Percent of max HP, 0 to 100.
    public float GetCurrentHpPercentage()
    {
        if (m_MaxHp <= 0)
        {
            return 0;
        }
        return (float)m_HP * 100 / m_MaxHp;
    }
}

public enum IngameType
{
    NONE,
    MAIN_FIGHTER,
    ENEMY,
    ITEM
}
