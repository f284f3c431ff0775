/*
 * Serializable list of EndlessWave references. GetWave returns null for an index at or past Count,
 * and GetRandomWave returns null on an empty list; otherwise it picks uniformly, because the int
 * Random.Range excludes its upper bound.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class GroupWave
{
	public List<EndlessWave> groupWave = new List<EndlessWave>();

	public int Count
	{
		get {
			return groupWave.Count;
		}
	}

	public EndlessWave GetWave(int index)
	{
		if(index < Count)
			return groupWave[index];

		return null;
	}

	public void AddWave(EndlessWave ew)
	{
		groupWave.Add(ew);
	}

	public EndlessWave GetRandomWave()
	{
		if(groupWave.Count > 0)
			return groupWave[Random.Range(0, groupWave.Count)];

		return null;
	}

	public void ClearWave()
	{
		groupWave.Clear();
	}
}
