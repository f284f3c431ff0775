// Stand-in for the engine's Input and KeyCode (UnityEngine): keys and mouse pressed by the host for one frame.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        static readonly HashSet<KeyCode> s_Pending = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_Down = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_Up = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; set; }

        public static void PressKey(KeyCode key)
        {
            s_Pending.Add(key);
        }

        public static void Tap()
        {
            s_Pending.Add(KeyCode.Mouse0);
        }

        public static void Tap(Vector3 position)
        {
            mousePosition = position;
            s_Pending.Add(KeyCode.Mouse0);
        }

        internal static void BeginFrame()
        {
            s_Up.Clear();
            s_Up.UnionWith(s_Held);
            s_Up.ExceptWith(s_Pending);
            s_Down.Clear();
            s_Down.UnionWith(s_Pending);
            s_Down.ExceptWith(s_Held);
            s_Held.Clear();
            s_Held.UnionWith(s_Pending);
            s_Pending.Clear();
        }

        internal static void EndFrame()
        {
            s_Down.Clear();
            s_Up.Clear();
        }

        public static bool GetKey(KeyCode key)
        {
            return s_Held.Contains(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return s_Down.Contains(key);
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return s_Up.Contains(key);
        }

        public static bool GetKey(string name)
        {
            return GetKey(Parse(name));
        }

        public static bool GetKeyDown(string name)
        {
            return GetKeyDown(Parse(name));
        }

        public static bool GetKeyUp(string name)
        {
            return GetKeyUp(Parse(name));
        }

        static KeyCode Parse(string name)
        {
            KeyCode k;
            // An unknown key name gives KeyCode.None here, so the GetKey, GetKeyDown and GetKeyUp
            // overloads that take a string return false; Unity throws an ArgumentException for a
            // key name it does not know.
            return Enum.TryParse(name.Replace(" ", ""), true, out k) ? k : KeyCode.None;
        }

        public static bool GetMouseButton(int button)
        {
            return GetKey(KeyCode.Mouse0 + button);
        }

        public static bool GetMouseButtonDown(int button)
        {
            return GetKeyDown(KeyCode.Mouse0 + button);
        }

        public static bool GetMouseButtonUp(int button)
        {
            return GetKeyUp(KeyCode.Mouse0 + button);
        }
    }

    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Return = 13,
        Escape = 27,
        Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        Mouse0 = 323, Mouse1, Mouse2
    }
}
