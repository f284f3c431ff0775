/*
 * Keeps a list of observers and broadcasts each mission progress update to every one of them, in
 * the order they were added.
 */
using UnityEngine;
using System.Collections.Generic;

public class Subject
{
	protected List<Observer> observers = new List<Observer>();

	public Subject() { }

	public void addObserver(Observer observer)
	{
		observers.Add(observer);
	}

	public void clearObserver()
	{
		observers.Clear();
	}

	public void removeObserver(Observer observer)
	{
		observers.Remove(observer);
	}

	public virtual void Notify(MissionTargetID id, string info)
	{
        // The count is read once, so observers added during a broadcast are not notified in that
        // pass.
        int count = observers.Count;
		for (int i = 0; i < count; i++)
		{
			observers[i].onNotify(id, info);
		}
	}

	public virtual bool AnyToClaim()
	{
		return false;
	}
}
