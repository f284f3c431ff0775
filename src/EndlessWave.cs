/*
 * Gathers the Spawner components on its direct children at start and prunes, every frame, each one
 * Unity reports destroyed. Once none remain it credits one passed wave to GameManager and destroys
 * its own GameObject, so a wave with no spawner children finishes on its first frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class EndlessWave : MonoBehaviour
{
	public int waveID;
	public int worldMapID;

	public EndlessWaveType m_EndlessWaveType;

	List<Spawner> m_Spawner = new List<Spawner>();

	// Use this for initialization
	void Start ()
	{
		foreach(Transform child in transform)
		{
			Spawner s = child.GetComponent<Spawner>();
			if(s != null)
				m_Spawner.Add(s);
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		int i = 0;
		while(i < m_Spawner.Count)
		{
			Spawner s = m_Spawner[i];
			if(s == null)
				m_Spawner.RemoveAt(i);
			else
				i++;
		}

		if(IsSpawnDone())
		{
			GameManager.Instance.IncreasePassedWave(1);
			Destroy(gameObject);
		}
	}

	public bool IsSpawnDone()
	{
		return m_Spawner.Count == 0;
	}

	public int GetPoint()
	{
		// Point value is the wave type's enum ordinal plus one, so ordinal 2 yields 3.
		return (int)m_EndlessWaveType + 1;
	}
}
