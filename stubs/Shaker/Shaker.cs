// Stand-in for the Shaker camera-shake component: shake() jiggles its object's local position for a moment, then puts it back.
using System;
using UnityEngine;

public class Shaker : MonoBehaviour
{
    [Serializable]
    public struct Parameters
    {
        public float force;
    }

    private const float Duration = 0.3f;

    private float m_Force;
    private float m_TimeLeft;
    private Vector3 m_Offset;

    public void shake(Parameters parameters)
    {
        m_Force = parameters.force;
        m_TimeLeft = Duration;
    }

    // The offset is swapped each frame instead of restoring a saved position, so movement made by
    // other code during the shake is kept.
    private void Update()
    {
        if (m_TimeLeft <= 0f && m_Offset == Vector3.zero)
        {
            return;
        }
        m_TimeLeft = Mathf.Max(0f, m_TimeLeft - Time.deltaTime);
        Vector3 offset = Vector3.zero;
        if (m_TimeLeft > 0f)
        {
            float strength = m_Force * m_TimeLeft / Duration;
            float t = Time.time;
            offset = new Vector3(Mathf.Sin(t * 47f), Mathf.Cos(t * 53f), 0f) * strength;
        }
        transform.localPosition = transform.localPosition - m_Offset + offset;
        m_Offset = offset;
    }
}
