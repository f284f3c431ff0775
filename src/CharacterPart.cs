/*
 * The base for parts attached to a Character. It stores the part's id, level, rank, two values and
 * owner, and looks up its PartInfo from game data using m_PartType. Subclasses give the part its
 * type, so they must set m_PartType before calling init or ChangePart.
 */
using UnityEngine;

public class CharacterPart : IngameObject
{
    protected int m_Level;

    protected int m_Rank;

    protected float m_Value1;

    protected float m_Value2;

    protected Character m_Owner;

    protected PartType m_PartType;

    protected PartInfo m_PartInfo;

    public PartSprite m_PartSprite;

    /// <summary>
    /// Fixes the owner and loads PartInfo for (id, m_PartType), so m_PartType must already hold the
    /// subclass's type or the lookup uses the wrong type.
    /// </summary>
    public virtual void init(int id, int level, int rank, float value1, float value2, Character owner, bool isFixedPosition = false)
    {
        m_ID = id;
        m_Level = level;
        m_Rank = rank;
        m_Value1 = value1;
        m_Value2 = value2;
        m_Owner = owner;
        m_PartInfo = GameManager.Instance.GetGameData().GetPartInfo(id, m_PartType);
    }

    /// <summary>
    /// Swaps the stats and PartInfo for a new id while keeping the same owner and part type.
    /// </summary>
    public virtual void ChangePart(int id, int level, int rank, float value1, float value2)
    {
        m_ID = id;
        m_Level = level;
        m_Rank = rank;
        m_Value1 = value1;
        m_Value2 = value2;
        m_PartInfo = GameManager.Instance.GetGameData().GetPartInfo(id, m_PartType);
    }

    public int Level
    {
        get
        {
            return m_Level;
        }
    }

	public float Value1
	{
		get
		{
			return m_Value1;
		}
	}

	public float Value2
	{
		get
		{
			return m_Value2;
		}
	}

	public Character Owner
	{
		get
		{
			return m_Owner;
		}
	}

	public PartType PartType
	{
		get
		{
			return m_PartType;
		}
	}

	public PartInfo PartInfo
	{
		get
		{
			return m_PartInfo;
		}
	}
}
