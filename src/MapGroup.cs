/*
 * Prepares a map's enemy spawners on wake and registers itself as GameManager's current group. For
 * each active child it raises the spawner's level and amount by game mode and numbers it. It then
 * adds the spawner's enemies and HP to the totals, notes any boss, and records its drop type with
 * IngameEntityManager; inactive children are destroyed afterward. Finally one spawner is flagged
 * as the last, and CountintEnemy builds the per-monster tables that the board getters return.
 */
using UnityEngine;
using System.Collections.Generic;

public class MapGroup : MonoBehaviour
{
	public int hp;
	public int m_TotalEnemy;

	public bool IsHasBoss;

	Dictionary<int, int> 	m_TotalEnemyDic = new Dictionary<int, int>();
	Dictionary<int, string> m_PrefabNameDic = new Dictionary<int, string>();

	void Awake()
	{
		m_TotalEnemy = 0;

		GameManager.Instance.m_MapGroup = this;
		int inc = 0;

		// 20160125 - Đưa hệ số boosteradd vào mode mới
		int boosterAdd = 0;

		// NORMAL adds nothing, HARD adds 12 levels and 2 units for small orbit spawners, and CRAZY
		// adds 20 and 4. In HARD, a level 3 spawner becomes 15.
		switch(ProfileManager.Instance.GetMyProfile().GetCurrentGameMode())
		{
		case GameMode.NORMAL:
			inc = 0;
			boosterAdd = 0;
			break;
		case GameMode.HARD:
			inc = 12;
			boosterAdd = 2;
			break;
		case GameMode.CRAZY:
			inc = 20;
			boosterAdd = 4;
			break;
		}

		Spawner last = null;
		float maxY = 0;

		m_Spawners.Clear();

		int groupStarID = 1;

		List<GameObject> destroyQueue = new List<GameObject>();

		foreach(Transform child in transform)
		{
			// Inactive children are queued and destroyed after the loop instead of being counted.
			if(!child.gameObject.activeInHierarchy)
			{
				destroyQueue.Add(child.gameObject);
				continue;
			}

			Spawner logSpawner = child.GetComponent<Spawner>();

			int id = logSpawner.m_ID;	// Monster ID
			int level = logSpawner.m_Level;
			int amount = logSpawner.GetTotalAmount();

			logSpawner.m_Level = level + inc;		// Increasment level

			// IDs run 1, 2, 3 over the active children in hierarchy order, and they key the drop
			// table.
			logSpawner.SpawnerID = groupStarID;

			CharacterInfo info = GameManager.Instance.m_GameData.GetEnemyInfo(id);
			int cid = info.id;

			EnemyType type = GameManager.Instance.GetEnemyType(cid);

			// Only ORBIT spawners of SMALL enemies get the extra amount, and amount is re-read
			// afterward so the totals include it.
			if(logSpawner.m_SpawnerType == SpawnerType.ORBIT)
				if(type == EnemyType.SMALL)
					logSpawner.m_Amount += boosterAdd;
			amount = logSpawner.GetTotalAmount();

			// The listed character ids add to neither the count nor hp. hp accumulates on top of
			// its inspector value, using the boosted level.
			if(cid != 119 && cid != 162 && cid != 163 && cid != 164)
			{
				m_TotalEnemy += amount;

				hp += GameManager.Instance.m_GameData.GetEnemyHP(info, logSpawner.m_Level) * amount;
			}

			if(type == EnemyType.BOSS)
				IsHasBoss = true;

			// Picks the MEDIUM spawner with the greatest y. maxY starts at 0, so spawners at y 0
			// or below are never picked and last can stay null.
			if(logSpawner.transform.position.y > maxY && type == EnemyType.MEDIUM)
			{
				last = logSpawner;
				maxY = logSpawner.transform.position.y;
			}

			m_Spawners.Add(logSpawner);

			// Add booster
			int bt = 0;
			// Super overrides booster: the drop type is 0 with neither flag, 1 for booster and 2
			// for super.
			if(logSpawner.HasBooster)
				bt = 1;
			if(logSpawner.HasSuper)
				bt = 2;

			IngameEntityManager.Instance.RegisterDrop(logSpawner.SpawnerID, bt);

			groupStarID++;
		}

		while(destroyQueue.Count > 0)
		{
			GameObject go = destroyQueue[0];
			Destroy(go);
			destroyQueue.Remove(go);
		}

		if(last != null)
			last.IsLastEnemySpawner = true;

		CountintEnemy();
	}

	public int GetTotalEnemy()
	{
		return m_TotalEnemy;
	}

	public void CountintEnemy()
	{
		// Sums amounts per monster id, so two spawners for id 5 with 3 and 4 give 7. The
		// prefab-name table is not cleared, so the first name seen for each id stays.
		m_TotalEnemyDic.Clear();
		foreach(Transform child in transform)
		{
			if(!child.gameObject.activeInHierarchy)
				continue;

			Spawner logSpawner = child.GetComponent<Spawner>();

			int id = logSpawner.m_ID;	// Monster ID
			int amount = logSpawner.GetTotalAmount();

			if(!m_TotalEnemyDic.ContainsKey(id))
				m_TotalEnemyDic.Add(id, 0);
			
			if(!m_PrefabNameDic.ContainsKey(id))
				m_PrefabNameDic.Add(id, logSpawner.m_SpawnerObject.name);
			
			m_TotalEnemyDic[id] += amount;
		}
	}

	public bool IsHasEnemy(int id)
	{
		return m_TotalEnemyDic.ContainsKey(id);
	}

	public Dictionary<int, int> GetEnemyBoard()
	{
		return m_TotalEnemyDic;
	}

	public Dictionary<int, string> GetEnemyPrefabNameBoard()
	{
		return m_PrefabNameDic;
	}

	List<Spawner> m_Spawners = new List<Spawner>();
	/// <summary>
	/// Destroyed Spawners compare equal to null under Unity's equality, so this becomes false once
	/// every tracked spawner is destroyed or removed.
	/// </summary>
	public bool IsHasAnySpawner()
	{
		int c = 0;

		int len = m_Spawners.Count;
		for(int i = 0; i < len; i++)
		{
			Spawner sp = m_Spawners[i];
			if(sp != null)
				c++;
		}

		return c>0;
	}

	public void RemoveSpawner(Spawner sp)
	{
		if(m_Spawners.Contains(sp))
			m_Spawners.Remove(sp);
	}
}
