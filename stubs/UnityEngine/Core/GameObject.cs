// Stand-in for the engine's GameObject (UnityEngine): named object with a transform, components, tag, layer and active state.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> s_All = new List<GameObject>();
        internal readonly List<Component> m_Components = new List<Component>();
        internal Transform m_Transform;
        internal bool m_ActiveSelf;
        internal bool m_PrefabRoot;
        internal int m_Scene;
        string m_Tag = "Untagged";

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, true)
        {
        }

        public GameObject(string name, params Type[] components) : this(name, true)
        {
            foreach (Type t in components)
            {
                AddComponent(t);
            }
        }

        internal GameObject(string name, bool active)
        {
            this.name = name;
            m_ActiveSelf = active;
            m_Scene = SceneManagement.SceneManager.ActiveHandle;
            Transform t = new Transform();
            t.m_GameObject = this;
            m_Transform = t;
            m_Components.Add(t);
            s_All.Add(this);
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public Transform transform
        {
            get { return m_Transform; }
        }

        public string tag
        {
            get { return m_Tag; }
            // Any string is stored here, even a tag that is not defined; Unity throws a
            // UnityException when a GameObject is given a tag that is not defined.
            set { m_Tag = value; }
        }

        /// <summary>
        /// Any int is stored here; Unity accepts only layers in the range 0 to 31 and reports an
        /// error for any other value.
        /// </summary>
        public int layer { get; set; }

        public bool activeSelf
        {
            get { return m_ActiveSelf; }
        }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = m_Transform; t != null; t = t.m_Parent)
                {
                    if (!t.m_GameObject.m_ActiveSelf)
                    {
                        return false;
                    }
                }
                return !m_Destroyed;
            }
        }

        internal bool IsPrefab
        {
            get { return m_Transform.RootTransform.m_GameObject.m_PrefabRoot; }
        }

        internal bool IsLiveActive
        {
            get { return !m_Destroyed && activeInHierarchy && !IsPrefab; }
        }

        public SceneManagement.Scene scene
        {
            get { return new SceneManagement.Scene(m_Transform.RootTransform.m_GameObject.m_Scene); }
        }

        public bool CompareTag(string tag)
        {
            // An undefined tag simply compares unequal in this stub, while Unity reports an error
            // for a tag that is not defined.
            return m_Tag == tag;
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value)
            {
                return;
            }
            bool was = activeInHierarchy;
            m_ActiveSelf = value;
            bool now = activeInHierarchy;
            if (was != now && !IsPrefab)
            {
                if (now)
                {
                    Activated(this);
                }
                else
                {
                    Deactivated(this);
                }
            }
        }

        internal static void Activated(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null)
                {
                    mb.WakeAndEnable();
                }
                Animator animator = c as Animator;
                if (animator != null && animator.enabled)
                {
                    animator.Play("");
                }
            }
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
            {
                if (child.m_GameObject.m_ActiveSelf && go.activeInHierarchy)
                {
                    Activated(child.m_GameObject);
                }
            }
        }

        internal static void Deactivated(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null)
                {
                    mb.DisableCall();
                    mb.StopAllCoroutines();
                }
            }
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
            {
                if (child.m_GameObject.m_ActiveSelf)
                {
                    Deactivated(child.m_GameObject);
                }
            }
        }

        internal override void DestroyNow()
        {
            if (m_Destroyed)
            {
                return;
            }
            if (activeInHierarchy && !IsPrefab)
            {
                Deactivated(this);
            }
            Transform parent = m_Transform.m_Parent;
            DestroyTree(this);
            if (parent != null)
            {
                parent.m_Children.Remove(m_Transform);
                m_Transform.m_Parent = null;
            }
        }

        static void DestroyTree(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                c.DestroyComponent();
            }
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
            {
                DestroyTree(child.m_GameObject);
            }
            go.m_Transform.m_Destroyed = true;
            go.m_Destroyed = true;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                return m_Transform.ReplaceWith(type);
            }
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                {
                    if (req != null && GetComponent(req) == null)
                    {
                        AddComponent(req);
                    }
                }
            }
            Component c = (Component)Activator.CreateInstance(type, true);
            c.m_GameObject = this;
            m_Components.Add(c);
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null && IsLiveActive)
            {
                mb.WakeAndEnable();
            }
            return c;
        }

        internal void AttachClone(Component c)
        {
            c.m_GameObject = this;
            m_Components.Add(c);
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_Components)
            {
                if (type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            GetComponents(list);
            return list.ToArray();
        }

        public void GetComponents<T>(List<T> results)
        {
            results.Clear();
            foreach (Component c in m_Components)
            {
                if (c is T)
                {
                    results.Add((T)(object)c);
                }
            }
        }

        public Component[] GetComponents(Type type)
        {
            return m_Components.FindAll(c => type.IsInstanceOfType(c)).ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        }

        public Component GetComponentInChildren(Type type)
        {
            return GetComponentInChildren(type, false);
        }

        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            List<Component> list = new List<Component>();
            Collect(this, type, includeInactive, list, true);
            return list.Count > 0 ? list[0] : null;
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<Component> list = new List<Component>();
            Collect(this, typeof(T), includeInactive, list, false);
            return list.ConvertAll(c => (T)(object)c).ToArray();
        }

        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results)
        {
            results.Clear();
            results.AddRange(GetComponentsInChildren<T>(includeInactive));
        }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            List<Component> list = new List<Component>();
            Collect(this, type, includeInactive, list, false);
            return list.ToArray();
        }

        static bool Collect(GameObject go, Type type, bool includeInactive, List<Component> list, bool firstOnly)
        {
            if (!includeInactive && !go.activeInHierarchy)
            {
                return false;
            }
            foreach (Component c in go.m_Components)
            {
                if (type.IsInstanceOfType(c))
                {
                    list.Add(c);
                    if (firstOnly)
                    {
                        return true;
                    }
                }
            }
            foreach (Transform child in go.m_Transform.m_Children)
            {
                if (Collect(child.m_GameObject, type, includeInactive, list, firstOnly))
                {
                    return true;
                }
            }
            return false;
        }

        public T GetComponentInParent<T>()
        {
            return GetComponentInParent<T>(false);
        }

        public T GetComponentInParent<T>(bool includeInactive)
        {
            return (T)(object)GetComponentInParent(typeof(T), includeInactive);
        }

        public Component GetComponentInParent(Type type, bool includeInactive = false)
        {
            Component[] all = GetComponentsInParent(type, includeInactive);
            return all.Length > 0 ? all[0] : null;
        }

        public T[] GetComponentsInParent<T>(bool includeInactive = false)
        {
            return Array.ConvertAll(GetComponentsInParent(typeof(T), includeInactive), c => (T)(object)c);
        }

        public Component[] GetComponentsInParent(Type type, bool includeInactive = false)
        {
            List<Component> list = new List<Component>();
            for (Transform t = m_Transform; t != null; t = t.m_Parent)
            {
                if (!includeInactive && !t.m_GameObject.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component c in t.m_GameObject.m_Components)
                {
                    if (type.IsInstanceOfType(c))
                    {
                        list.Add(c);
                    }
                }
            }
            return list.ToArray();
        }

        public void SendMessage(string methodName)
        {
            SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, object value)
        {
            SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            SendMessage(methodName, null, options);
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!Deliver(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        public void BroadcastMessage(string methodName)
        {
            BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver);
        }

        public void BroadcastMessage(string methodName, object parameter)
        {
            BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver);
        }

        public void BroadcastMessage(string methodName, SendMessageOptions options)
        {
            BroadcastMessage(methodName, null, options);
        }

        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            bool any = false;
            foreach (Component c in GetComponentsInChildren(typeof(MonoBehaviour)))
            {
                any |= Deliver(c, methodName, parameter);
            }
            if (!any && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
            }
        }

        static bool Deliver(GameObject go, string methodName, object value)
        {
            bool any = false;
            foreach (Component c in go.m_Components.ToArray())
            {
                any |= Deliver(c, methodName, value);
            }
            return any;
        }

        static bool Deliver(Component c, string methodName, object value)
        {
            if (!(c is MonoBehaviour))
            {
                return false;
            }
            for (Type t = c.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != methodName)
                    {
                        continue;
                    }
                    int n = m.GetParameters().Length;
                    if (n == 0 || n == 1)
                    {
                        EngineLoop.Call(m, c, n == 0 ? null : new[] { value });
                        return true;
                    }
                }
            }
            return false;
        }

        public static GameObject Find(string name)
        {
            string[] parts = name.TrimStart('/').Split('/');
            foreach (GameObject go in LiveObjects(false))
            {
                if (go.name != parts[0] || (name.StartsWith("/") && go.m_Transform.m_Parent != null))
                {
                    continue;
                }
                if (parts.Length == 1)
                {
                    return go;
                }
                Transform t = go.m_Transform.Find(string.Join("/", parts, 1, parts.Length - 1));
                if (t != null && t.m_GameObject.activeInHierarchy)
                {
                    return t.m_GameObject;
                }
            }
            return null;
        }

        public static GameObject FindWithTag(string tag)
        {
            return FindGameObjectWithTag(tag);
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            GameObject[] all = FindGameObjectsWithTag(tag);
            return all.Length > 0 ? all[0] : null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            // A tag that is not defined gives an empty array in this stub (and null from
            // FindGameObjectWithTag), whereas Unity throws a UnityException for an undefined tag.
            List<GameObject> list = new List<GameObject>();
            foreach (GameObject go in LiveObjects(false))
            {
                if (go.m_Tag == tag)
                {
                    list.Add(go);
                }
            }
            return list.ToArray();
        }

        internal static IEnumerable<GameObject> LiveObjects(bool includeInactive)
        {
            for (int i = 0; i < s_All.Count; i++)
            {
                GameObject go = s_All[i];
                if (!go.m_Destroyed && !go.IsPrefab && (includeInactive || go.activeInHierarchy))
                {
                    yield return go;
                }
            }
        }

        internal static IEnumerable<Object> FindAll(Type type, bool includeInactive)
        {
            foreach (GameObject go in LiveObjects(includeInactive))
            {
                if (type.IsAssignableFrom(typeof(GameObject)))
                {
                    yield return go;
                    continue;
                }
                foreach (Component c in go.m_Components.ToArray())
                {
                    if (type.IsInstanceOfType(c))
                    {
                        yield return c;
                    }
                }
            }
        }
    }

    public enum SendMessageOptions
    {
        RequireReceiver,
        DontRequireReceiver
    }
}
