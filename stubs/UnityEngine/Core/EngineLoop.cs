// Stand-in for the engine's player loop and Time (UnityEngine): fixed 1/60 s frames run by the host.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static class EngineLoop
    {
        /// <summary>
        /// Every frame lasts exactly this long, whatever Application.targetFrameRate is set to.
        /// </summary>
        public const float FrameStep = 1f / 60f;

        internal sealed class InvokeEntry
        {
            public readonly MonoBehaviour Owner;
            public readonly string Method;
            public readonly float Rate;
            public double Due;
            public bool Cancelled;

            public InvokeEntry(MonoBehaviour owner, string method, float time, float rate)
            {
                Owner = owner;
                Method = method;
                Rate = rate;
                Due = Time.s_Time + time;
            }
        }

        internal static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        internal static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
        internal static List<MonoBehaviour> s_Deferred;
        static readonly List<KeyValuePair<Object, double>> s_Destroys = new List<KeyValuePair<Object, double>>();
        static double s_FixedAccum;

        public static event Action OnFrame;

        /// <summary>
        /// Frames advance only when the host calls these; unlike Unity's player loop, nothing runs
        /// on its own or waits for real time.
        /// </summary>
        public static void RunFrames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                RunFrame();
            }
        }

        public static void RunSeconds(float seconds)
        {
            RunFrames((int)Math.Round(seconds / FrameStep));
        }

        public static void ApplicationPause(bool paused)
        {
            BroadcastToAll(l => l.OnApplicationPause, new object[] { paused });
        }

        // Game code continues its tasks with a plain ContinueWith: running each frame as a task on
        // this scheduler makes those continuations run on the engine's thread, within the frame.
        sealed class MainThreadScheduler : TaskScheduler
        {
            readonly Queue<Task> m_Queue = new Queue<Task>();
            internal Thread m_Thread;

            protected override void QueueTask(Task task)
            {
                lock (m_Queue)
                {
                    m_Queue.Enqueue(task);
                }
            }

            protected override bool TryExecuteTaskInline(Task task, bool taskWasPreviouslyQueued)
            {
                return Thread.CurrentThread == m_Thread && !taskWasPreviouslyQueued && TryExecuteTask(task);
            }

            protected override IEnumerable<Task> GetScheduledTasks()
            {
                lock (m_Queue)
                {
                    return m_Queue.ToArray();
                }
            }

            internal void Pump()
            {
                m_Thread = Thread.CurrentThread;
                while (true)
                {
                    Task task;
                    lock (m_Queue)
                    {
                        if (m_Queue.Count == 0)
                        {
                            return;
                        }
                        task = m_Queue.Dequeue();
                    }
                    TryExecuteTask(task);
                }
            }
        }

        static readonly MainThreadScheduler s_Main = new MainThreadScheduler();

        // Runs an action (a host command) on the engine's thread, as frame code runs.
        public static void RunOnMainThread(Action action)
        {
            Task task = new Task(action);
            task.Start(s_Main);
            s_Main.Pump();
            task.GetAwaiter().GetResult();
        }

        public static void RunFrame()
        {
            RunOnMainThread(FrameBody);
        }

        static void FrameBody()
        {
            Time.BeginFrame(FrameStep);
            Input.BeginFrame();
            SceneManagement.SceneManager.Tick();
            RunStarts();

            s_FixedAccum += Time.deltaTime;
            while (s_FixedAccum >= Time.fixedDeltaTime - 1e-6 && Time.fixedDeltaTime > 0f)
            {
                s_FixedAccum -= Time.fixedDeltaTime;
                Time.s_FixedTime += Time.fixedDeltaTime;
                Time.s_InFixed = true;
                foreach (MonoBehaviour b in s_Behaviours.ToArray())
                {
                    if (b.m_FixedUpdate != null && b.m_Started && b.Ready)
                    {
                        Run(b.m_FixedUpdate);
                    }
                }
                Time.s_InFixed = false;
                ResumeCoroutines(Coroutine.Wait.FixedUpdate);
            }

            foreach (MonoBehaviour b in s_Behaviours.ToArray())
            {
                if (!b.Ready)
                {
                    continue;
                }
                if (!b.m_Started)
                {
                    b.RunStart();
                }
                if (b.m_Update != null && b.Ready)
                {
                    Run(b.m_Update);
                }
            }
            RunInvokes();
            ResumeCoroutines(Coroutine.Wait.NextFrame);
            foreach (MonoBehaviour b in s_Behaviours.ToArray())
            {
                if (b.m_LateUpdate != null && b.m_Started && b.Ready)
                {
                    Run(b.m_LateUpdate);
                }
            }
            ResumeCoroutines(Coroutine.Wait.EndOfFrame);
            if (OnFrame != null)
            {
                foreach (Delegate d in OnFrame.GetInvocationList())
                {
                    Run((Action)d);
                }
            }
            RunDestroys();
            Input.EndFrame();
            s_Behaviours.RemoveAll(b => b.m_Destroyed);
            s_Coroutines.RemoveAll(c => c.m_Done);
            s_Invokes.RemoveAll(e => e.Cancelled);
            GameObject.s_All.RemoveAll(g => g.m_Destroyed);
        }

        static void RunStarts()
        {
            foreach (MonoBehaviour b in s_Behaviours.ToArray())
            {
                if (!b.m_Started && b.Ready)
                {
                    b.RunStart();
                }
            }
        }

        static void ResumeCoroutines(Coroutine.Wait phase)
        {
            foreach (Coroutine c in s_Coroutines.ToArray())
            {
                if (c.m_Done)
                {
                    continue;
                }
                if (c.m_Owner.m_Destroyed || !c.m_Owner.m_GameObject.IsLiveActive)
                {
                    c.Stop();
                    continue;
                }
                if (c.IsReady(phase))
                {
                    c.Advance();
                }
            }
        }

        static void RunInvokes()
        {
            foreach (InvokeEntry e in s_Invokes.ToArray())
            {
                if (e.Cancelled)
                {
                    continue;
                }
                if (e.Owner.m_Destroyed)
                {
                    e.Cancelled = true;
                    continue;
                }
                if (Time.s_Time < e.Due - 1e-6)
                {
                    continue;
                }
                if (e.Rate > 0f)
                {
                    e.Due += e.Rate;
                }
                else
                {
                    e.Cancelled = true;
                }
                MethodInfo m = LifeMethods.FindByName(e.Owner.GetType(), e.Method);
                if (m == null || m.GetParameters().Length != 0)
                {
                    Debug.LogError("Trying to Invoke method: " + e.Owner.GetType().Name + "." + e.Method + " couldn't be called.");
                    continue;
                }
                Call(m, e.Owner, null);
            }
        }

        internal static void QueueDestroy(Object obj, float t)
        {
            s_Destroys.Add(new KeyValuePair<Object, double>(obj, Time.s_Time + Math.Max(0f, t)));
        }

        static void RunDestroys()
        {
            for (int i = 0; i < s_Destroys.Count; i++)
            {
                KeyValuePair<Object, double> d = s_Destroys[i];
                if (d.Value <= Time.s_Time + 1e-6)
                {
                    s_Destroys.RemoveAt(i--);
                    d.Key.DestroyNow();
                }
            }
        }

        internal static void RunDeferred(Action build)
        {
            List<MonoBehaviour> outer = s_Deferred;
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            s_Deferred = list;
            try
            {
                build();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            finally
            {
                s_Deferred = outer;
            }
            foreach (MonoBehaviour b in list)
            {
                b.WakeAndEnable();
            }
        }

        internal static void Run(Action a)
        {
            try
            {
                a();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        internal static object Call(MethodInfo m, object target, object[] args)
        {
            if (m == null)
            {
                return null;
            }
            try
            {
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }

        internal static void BroadcastToAll(Func<LifeMethods, MethodInfo> pick, object[] args)
        {
            foreach (MonoBehaviour b in s_Behaviours.ToArray())
            {
                if (!b.m_Destroyed)
                {
                    Call(pick(b.Life), b, args);
                }
            }
        }
    }

    public static class Time
    {
        internal static double s_Time;
        internal static double s_Unscaled;
        internal static double s_FixedTime;
        internal static double s_LevelLoad;
        internal static bool s_InFixed;
        static float s_Delta = EngineLoop.FrameStep;
        static float s_UnscaledDelta = EngineLoop.FrameStep;
        static float s_Scale = 1f;
        static float s_FixedDelta = 0.02f;

        /// <summary>
        /// Each frame adds exactly the given step of unscaled time, whatever real time has passed,
        /// whereas Unity measures each frame's duration.
        /// </summary>
        internal static void BeginFrame(float step)
        {
            frameCount++;
            s_UnscaledDelta = step;
            s_Delta = step * s_Scale;
            s_Time += s_Delta;
            s_Unscaled += step;
        }

        public static float time
        {
            get { return (float)(s_InFixed ? s_FixedTime : s_Time); }
        }

        public static float deltaTime
        {
            get { return s_InFixed ? s_FixedDelta : s_Delta; }
        }

        public static float unscaledDeltaTime
        {
            get { return s_UnscaledDelta; }
        }

        public static float unscaledTime
        {
            get { return (float)s_Unscaled; }
        }

        public static float realtimeSinceStartup
        {
            // Unlike Unity's wall clock, this is the same frame-stepped unscaled time as
            // unscaledTime.
            get { return (float)s_Unscaled; }
        }

        public static float fixedTime
        {
            get { return (float)s_FixedTime; }
        }

        public static float fixedDeltaTime
        {
            get { return s_FixedDelta; }
            set { s_FixedDelta = value; }
        }

        public static float timeScale
        {
            get { return s_Scale; }
            set { s_Scale = Math.Max(0f, value); }
        }

        public static float timeSinceLevelLoad
        {
            get { return (float)(s_Time - s_LevelLoad); }
        }

        public static int frameCount { get; private set; }
    }
}
