// Stand-in for the engine's small services (UnityEngine): WWW that fails at once without any network, Handheld, SystemInfo, GUILayout, and the UnityEngine.Rendering namespace that a script imports.
namespace UnityEngine
{
    public class WWW : CustomYieldInstruction
    {
        public WWW(string url)
        {
            this.url = url;
        }

        public string url { get; private set; }
        public bool isDone { get { return true; } }
        public string error { get { return "Network is not available"; } }
        public string text { get { return ""; } }
        public Texture2D texture { get { return new Texture2D(8, 8); } }

        public override bool keepWaiting
        {
            get { return false; }
        }
    }

    public static class Handheld
    {
        public static void Vibrate()
        {
        }
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier
        {
            get { return "local-device-0001"; }
        }
    }

    public static class GUILayout
    {
        public static void Label(string text)
        {
        }
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode
    {
        Off = 0,
        On = 1
    }
}
