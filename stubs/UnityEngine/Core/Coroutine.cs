// Stand-in for the engine's coroutines and yield instructions (UnityEngine): stepped by the frame loop.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal enum Wait
        {
            NextFrame,
            Seconds,
            FixedUpdate,
            EndOfFrame,
            Routine,
            Async
        }

        internal readonly MonoBehaviour m_Owner;
        internal readonly IEnumerator m_Routine;
        internal string m_MethodName;
        internal bool m_Done;
        internal Wait m_Wait;
        internal double m_Until;
        internal int m_Frame;
        internal object m_Target;
        readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            m_Owner = owner;
            m_Routine = routine;
            m_MethodName = methodName;
            m_Stack.Push(routine);
        }

        internal void Stop()
        {
            m_Done = true;
            m_Stack.Clear();
        }

        internal bool IsReady(Wait phase)
        {
            switch (m_Wait)
            {
                case Wait.NextFrame:
                    return phase == Wait.NextFrame && m_Frame < Time.frameCount;
                case Wait.Seconds:
                    return phase == Wait.NextFrame && m_Frame < Time.frameCount && Time.s_Time >= m_Until - 1e-6;
                case Wait.Routine:
                    return phase == Wait.NextFrame && ((Coroutine)m_Target).m_Done;
                case Wait.Async:
                    return phase == Wait.NextFrame && ((AsyncOperation)m_Target).isDone;
                default:
                    return phase == m_Wait;
            }
        }

        internal void Advance()
        {
            while (!m_Done)
            {
                if (m_Stack.Count == 0)
                {
                    m_Done = true;
                    foreach (Coroutine c in EngineLoop.s_Coroutines.ToArray())
                    {
                        if (!c.m_Done && c.m_Wait == Wait.Routine && c.m_Target == this)
                        {
                            c.Advance();
                        }
                    }
                    return;
                }
                IEnumerator top = m_Stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Stop();
                    return;
                }
                if (m_Done)
                {
                    return;
                }
                if (!moved)
                {
                    m_Stack.Pop();
                    continue;
                }
                object y = top.Current;
                m_Frame = Time.frameCount;
                m_Target = y;
                if (y is IEnumerator)
                {
                    m_Stack.Push((IEnumerator)y);
                    continue;
                }
                if (y is WaitForSeconds)
                {
                    m_Wait = Wait.Seconds;
                    m_Until = Time.s_Time + ((WaitForSeconds)y).m_Seconds;
                }
                else if (y is WaitForFixedUpdate)
                {
                    m_Wait = Wait.FixedUpdate;
                }
                else if (y is WaitForEndOfFrame)
                {
                    m_Wait = Wait.EndOfFrame;
                }
                else if (y is Coroutine)
                {
                    if (((Coroutine)y).m_Done)
                    {
                        continue;
                    }
                    m_Wait = Wait.Routine;
                }
                else if (y is AsyncOperation)
                {
                    if (((AsyncOperation)y).isDone)
                    {
                        continue;
                    }
                    m_Wait = Wait.Async;
                }
                else
                {
                    m_Wait = Wait.NextFrame;
                }
                return;
            }
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public virtual void Reset()
        {
        }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        double m_Until = -1;

        public WaitForSecondsRealtime(float time)
        {
            waitTime = time;
        }

        public float waitTime { get; set; }

        public override bool keepWaiting
        {
            get
            {
                if (m_Until < 0)
                {
                    // Realtime here is the unscaled frame clock, which advances one fixed step per
                    // frame rather than by wall-clock time as in Unity.
                    m_Until = Time.s_Unscaled + waitTime;
                }
                bool wait = Time.s_Unscaled < m_Until - 1e-6;
                if (!wait)
                {
                    m_Until = -1;
                }
                return wait;
            }
        }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;

        public WaitUntil(Func<bool> predicate)
        {
            m_Predicate = predicate;
        }

        public override bool keepWaiting
        {
            get { return !m_Predicate(); }
        }
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;

        public WaitWhile(Func<bool> predicate)
        {
            m_Predicate = predicate;
        }

        public override bool keepWaiting
        {
            get { return m_Predicate(); }
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal bool m_Done;
        internal float m_Progress;
        internal bool m_Allow = true;

        public bool isDone
        {
            get { return m_Done; }
        }

        public float progress
        {
            get { return m_Progress; }
        }

        public bool allowSceneActivation
        {
            get { return m_Allow; }
            set { m_Allow = value; }
        }

        public int priority { get; set; }

        /// <summary>
        /// A handler added after Complete has run is never called here, whereas Unity calls it at
        /// once.
        /// </summary>
        public event Action<AsyncOperation> completed;

        internal void Complete()
        {
            m_Progress = 1f;
            m_Done = true;
            if (completed != null)
            {
                completed(this);
            }
        }
    }
}
