// Stand-in for the engine's Camera and Screen (UnityEngine): screen, viewport and world conversions from the camera's transform.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        private static readonly List<Camera> s_Cameras = new List<Camera>();

        public bool orthographic = true;
        public float orthographicSize = 5f;
        public float fieldOfView = 60f;
        public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
        public int cullingMask = -1;
        public float depth;
        public Rect rect = new Rect(0f, 0f, 1f, 1f);
        private float m_Aspect = -1f;

        public Camera()
        {
            s_Cameras.Add(this);
        }

        public static Camera main
        {
            get
            {
                Camera first = null;
                for (int i = s_Cameras.Count - 1; i >= 0; i--)
                {
                    if (s_Cameras[i] == null)
                    {
                        s_Cameras.RemoveAt(i);
                    }
                }
                foreach (Camera c in s_Cameras)
                {
                    if (!c.enabled || !c.gameObject.IsLiveActive)
                    {
                        continue;
                    }
                    if (c.CompareTag("MainCamera"))
                    {
                        return c;
                    }
                    // Without a tagged camera, this stub falls back to the first enabled camera on
                    // a live object; the engine returns null.
                    if (first == null)
                    {
                        first = c;
                    }
                }
                return first;
            }
        }

        public int pixelWidth
        {
            get { return (int)(Screen.width * rect.width); }
        }

        public int pixelHeight
        {
            get { return (int)(Screen.height * rect.height); }
        }

        public float aspect
        {
            get { return m_Aspect > 0f ? m_Aspect : (float)pixelWidth / Math.Max(1, pixelHeight); }
            set { m_Aspect = value; }
        }

        public void ResetAspect()
        {
            m_Aspect = -1f;
        }

        private float HalfHeight(float distance)
        {
            // For example, a perspective camera with a field of view of 60 degrees, at distance
            // 10, gives 10 × tan 30° ≈ 5.77.
            return orthographic ? orthographicSize : distance * (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float h = HalfHeight(position.z);
            Vector3 local = new Vector3((position.x - 0.5f) * 2f * h * aspect, (position.y - 0.5f) * 2f * h, position.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float h = HalfHeight(local.z);
            if (h == 0f)
            {
                return new Vector3(0.5f, 0.5f, local.z);
            }
            return new Vector3(local.x / (2f * h * aspect) + 0.5f, local.y / (2f * h) + 0.5f, local.z);
        }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            return new Vector3((position.x - rect.x * Screen.width) / pixelWidth, (position.y - rect.y * Screen.height) / pixelHeight, position.z);
        }

        public Vector3 ViewportToScreenPoint(Vector3 position)
        {
            return new Vector3(position.x * pixelWidth + rect.x * Screen.width, position.y * pixelHeight + rect.y * Screen.height, position.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return ViewportToWorldPoint(ScreenToViewportPoint(position));
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            return ViewportToScreenPoint(WorldToViewportPoint(position));
        }
    }

    public enum ScreenOrientation
    {
        Portrait = 1,
        PortraitUpsideDown = 2,
        LandscapeLeft = 3,
        LandscapeRight = 4,
        AutoRotation = 5,
        Landscape = 3
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        /// <summary>
        /// The size and dpi are fixed values here, and change only through SetResolution; the
        /// engine reports the device's display.
        /// </summary>
        public static int width { get; private set; } = 1080;
        public static int height { get; private set; } = 1920;
        public static float dpi { get; private set; } = 420f;
        public static ScreenOrientation orientation = ScreenOrientation.Portrait;
        public static int sleepTimeout = SleepTimeout.SystemSetting;

        /// <summary>
        /// The fullscreen argument is ignored here.
        /// </summary>
        public static void SetResolution(int newWidth, int newHeight, bool fullscreen)
        {
            width = newWidth;
            height = newHeight;
        }
    }
}
