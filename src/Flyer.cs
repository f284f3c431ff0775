using System.Collections;
using UnityEngine;
using UnityEngine.Events;

// A reward icon that flies on a curve to a counter (gold, gems, stars) and reports its arrival.
public class Flyer : MonoBehaviour
{
    // How far the curve bends sideways, in world units.
    public float m_CurveWidth = 2f;

    // side (-1 or 1) picks the side the curve bends to. Unless isStay is set the icon goes back to
    // its pool on arrival.
    public void FlyToTargetOneSide(Vector3 target, UnityAction onArrived, bool isStay, int side, float duration)
    {
        StartCoroutine(Fly(target, onArrived, isStay, side, duration));
    }

    IEnumerator Fly(Vector3 target, UnityAction onArrived, bool isStay, int side, float duration)
    {
        Vector3 start = transform.position;
        Vector3 control = (start + target) * 0.5f + new Vector3(side * m_CurveWidth * Random.Range(0.5f, 1f), 0f, 0f);
        float t = 0f;
        while (t < duration)
        {
            float k = t / duration;
            transform.position = (1 - k) * (1 - k) * start + 2 * (1 - k) * k * control + k * k * target;
            yield return null;
            t += Time.deltaTime;
        }
        transform.position = target;
        if (onArrived != null)
        {
            onArrived();
        }
        if (!isStay)
        {
            SimplePool.Despawn(gameObject);
        }
    }
}
