// Stand-in for the engine's scene management (UnityEngine.SceneManagement): scenes built from the host's scene table.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public struct Scene
    {
        readonly int m_Handle;

        internal Scene(int handle)
        {
            m_Handle = handle;
        }

        public string name
        {
            get { return SceneManager.Info(m_Handle) == null ? null : SceneManager.Info(m_Handle).Name; }
        }

        public int buildIndex
        {
            get { return SceneManager.Info(m_Handle) == null ? -1 : SceneManager.Info(m_Handle).BuildIndex; }
        }

        public bool isLoaded
        {
            get { return SceneManager.Info(m_Handle) != null && SceneManager.Info(m_Handle).Loaded; }
        }

        public bool IsValid()
        {
            return SceneManager.Info(m_Handle) != null;
        }

        public static bool operator ==(Scene a, Scene b)
        {
            return a.m_Handle == b.m_Handle;
        }

        public static bool operator !=(Scene a, Scene b)
        {
            return a.m_Handle != b.m_Handle;
        }

        public override bool Equals(object other)
        {
            return other is Scene && ((Scene)other).m_Handle == m_Handle;
        }

        public override int GetHashCode()
        {
            return m_Handle;
        }
    }

    public static class SceneManager
    {
        internal sealed class SceneInfo
        {
            public string Name;
            public int BuildIndex;
            public bool Loaded;
        }

        sealed class Load
        {
            public string Name;
            public LoadSceneMode Mode;
            public AsyncOperation Op;
            public int Steps;
        }

        internal const int DontDestroyHandle = -1;
        static readonly Dictionary<int, SceneInfo> s_Scenes = new Dictionary<int, SceneInfo>
        {
            { 1, new SceneInfo { Name = "", BuildIndex = -1, Loaded = true } },
            { DontDestroyHandle, new SceneInfo { Name = "DontDestroyOnLoad", BuildIndex = -1, Loaded = true } }
        };
        static readonly List<Load> s_Loads = new List<Load>();
        static int s_NextHandle = 2;
        static int s_Active = 1;
        internal static int ActiveHandle = 1;

        public static Dictionary<string, Action> SceneTable = new Dictionary<string, Action>();

        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene, Scene> activeSceneChanged;

        internal static SceneInfo Info(int handle)
        {
            SceneInfo info;
            // The handle that DontDestroyOnLoad objects carry has no info here. For their scene,
            // name is null, buildIndex is -1, and isLoaded and IsValid are false. In Unity that
            // scene reports the name DontDestroyOnLoad and is valid.
            return handle != DontDestroyHandle && s_Scenes.TryGetValue(handle, out info) ? info : null;
        }

        public static Scene GetActiveScene()
        {
            return new Scene(s_Active);
        }

        public static int BuildIndexOf(string name)
        {
            int i = 0;
            foreach (string key in SceneTable.Keys)
            {
                if (key == name)
                {
                    return i;
                }
                i++;
            }
            return -1;
        }

        static string NameOf(int buildIndex)
        {
            int i = 0;
            foreach (string key in SceneTable.Keys)
            {
                if (i++ == buildIndex)
                {
                    return key;
                }
            }
            return null;
        }

        public static void LoadScene(string sceneName)
        {
            LoadScene(sceneName, LoadSceneMode.Single);
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            Queue(sceneName, mode, true);
        }

        public static void LoadScene(int sceneBuildIndex)
        {
            LoadScene(NameOf(sceneBuildIndex), LoadSceneMode.Single);
        }

        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode)
        {
            LoadScene(NameOf(sceneBuildIndex), mode);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            return LoadSceneAsync(sceneName, LoadSceneMode.Single);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            return Queue(sceneName, mode, false);
        }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            return LoadSceneAsync(NameOf(sceneBuildIndex), LoadSceneMode.Single);
        }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode)
        {
            return LoadSceneAsync(NameOf(sceneBuildIndex), mode);
        }

        static AsyncOperation Queue(string sceneName, LoadSceneMode mode, bool immediate)
        {
            if (sceneName == null || !SceneTable.ContainsKey(sceneName))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return null;
            }
            Load load = new Load { Name = sceneName, Mode = mode, Op = new AsyncOperation(), Steps = immediate ? 3 : 0 };
            s_Loads.Add(load);
            return load.Op;
        }

        internal static void Tick()
        {
            foreach (Load load in s_Loads.ToArray())
            {
                // Progress here is counted by ticks, not measured. An async load moves to 0.3, 0.6
                // and then 0.9 over three ticks. A LoadScene call starts at three steps, so it
                // jumps straight to 0.9 and, once activation is allowed, switches on its first
                // tick. In Unity progress follows the real loading work.
                if (load.Op.m_Progress < 0.9f)
                {
                    load.Steps = Math.Min(3, load.Steps + 1);
                    load.Op.m_Progress = load.Steps >= 3 ? 0.9f : load.Steps * 0.3f;
                    if (load.Steps < 3 || !load.Op.m_Allow)
                    {
                        continue;
                    }
                }
                if (!load.Op.m_Allow)
                {
                    continue;
                }
                s_Loads.Remove(load);
                Switch(load);
            }
        }

        static void Switch(Load load)
        {
            Scene old = GetActiveScene();
            if (load.Mode == LoadSceneMode.Single)
            {
                foreach (GameObject go in GameObject.LiveObjects(true))
                {
                    if (go.m_Transform.m_Parent == null && go.m_Scene != DontDestroyHandle)
                    {
                        go.DestroyNow();
                    }
                }
                foreach (KeyValuePair<int, SceneInfo> kv in s_Scenes)
                {
                    if (kv.Key != DontDestroyHandle)
                    {
                        kv.Value.Loaded = false;
                    }
                }
            }
            int handle = s_NextHandle++;
            s_Scenes[handle] = new SceneInfo { Name = load.Name, BuildIndex = BuildIndexOf(load.Name), Loaded = true };
            Scene scene = new Scene(handle);
            int previous = ActiveHandle;
            ActiveHandle = handle;
            if (load.Mode == LoadSceneMode.Single)
            {
                s_Active = handle;
                Time.s_LevelLoad = Time.s_Time;
            }
            EngineLoop.RunDeferred(SceneTable[load.Name]);
            if (load.Mode == LoadSceneMode.Additive)
            {
                ActiveHandle = previous;
            }
            load.Op.Complete();
            Raise(sceneLoaded, d => ((Action<Scene, LoadSceneMode>)d)(scene, load.Mode));
            if (load.Mode == LoadSceneMode.Single)
            {
                Raise(activeSceneChanged, d => ((Action<Scene, Scene>)d)(old, scene));
            }
        }

        static void Raise(Delegate handlers, Action<Delegate> call)
        {
            if (handlers == null)
            {
                return;
            }
            foreach (Delegate d in handlers.GetInvocationList())
            {
                EngineLoop.Run(() => call(d));
            }
        }
    }
}
