// Stand-in for the engine's scene and prefab loading (UnityEngine): builds objects from code and fills their serialized fields.
using System;
using System.Reflection;

namespace UnityEngine
{
    public static class SceneBuilder
    {
        public static Func<Component, FieldInfo, object> FieldHook;
        // The host's prefabs by path or pool name; null for a name it does not list.
        public static Func<string, GameObject> PrefabTable;
        // What FieldHook answers for a field that the scene leaves empty.
        public static readonly object Empty = new object();

        public static GameObject Create(string name, Transform parent, params Type[] components)
        {
            GameObject go = new GameObject(name, false);
            if (parent != null)
            {
                go.m_Transform.SetParent(parent, false);
            }
            AddAndFill(go, components);
            go.SetActive(true);
            return go;
        }

        public static GameObject CreatePrefab(string name, params Type[] components)
        {
            GameObject go = new GameObject(name, true);
            go.m_PrefabRoot = true;
            AddAndFill(go, components);
            return go;
        }

        static void AddAndFill(GameObject go, Type[] components)
        {
            foreach (Type t in components)
            {
                go.AddComponent(t);
            }
            foreach (Component c in go.m_Components.ToArray())
            {
                Fill(c);
            }
        }

        public static void Fill(Component c)
        {
            bool gameType = !Cloner.IsEngineType(c.GetType());
            foreach (FieldInfo f in Cloner.SerializedFields(c.GetType()))
            {
                if (f.FieldType.IsValueType)
                {
                    continue;
                }
                // A list the code starts empty is the scene's to fill, as the engine's serializer does.
                object current = f.GetValue(c);
                if (current != null && !(current is System.Collections.IList list && list.Count == 0))
                {
                    continue;
                }
                object v = FieldHook == null ? null : FieldHook(c, f);
                if (v == Empty)
                {
                    continue;
                }
                if (v == null && gameType)
                {
                    v = DefaultValue(c, f);
                }
                if (v != null)
                {
                    f.SetValue(c, v);
                }
            }
        }

        static object DefaultValue(Component owner, FieldInfo f)
        {
            Type t = f.FieldType;
            // The serializer leaves a string the scene does not set empty, not null.
            if (t == typeof(string))
            {
                return "";
            }
            // From here on, a reference field the scene leaves empty gets a new child GameObject,
            // a found or new component, or a new asset named after the field. The engine's
            // serializer leaves such an unassigned object reference null.
            if (t == typeof(GameObject))
            {
                return NewChild(owner, f.Name);
            }
            if (typeof(Component).IsAssignableFrom(t))
            {
                if (Cloner.IsEngineType(t))
                {
                    if (t.IsAbstract)
                    {
                        return null;
                    }
                    GameObject child = NewChild(owner, f.Name);
                    Component c = child.AddComponent(t);
                    Fill(c);
                    return c;
                }
                foreach (Object found in GameObject.FindAll(t, true))
                {
                    return found;
                }
                return t.IsAbstract ? null : Create(t.Name, null, t).GetComponent(t);
            }
            if (typeof(Object).IsAssignableFrom(t) && !t.IsAbstract)
            {
                Object asset = (Object)Activator.CreateInstance(t, true);
                asset.name = f.Name;
                return asset;
            }
            return null;
        }

        static GameObject NewChild(Component owner, string name)
        {
            GameObject child = new GameObject(name);
            child.m_Transform.SetParent(owner.transform, false);
            if (owner.transform is RectTransform)
            {
                child.AddComponent(typeof(RectTransform));
            }
            return child;
        }
    }
}
