/*
 * Holds wave and boss ids in first-in-first-out queues for a PVP run and hands them out, waves in
 * batches of exactly eight and bosses one at a time. ClearData empties both queues and resets
 * passedWorld.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PVPPlayerSpawner
{
	public int passedWorld;

	public Queue <int> remainingWaves = new Queue<int>();
	public Queue <int> remainingBosses = new Queue<int>();
	
	public void AddWave(int id)
    {
        remainingWaves.Enqueue(id);
    }

    public void AddWaves(List<int> waves)
    {

        for (int i = 0; i < waves.Count; i++)
        {
            AddWave(waves[i]);
        }
    }

    public void AddBoss(int id)
    {
        remainingBosses.Enqueue(id);
    }

    public void AddBosses(List<int> bosses)
    {
        for (int i = 0; i < bosses.Count; i++)
        {
            AddBoss(bosses[i]);
        }
    }

    public List<int> GetWavesToGenerate()
    {
        // With fewer than eight queued, e.g. five, this returns null and leaves all five in place.
        if(remainingWaves.Count < 8)
        {
            return null;
        }

        List<int> nextWaves = new List<int>();
        for(int i = 0; i < 8; i++)
        {
            nextWaves.Add(remainingWaves.Dequeue());
        }

        return nextWaves;
    }

    public int GetBossToGenerate()
    {
        if(remainingBosses.Count > 0)
        {
            return remainingBosses.Dequeue();
        }

        // An empty queue falls back to a random boss id from 1 to 6, because the int overload
        // excludes 7.
        return UnityEngine.Random.Range(1, 7);
    }

    public void ClearData()
    {
		remainingBosses.Clear();
		remainingWaves.Clear();
		passedWorld = 0;
    }
}
