// Stand-in for the engine's MonoBehaviour (UnityEngine): script life cycle by reflection, coroutines and Invoke.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool m_Awoken;
        internal bool m_Started;
        internal bool m_EnableCalled;
        LifeMethods m_Life;
        internal Action m_Update;
        internal Action m_LateUpdate;
        internal Action m_FixedUpdate;

        internal LifeMethods Life
        {
            get { return m_Life ?? (m_Life = LifeMethods.For(GetType())); }
        }

        internal bool Ready
        {
            get { return m_Enabled && !m_Destroyed && m_GameObject.IsLiveActive; }
        }

        internal void WakeAndEnable()
        {
            if (m_Destroyed || !m_GameObject.IsLiveActive)
            {
                return;
            }
            if (EngineLoop.s_Deferred != null)
            {
                if (!EngineLoop.s_Deferred.Contains(this))
                {
                    EngineLoop.s_Deferred.Add(this);
                }
                return;
            }
            if (!m_Awoken)
            {
                m_Awoken = true;
                LifeMethods life = Life;
                m_Update = Bind(life.Update);
                m_LateUpdate = Bind(life.LateUpdate);
                m_FixedUpdate = Bind(life.FixedUpdate);
                EngineLoop.s_Behaviours.Add(this);
                EngineLoop.Call(life.Awake, this, null);
                if (m_Destroyed || !m_GameObject.IsLiveActive)
                {
                    return;
                }
            }
            if (m_Enabled && !m_EnableCalled)
            {
                m_EnableCalled = true;
                EngineLoop.Call(Life.OnEnable, this, null);
            }
        }

        Action Bind(MethodInfo m)
        {
            return m == null ? null : (Action)m.CreateDelegate(typeof(Action), this);
        }

        internal void DisableCall()
        {
            if (!m_EnableCalled)
            {
                return;
            }
            m_EnableCalled = false;
            EngineLoop.Call(Life.OnDisable, this, null);
        }

        internal void RunStart()
        {
            m_Started = true;
            IEnumerator routine = EngineLoop.Call(Life.Start, this, null) as IEnumerator;
            if (routine != null && Ready)
            {
                StartCoroutine(routine);
            }
        }

        internal override void EnabledChanged()
        {
            if (m_Enabled)
            {
                WakeAndEnable();
            }
            else
            {
                DisableCall();
            }
        }

        internal override void DestroyComponent()
        {
            if (m_Destroyed)
            {
                return;
            }
            DisableCall();
            StopAllCoroutines();
            CancelInvoke();
            if (m_Awoken)
            {
                EngineLoop.Call(Life.OnDestroy, this, null);
            }
            m_Destroyed = true;
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null)
            {
                throw new NullReferenceException("routine is null");
            }
            if (m_GameObject == null || !m_GameObject.IsLiveActive || m_Destroyed)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine(this, routine, null);
            EngineLoop.s_Coroutines.Add(c);
            c.Advance();
            return c;
        }

        public Coroutine StartCoroutine(string methodName)
        {
            return StartCoroutine(methodName, null);
        }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo m = LifeMethods.FindByName(GetType(), methodName);
            if (m == null)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            IEnumerator routine = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value });
            Coroutine c = StartCoroutine(routine);
            if (c != null)
            {
                c.m_MethodName = methodName;
            }
            return c;
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine c in EngineLoop.s_Coroutines)
            {
                if (c.m_Owner == this && c.m_Routine == routine)
                {
                    c.Stop();
                }
            }
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null && routine.m_Owner == this)
            {
                routine.Stop();
            }
        }

        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine c in EngineLoop.s_Coroutines)
            {
                if (c.m_Owner == this && c.m_MethodName == methodName)
                {
                    c.Stop();
                }
            }
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in EngineLoop.s_Coroutines)
            {
                if (c.m_Owner == this)
                {
                    c.Stop();
                }
            }
        }

        public void Invoke(string methodName, float time)
        {
            EngineLoop.s_Invokes.Add(new EngineLoop.InvokeEntry(this, methodName, time, 0f));
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            // This stub logs an error and schedules nothing for any rate at or below zero. Unity
            // treats a rate of exactly zero as a single Invoke after the delay. It throws a
            // UnityException for a negative rate, or a rate too small to be zero, below its
            // 0.00001 limit.
            if (repeatRate <= 0f)
            {
                Debug.LogError("Invoke repeat rate has to be larger than 0.00001F)");
                return;
            }
            EngineLoop.s_Invokes.Add(new EngineLoop.InvokeEntry(this, methodName, time, repeatRate));
        }

        public void CancelInvoke()
        {
            CancelInvoke(null);
        }

        public void CancelInvoke(string methodName)
        {
            foreach (EngineLoop.InvokeEntry e in EngineLoop.s_Invokes)
            {
                if (e.Owner == this && (methodName == null || e.Method == methodName))
                {
                    e.Cancelled = true;
                }
            }
        }

        public bool IsInvoking()
        {
            return IsInvoking(null);
        }

        public bool IsInvoking(string methodName)
        {
            foreach (EngineLoop.InvokeEntry e in EngineLoop.s_Invokes)
            {
                if (!e.Cancelled && e.Owner == this && (methodName == null || e.Method == methodName))
                {
                    return true;
                }
            }
            return false;
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }
    }

    internal sealed class LifeMethods
    {
        static readonly Dictionary<Type, LifeMethods> s_Cache = new Dictionary<Type, LifeMethods>();
        public MethodInfo Awake, OnEnable, Start, Update, LateUpdate, FixedUpdate, OnDisable, OnDestroy;
        public MethodInfo OnApplicationQuit, OnApplicationPause;

        public static LifeMethods For(Type type)
        {
            LifeMethods l;
            if (!s_Cache.TryGetValue(type, out l))
            {
                l = new LifeMethods();
                l.Awake = Find(type, "Awake", Type.EmptyTypes);
                l.OnEnable = Find(type, "OnEnable", Type.EmptyTypes);
                l.Start = Find(type, "Start", Type.EmptyTypes);
                l.Update = Find(type, "Update", Type.EmptyTypes);
                l.LateUpdate = Find(type, "LateUpdate", Type.EmptyTypes);
                l.FixedUpdate = Find(type, "FixedUpdate", Type.EmptyTypes);
                l.OnDisable = Find(type, "OnDisable", Type.EmptyTypes);
                l.OnDestroy = Find(type, "OnDestroy", Type.EmptyTypes);
                l.OnApplicationQuit = Find(type, "OnApplicationQuit", Type.EmptyTypes);
                l.OnApplicationPause = Find(type, "OnApplicationPause", new[] { typeof(bool) });
                // An Update, LateUpdate or FixedUpdate that returns a value is dropped here
                // without any message, so it never runs; Unity does not call such a method either,
                // but it reports a script error for it.
                if (l.Update != null && l.Update.ReturnType != typeof(void))
                {
                    l.Update = null;
                }
                if (l.LateUpdate != null && l.LateUpdate.ReturnType != typeof(void))
                {
                    l.LateUpdate = null;
                }
                if (l.FixedUpdate != null && l.FixedUpdate.ReturnType != typeof(void))
                {
                    l.FixedUpdate = null;
                }
                s_Cache[type] = l;
            }
            return l;
        }

        static MethodInfo Find(Type type, string name, Type[] args)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                MethodInfo m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, args, null);
                if (m != null)
                {
                    return m;
                }
            }
            return null;
        }

        public static MethodInfo FindByName(Type type, string name)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && m.GetParameters().Length <= 1)
                    {
                        return m;
                    }
                }
            }
            return null;
        }
    }
}
