// Stand-in for the engine's object copying behind Instantiate (UnityEngine): copies a GameObject tree and its serialized fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();
        static readonly MethodInfo s_MemberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
        const int MaxDepth = 10;

        internal static Object Clone(Object original, Transform parent, bool worldStays, Vector3? position, Quaternion? rotation)
        {
            if (original == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject src = original as GameObject;
            if (src == null && original is Component)
            {
                src = ((Component)original).gameObject;
            }
            if (src == null)
            {
                // Objects that are neither GameObjects nor components get a shallow
                // member-by-member copy here, so reference fields stay shared with the original;
                // Unity copies their serialized data instead.
                Object copy = (Object)s_MemberwiseClone.Invoke(original, null);
                copy.NewInstanceId();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            List<Component> sources = new List<Component>();
            GameObject root = CopyTree(src, null, map, sources);
            foreach (Component c in sources)
            {
                CopyFields(c, map[c], map);
            }
            root.name = src.name + "(Clone)";
            Transform rt = root.m_Transform;
            Transform st = src.m_Transform;
            if (position.HasValue)
            {
                rt.SetParent(parent, false);
                rt.position = position.Value;
                rt.rotation = rotation.Value;
            }
            else if (parent != null && !worldStays)
            {
                rt.SetParent(parent, false);
            }
            else
            {
                rt.SetParent(parent, false);
                rt.position = st.position;
                rt.rotation = st.rotation;
            }
            if (src.m_ActiveSelf)
            {
                root.SetActive(true);
            }
            return map[original];
        }

        static GameObject CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map, List<Component> sources)
        {
            GameObject go = new GameObject(src.name, parent == null ? false : src.m_ActiveSelf);
            go.tag = src.tag;
            go.layer = src.layer;
            map[src] = go;
            if (parent != null)
            {
                go.m_Transform.SetParent(parent, false);
            }
            Transform st = src.m_Transform;
            Transform t = go.m_Transform;
            if (st is RectTransform)
            {
                t = go.m_Transform.ReplaceWith(typeof(RectTransform));
                ((RectTransform)t).CopyRect((RectTransform)st);
            }
            t.m_LocalPosition = st.m_LocalPosition;
            t.m_LocalRotation = st.m_LocalRotation;
            t.m_LocalScale = st.m_LocalScale;
            map[st] = t;
            foreach (Component c in src.m_Components)
            {
                if (c is Transform)
                {
                    continue;
                }
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                go.AttachClone(copy);
                map[c] = copy;
                sources.Add(c);
            }
            foreach (Transform child in st.m_Children)
            {
                CopyTree(child.m_GameObject, t, map, sources);
            }
            return go;
        }

        static void CopyFields(Component src, Object dst, Dictionary<Object, Object> map)
        {
            for (Type t = src.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                CopyDeclared(t, src, dst, map, 0);
            }
            if (src is Behaviour)
            {
                ((Behaviour)dst).m_Enabled = ((Behaviour)src).m_Enabled;
            }
        }

        static void CopyDeclared(Type t, object src, object dst, Dictionary<Object, Object> map, int depth)
        {
            foreach (FieldInfo f in Fields(t))
            {
                object v;
                if (TryCopy(f.GetValue(src), f.FieldType, map, depth, out v))
                {
                    f.SetValue(dst, v);
                }
            }
        }

        internal static bool IsEngineType(Type t)
        {
            return t.Assembly == typeof(Object).Assembly;
        }

        static FieldInfo[] Fields(Type t)
        {
            FieldInfo[] fields;
            if (!s_Fields.TryGetValue(t, out fields))
            {
                List<FieldInfo> list = new List<FieldInfo>();
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || (f.Attributes & FieldAttributes.NotSerialized) != 0)
                    {
                        continue;
                    }
                    if (IsEngineType(t) || f.IsPublic || f.IsDefined(typeof(SerializeField), true))
                    {
                        list.Add(f);
                    }
                }
                fields = list.ToArray();
                s_Fields[t] = fields;
            }
            return fields;
        }

        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in Fields(t))
                {
                    if (f.IsPublic || f.IsDefined(typeof(SerializeField), true))
                    {
                        yield return f;
                    }
                }
            }
        }

        static bool IsSerializableClass(Type t)
        {
            return t.IsClass && !t.IsAbstract && (t.Attributes & TypeAttributes.Serializable) != 0
                && !typeof(Delegate).IsAssignableFrom(t) && t.Assembly != typeof(object).Assembly;
        }

        static bool CanCopy(Type t)
        {
            if (typeof(Object).IsAssignableFrom(t) || t.IsValueType || t == typeof(string) || IsSerializableClass(t))
            {
                return true;
            }
            if (t.IsArray)
            {
                return t.GetArrayRank() == 1 && CanCopy(t.GetElementType());
            }
            return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) && CanCopy(t.GetGenericArguments()[0]);
        }

        static bool TryCopy(object v, Type type, Dictionary<Object, Object> map, int depth, out object result)
        {
            result = v;
            if (!CanCopy(type))
            {
                return false;
            }
            // A null reference stays null and any value type is copied whole, even a struct
            // without [Serializable]; Unity's serializer leaves such structs at their defaults and
            // fills null serializable class fields with new instances.
            if (v == null || type.IsValueType || type == typeof(string))
            {
                return true;
            }
            if (v is Object)
            {
                Object mapped;
                if (map.TryGetValue((Object)v, out mapped))
                {
                    result = mapped;
                }
                return true;
            }
            if (depth >= MaxDepth)
            {
                return false;
            }
            if (type.IsArray)
            {
                Type e = type.GetElementType();
                Array src = (Array)v;
                Array dst = Array.CreateInstance(e, src.Length);
                for (int i = 0; i < src.Length; i++)
                {
                    object item;
                    TryCopy(src.GetValue(i), e, map, depth + 1, out item);
                    dst.SetValue(item, i);
                }
                result = dst;
                return true;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type e = type.GetGenericArguments()[0];
                IList dst = (IList)Activator.CreateInstance(type);
                foreach (object o in (IList)v)
                {
                    object item;
                    TryCopy(o, e, map, depth + 1, out item);
                    dst.Add(item);
                }
                result = dst;
                return true;
            }
            // The copy takes the object's runtime type, whereas Unity's serializer, without
            // [SerializeReference], rebuilds such a field as its declared type.
            Type actual = v.GetType();
            object copy = actual.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(actual, true) : RuntimeHelpers.GetUninitializedObject(actual);
            for (Type t = actual; t != null && t != typeof(object); t = t.BaseType)
            {
                CopyDeclared(t, v, copy, map, depth + 1);
            }
            result = copy;
            return true;
        }
    }
}
