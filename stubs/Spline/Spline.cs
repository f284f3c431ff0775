// Stand-in for the Spline component: a path through its child objects' positions, walked by length.
using System.Collections.Generic;
using UnityEngine;

public class Spline : MonoBehaviour
{
    private List<Vector3> Points()
    {
        List<Vector3> points = new List<Vector3>();
        for (int i = 0; i < transform.childCount; i++)
        {
            points.Add(transform.GetChild(i).position);
        }
        return points;
    }

    public float Length
    {
        get
        {
            List<Vector3> points = Points();
            float length = 0f;
            for (int i = 1; i < points.Count; i++)
            {
                length += Vector3.Distance(points[i - 1], points[i]);
            }
            return length;
        }
    }

    // t runs from 0 at the first point to 1 at the last, in proportion to the distance travelled.
    public Vector3 GetPositionOnSpline(float t)
    {
        List<Vector3> points = Points();
        if (points.Count == 0)
        {
            return transform.position;
        }
        float remaining = Mathf.Clamp01(t) * Length;
        for (int i = 1; i < points.Count; i++)
        {
            float segment = Vector3.Distance(points[i - 1], points[i]);
            if (remaining <= segment && segment > 0f)
            {
                return Vector3.Lerp(points[i - 1], points[i], remaining / segment);
            }
            remaining -= segment;
        }
        return points[points.Count - 1];
    }
}
