using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Managed static WaitForSeconds for yielders
/// </summary>
public static class Yielders
{

    // Dictionnary that contains WaitForSeconds instances
    static Dictionary<float, WaitForSeconds> _timeInterval = new Dictionary<float, WaitForSeconds>(100);

    /// <summary>
    /// Get WaitForSeconds by second
    /// </summary>
    public static WaitForSeconds Get(float seconds)
    {
        // Keyed on the exact float value, so each distinct duration gets one shared WaitForSeconds
        // that every coroutine reuses. Entries are never removed.
        if (!_timeInterval.ContainsKey(seconds))
        {
            // Add if not present
            _timeInterval.Add(seconds, new WaitForSeconds(seconds));
        }
        // Get and return
        return _timeInterval[seconds];
    }

    public static WaitForEndOfFrame EndOfFrame
    {
        get { return _endOfFrame; }
    }
    private static WaitForEndOfFrame _endOfFrame = new WaitForEndOfFrame();

    public static WaitForFixedUpdate FixedUpdate
    {
        get { return _fixedUpdate; }
    }
    private static WaitForFixedUpdate _fixedUpdate = new WaitForFixedUpdate();

    public static WaitForSeconds ExplosionStep = new WaitForSeconds(0.05f);
}
