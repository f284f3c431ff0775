/*
 * Keeps a single, eagerly created registry of in-game objects keyed by ID(), a parallel table from
 * ID to name, and a table from spawner ID to drop type. RegisterEntity adds objects, and
 * RemoveEntity or UnregisterEntity takes them out. The query methods scan the registry linearly to
 * find the nearest, a random or the lowest-HP live object of an IngameType, or to test and message
 * live enemies. The random and weakest queries share one scratch list that each call clears first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class IngameEntityManager
{
	#region Static Instance

	private static IngameEntityManager m_Instance = new IngameEntityManager();

	public static IngameEntityManager Instance
	{
		get
		{
			return m_Instance;
		}
	}

	#endregion

	/// <summary>
	/// Keys are double while IDs arrive as int, so each int ID is widened to a double key on lookup
	/// and converted back to int in the key loops below.
	/// </summary>
	internal class EntityMap : Dictionary<double, IngameObject>
	{}

	EntityMap m_IngameObjectMap = new EntityMap();
	Dictionary<int, string> 	m_NameObjectMap = new Dictionary<int, string>();

	Dictionary<int, int>	m_DropMatch = new Dictionary<int, int>();

	public IngameObject GetEntityFromID(int id)
	{
		IngameObject ent = null;
		if (m_IngameObjectMap.TryGetValue(id, out ent))
			return ent;
		
		return null;
	}

    public void RemoveEntity(IngameObject entity)
    {
		if(entity == null)
			return;

        if (m_IngameObjectMap.ContainsKey(entity.ID()))
        {
            m_IngameObjectMap.Remove(entity.ID());
        }

		if(m_NameObjectMap.ContainsKey(entity.ID()))
		{
			m_NameObjectMap.Remove(entity.ID());
		}
    }

	public void RegisterEntity(IngameObject newEntity)
	{
		// Re-registering an existing ID replaces the stored object and name instead of throwing,
		// so the latest registration wins.
		if(!m_IngameObjectMap.ContainsKey(newEntity.ID()))
			m_IngameObjectMap.Add(newEntity.ID(), newEntity);
		else
			m_IngameObjectMap[newEntity.ID()] = newEntity;

		if(!m_NameObjectMap.ContainsKey(newEntity.ID()))
			m_NameObjectMap.Add(newEntity.ID(), newEntity.name);
		else
			m_NameObjectMap[newEntity.ID()] = newEntity.name;
	}

	public void UnregisterEntity(IngameObject entity)
	{
		RemoveEntity(entity);
		// Removal must come first, because it looks the entity up by its current ID; that ID is
		// then overwritten with -1.
		entity.m_ID = -1;
	}

	public void RegisterDrop(int id, int itemType)
	{
		// Dictionary.Add throws on a duplicate ID, so an ID can be registered again only after
		// UnregisterDrop or ClearCharacterMap removes it.
		m_DropMatch.Add(id, itemType);
	}

	public void UnregisterDrop(int id)
	{
		if(m_DropMatch.ContainsKey(id))
			m_DropMatch.Remove(id);
	}

	public void EditDropMatch(int id, int dropID)
	{
		if(m_DropMatch.ContainsKey(id))
			m_DropMatch[id] = dropID;
	}

	public int GetDropID(int dropID)
	{
		if(m_DropMatch.ContainsKey(dropID))
			return m_DropMatch[dropID];

		return 0;
	}
	/// <summary>
	/// Clear all characters.
	/// </summary>
	public void ClearCharacterMap()
	{
		m_IngameObjectMap.Clear();
		m_DropMatch.Clear();
	}

	/// <summary>
	/// Keeps the closest live object of the type. With the strict less-than, ties keep whichever
	/// was enumerated first, and nothing farther than 9999999 units is found; the result is null
	/// when no candidate exists.
	/// </summary>
	public IngameObject GetNearestObject(Transform finder, IngameType it)
	{
		Vector3 pos = finder.position;
		
		IngameObject go 		= null;
		float 	distance 		= 9999999;

		foreach(int id in m_IngameObjectMap.Keys)
		{
			IngameObject o = null;
			if (m_IngameObjectMap.TryGetValue(id, out o))
			{
				if(o != null && o.m_IngameType == it && !o.IsDead())
				{
					Vector3 otherPos = o.transform.position;
					
					float d = (otherPos - pos).magnitude;
					if(d < distance)
					{
						go = o;
						distance = d;
					}
				}
			}
		}
		return go;
	}

	/// <summary>
	/// Scratch buffer shared by the random and weakest queries; it holds only the latest call's
	/// candidates.
	/// </summary>
	List<IngameObject> randomList = new List<IngameObject>();
	public IngameObject GetRandomObject(Transform finder, IngameType it)
	{
		Vector3 pos = finder.position;
		
		ICollection<double> ids = m_IngameObjectMap.Keys;

		randomList.Clear();
		foreach(int id in ids)
		{
			IngameObject o = null;
			if (m_IngameObjectMap.TryGetValue(id, out o))
			{
				if(o.m_IngameType == it && !o.IsDead())
				{
					randomList.Add(o);
				}
			}
		}

		if(randomList.Count > 0)
			return randomList[Random.Range(0, randomList.Count)];

		return null;
	}

	/// <summary>
	/// Filters like GetRandomObject, but also skips objects hidden on radar and objects farther
	/// than range, with range itself inclusive.
	/// </summary>
	public IngameObject GetRandomObjectInRanger(Transform finder, IngameType it, float range)
	{
		Vector3 pos = finder.position;
		
		ICollection<double> ids = m_IngameObjectMap.Keys;

		randomList.Clear();
		foreach(int id in ids)
		{
			IngameObject o = null;
			if (m_IngameObjectMap.TryGetValue(id, out o))
			{
				if(o == null) 
					continue;
				if(o.m_IngameType == it 
					&& !o.IsDead()
					&& !o.IsHideOnRadar)
				{
					if((finder.position - o.transform.position).magnitude <= range)
						randomList.Add(o);
				}
			}
		}

		if(randomList.Count > 0)
			return randomList[Random.Range(0, randomList.Count)];

		return null;
	}

	/// <summary>
	/// Adds an IsInSideCamera requirement and the excepts list to the ranged filter, then returns
	/// the candidate with the lowest HP percentage instead of a random one.
	/// </summary>
	public IngameObject GetRandomWeakestObjectInRanger(Transform finder, IngameType it, float range, List<IngameObject> excepts)
	{
		Vector3 pos = finder.position;
		
		ICollection<double> ids = m_IngameObjectMap.Keys;

		randomList.Clear();
		foreach(int id in ids)
		{
			IngameObject o = null;
			if (m_IngameObjectMap.TryGetValue(id, out o))
			{
				if(o == null) 
					continue;
				if(o.m_IngameType == it 
					&& !o.IsDead()
					&& !o.IsHideOnRadar
					&& o.IsInSideCamera)
				{
					if(excepts != null && excepts.Contains(o))
						continue;
					float dis = (o.transform.position - finder.position).magnitude;
					if(dis <= range)
						randomList.Add(o);
				}
			}
		}


		IngameObject res = null;
		// min starts at 100, so a candidate above 100 is never chosen. Because the test is
		// less-or-equal, ties go to the later entry: percentages 80, 45, 45 pick the third.
		float min = 100;

		int len = randomList.Count;

		if(len > 0)
		{
			for(int i = 0; i < len; i++)
			{
				IngameObject o = randomList[i];

				float cur = o.GetCurrentHpPercentage();

				if(cur <= min)
				{
					min = cur;
					res = o;
				}
			}
		}

		return res;
	}

	/// <summary>
	/// Each HandleMessage runs inside the key enumeration, so a handler that registers or removes
	/// entities would make the Dictionary enumerator throw.
	/// </summary>
	public void SendMessageToAllEnemy(Telegram msg)
	{
		foreach(int id in m_IngameObjectMap.Keys)
		{
			IngameObject o = m_IngameObjectMap[id];

			if(o == null) 
				continue;
			if(o.m_IngameType == IngameType.ENEMY && !o.IsDead())
			{
				o.HandleMessage(msg);
			}
		}
	}

	/// <summary>
	/// Returns true at the first live enemy, except that a TOWER more than 3 units below the
	/// player's y is ignored. With the player at y 10, a tower at 6.5 is skipped, while one at 7
	/// still counts.
	/// </summary>
	public bool HasAnyEnemyLive()
	{
		foreach(int id in m_IngameObjectMap.Keys)
		{
			IngameObject o = m_IngameObjectMap[id];

			if(o == null) 
				continue;
			if(o.m_IngameType == IngameType.ENEMY && !o.IsDead())
			{
				Enemy enemy = o.GetComponent<Enemy>();
				if(enemy != null)
				{
					if(enemy.m_EnemyType == EnemyType.TOWER)
					{
						if(o.transform.position.y < AIController.Instance.GetPlayerPosition().y - 3)
							continue;
					}
				}
				
				return true;
			}
		}
		
		return false;
	}

	public void Test()
	{
		string s = string.Empty;
		Debug.Log("Count " + m_IngameObjectMap.Count);
		foreach(int id in m_IngameObjectMap.Keys)
		{
			IngameObject o = m_IngameObjectMap[id];

			if(o == null)
				Debug.Log("NULL");
			else if(o.IngameType == IngameType.ENEMY)
				s += o.gameObject.name;
		}
		Debug.Log("Ingame " + s);
	}

}
