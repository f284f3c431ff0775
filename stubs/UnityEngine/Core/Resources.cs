// Stand-in for the engine's Resources and TextAsset (UnityEngine): text files from the program's Resources folder, blank named assets otherwise.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] m_Bytes;

        public TextAsset() : this("")
        {
        }

        public TextAsset(string text)
        {
            m_Bytes = Encoding.UTF8.GetBytes(text);
        }

        internal TextAsset(byte[] bytes, string name)
        {
            m_Bytes = bytes;
            this.name = name;
        }

        public byte[] bytes
        {
            get { return m_Bytes; }
        }

        public string text
        {
            get
            {
                int skip = m_Bytes.Length >= 3 && m_Bytes[0] == 0xEF && m_Bytes[1] == 0xBB && m_Bytes[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(m_Bytes, skip, m_Bytes.Length - skip);
            }
        }

        public override string ToString()
        {
            return text;
        }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static Object Load(string path, Type type)
        {
            string key = type.FullName + ":" + path;
            Object o;
            if (s_Cache.TryGetValue(key, out o) && o != null)
            {
                return o;
            }
            o = Create(path, type);
            if (o != null)
            {
                s_Cache[key] = o;
            }
            return o;
        }

        static Object Create(string path, Type type)
        {
            string name = Path.GetFileName(path);
            // Untyped Load asks for Object, which TextAsset is assignable to, so it finds only
            // text files, where Unity returns whatever asset lies at the path.
            if (type.IsAssignableFrom(typeof(TextAsset)))
            {
                string file = FindFile(path);
                return file == null ? null : new TextAsset(File.ReadAllBytes(file), name);
            }
            // For GameObject, Component and other non-abstract types this stub returns a new blank
            // object named after the path's last part; Unity's Load returns null when no asset
            // lies at the path.
            if (type == typeof(GameObject))
            {
                GameObject listed = SceneBuilder.PrefabTable == null ? null : SceneBuilder.PrefabTable(path);
                return listed ?? SceneBuilder.CreatePrefab(name);
            }
            if (typeof(Component).IsAssignableFrom(type))
            {
                return type.IsAbstract ? null : SceneBuilder.CreatePrefab(name, type).GetComponent(type);
            }
            if (type.IsAbstract)
            {
                return null;
            }
            Object asset = (Object)Activator.CreateInstance(type, true);
            asset.name = name;
            return asset;
        }

        static string FindFile(string path)
        {
            string full = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            string dir = Path.GetDirectoryName(full);
            if (!Directory.Exists(dir))
            {
                return null;
            }
            string[] files = Directory.GetFiles(dir, Path.GetFileName(full) + ".*");
            Array.Sort(files, StringComparer.Ordinal);
            foreach (string f in files)
            {
                if (!f.EndsWith(".meta") && Path.GetFileNameWithoutExtension(f) == Path.GetFileName(full))
                {
                    return f;
                }
            }
            return null;
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            // Nothing is unloaded here, and the operation is already complete when returned; in
            // Unity it frees unused assets and finishes later.
            AsyncOperation op = new AsyncOperation();
            op.Complete();
            return op;
        }
    }
}
