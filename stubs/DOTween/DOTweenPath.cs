// Stand-in for DOTween's path component (DG.Tweening): waypoints relative to the object, sampled or tweened along.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public enum PathType
    {
        Linear,
        CatmullRom
    }

    public class DOTweenPath : MonoBehaviour
    {
        public List<Vector3> wps = new List<Vector3>();
        public float duration = 1f;
        public PathType pathType = PathType.CatmullRom;

        [System.NonSerialized]
        Tween tween;

        public Tween GetTween()
        {
            if (tween == null || !tween.active)
            {
                Transform target = transform;
                Vector3[] points = new Vector3[wps.Count + 1];
                points[0] = target.position;
                for (int i = 0; i < wps.Count; i++)
                {
                    points[i + 1] = points[0] + wps[i];
                }
                bool curved = pathType == PathType.CatmullRom;
                tween = DOTween.Add(target, duration, () => p => target.position = TweenExtensions.PathPoint(points, curved, p));
                tween.pathWps = points;
                tween.pathCurved = curved;
                tween.ease = Ease.Linear;
                // The path tween is built paused and only on request; DOTween's path component can
                // build its tween and play it by itself at start.
                tween.playing = false;
            }
            return tween;
        }
    }
}
