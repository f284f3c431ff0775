using UnityEngine;

/// <summary>
/// A base class for objects notified about mission target progress.
/// </summary>

public abstract class Observer
{
	/// <summary>
	/// info carries the progress amount as text.
	/// </summary>
	public abstract void onNotify(MissionTargetID id, string info);
}
