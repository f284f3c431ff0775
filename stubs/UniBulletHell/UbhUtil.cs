// Stand-in for the bullet-pattern library's UbhUtil: fan angle spreading and a scaled-time wait for coroutines.
using System.Collections;
using UnityEngine;

public static class UbhUtil
{
    // Way 0 sits on the base angle; odd ways step up and even ways step down from it, one gap
    // further each pair: base, base+gap, base-gap, base+2*gap, ...
    public static float GetShiftedAngle(int wayIndex, float baseAngle, float betweenAngle)
    {
        if (wayIndex % 2 == 0)
        {
            return baseAngle - betweenAngle * (wayIndex / 2);
        }
        return baseAngle + betweenAngle * ((wayIndex + 1) / 2);
    }

    public static IEnumerator WaitForSeconds(float waitTime)
    {
        float elapsed = 0f;
        while (elapsed < waitTime)
        {
            yield return null;
            elapsed += Time.deltaTime;
        }
    }
}
