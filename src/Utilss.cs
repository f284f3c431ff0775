using System.Collections.Generic;
using Facebook.MiniJSON;
using UnityEngine;

// Small helpers for colours, angles, curves, lists and text.
public static class Utilss
{
    public static Color GetColor(float r, float g, float b)
    {
        return new Color(r / 255f, g / 255f, b / 255f, 1f);
    }

    // Clockwise angle in degrees that turns from onto to, in -180..180 (up to right is 90).
    public static float AngleBetweenVectors(Vector3 from, Vector3 to)
    {
        float cross = from.x * to.y - from.y * to.x;
        float dot = from.x * to.x + from.y * to.y;
        return -Mathf.Atan2(cross, dot) * Mathf.Rad2Deg;
    }

    // Turns v clockwise by angle degrees in the xy plane (up by 90 gives right).
    public static Vector3 RotateVector(Vector3 v, float angle)
    {
        float rad = -angle * Mathf.Deg2Rad;
        float cos = Mathf.Cos(rad);
        float sin = Mathf.Sin(rad);
        return new Vector3(v.x * cos - v.y * sin, v.x * sin + v.y * cos, v.z);
    }

    // True when c lies on the left of the line from a to b.
    public static bool isLeft(Vector3 a, Vector3 b, Vector3 c)
    {
        return ((b.x - a.x) * (c.y - a.y) - (b.y - a.y) * (c.x - a.x)) > 0;
    }

    // Keeps a point inside the main camera's borders.
    public static Vector3 ClampCamera(Vector3 pos)
    {
        CameraController cc = GameManager.Instance.GetCameraController();
        pos.x = Mathf.Clamp(pos.x, cc.m_LeftBorder.position.x, cc.m_RightBorder.position.x);
        pos.y = Mathf.Clamp(pos.y, cc.m_BottomBorder.position.y, cc.m_TopBorder.position.y);
        return pos;
    }

    // Length of the cubic Bezier curve through the four control points, summed over 20 chords.
    public static float bezLength3(Vector3[] p)
    {
        const int steps = 20;
        float length = 0f;
        Vector3 previous = p[0];
        for (int i = 1; i <= steps; i++)
        {
            float t = (float)i / steps;
            float u = 1f - t;
            Vector3 point = u * u * u * p[0] + 3f * u * u * t * p[1] + 3f * u * t * t * p[2] + t * t * t * p[3];
            length += (point - previous).magnitude;
            previous = point;
        }
        return length;
    }

    public static void Shuffle<T>(List<T> list)
    {
        for (int i = list.Count - 1; i > 0; i--)
        {
            int j = Random.Range(0, i + 1);
            T temp = list[i];
            list[i] = list[j];
            list[j] = temp;
        }
    }

    // Trailing zeros of a number: 5000 gives 3, 0 gives 0.
    public static int GetTotalZero(int number)
    {
        int zeros = 0;
        while (number != 0 && number % 10 == 0)
        {
            zeros++;
            number /= 10;
        }
        return zeros;
    }

    // Seconds left as HH:MM:SS (hours may pass 24); negative time shows 00:00:00.
    public static string GetTextCoolDown(double seconds)
    {
        int total = seconds > 0 ? (int)seconds : 0;
        return string.Format("{0:00}:{1:00}:{2:00}", total / 3600, (total % 3600) / 60, total % 60);
    }

    // The friends of a graph "me" answer: the list under friends.data, empty when there is none.
    public static List<object> DeserializeJSONFriends(string response)
    {
        Dictionary<string, object> me = Json.Deserialize(response) as Dictionary<string, object>;
        object friends;
        if (me != null && me.TryGetValue("friends", out friends))
        {
            Dictionary<string, object> friendsDict = friends as Dictionary<string, object>;
            object data;
            if (friendsDict != null && friendsDict.TryGetValue("data", out data))
            {
                return (List<object>)data;
            }
        }
        return new List<object>();
    }
}
