// Stand-in for Unity (engine core): the frame loop the host drives (fixed steps, Start, Update, coroutines, ...).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        sealed class InvokeEntry
        {
            public MonoBehaviour target;
            public string method;
            public float due;
            public float rate;
            public bool cancelled;
        }

        static readonly List<MonoBehaviour> _behaviours = new List<MonoBehaviour>();
        static MonoBehaviour[] _sorted = new MonoBehaviour[0];
        static bool _dirty;
        static int _sequence;
        static readonly List<MonoBehaviour> _pendingStart = new List<MonoBehaviour>();
        static readonly List<Coroutine> _coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> _invokes = new List<InvokeEntry>();
        static readonly List<(Object obj, float due)> _destroys = new List<(Object, float)>();
        static float _fixedAccumulator;
        internal static int fixedStepCount;

        public static event Action onUpdate;
        public static int exceptionCount { get; private set; }
        public static Exception lastException { get; private set; }

        public static void RunFrame(float dt = 1f / 60f)
        {
            Input.BeginFrame();
            Time.frameCount++;
            Time._unscaledDeltaTime = dt;
            Time._unscaledTime += dt;
            Time._deltaTime = dt * Time.timeScale;
            Time._time += Time._deltaTime;

            RunStarts();
            RunFixedSteps();
            RunStarts();
            MonoBehaviour[] all = Sorted();
            foreach (MonoBehaviour mb in all)
            {
                if (mb._update != null && mb._started && mb._live)
                {
                    Call(mb._update);
                }
            }
            RunCoroutines(Coroutine.Wait.Frame);
            RunInvokes();
            try
            {
                onUpdate?.Invoke();
            }
            catch (Exception e)
            {
                Report(e);
            }
            Animator.TickAll(Time._deltaTime);
            foreach (MonoBehaviour mb in all)
            {
                if (mb._lateUpdate != null && mb._started && mb._live)
                {
                    Call(mb._lateUpdate);
                }
            }
            RunCoroutines(Coroutine.Wait.EndOfFrame);
            RunDestroys();
            SceneManagement.SceneManager.ApplyPending();
        }

        public static void Run(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds * 60f - 1e-3f);
            for (int i = 0; i < frames && !Application.isQuitting; i++)
            {
                RunFrame(1f / 60f);
            }
        }

        public static void Reset()
        {
            foreach (GameObject go in GameObject._all.ToArray())
            {
                if (!go._destroyed && go._transform._parent is null)
                {
                    go.DestroyNow();
                }
            }
            _behaviours.Clear();
            _sorted = new MonoBehaviour[0];
            _dirty = false;
            _pendingStart.Clear();
            _coroutines.Clear();
            _invokes.Clear();
            _destroys.Clear();
            _fixedAccumulator = 0f;
            fixedStepCount = 0;
            exceptionCount = 0;
            lastException = null;
            Time.ResetAll();
            Input.ResetAll();
            Application.isQuitting = false;
            SceneManagement.SceneManager.ResetAll();
        }

        internal static void Report(Exception e)
        {
            if (e is TargetInvocationException && e.InnerException != null)
            {
                e = e.InnerException;
            }
            exceptionCount++;
            lastException = e;
            Debug.LogException(e);
        }

        static void Call(Action a)
        {
            try
            {
                a();
            }
            catch (Exception e)
            {
                Report(e);
            }
        }

        // Behaviours

        internal static void Register(MonoBehaviour mb)
        {
            Type type = mb.GetType();
            DefaultExecutionOrder order = (DefaultExecutionOrder)Attribute.GetCustomAttribute(type, typeof(DefaultExecutionOrder), true);
            mb._order = order?.order ?? 0;
            mb._sequence = _sequence++;
            mb._update = Messages.MakeAction(mb, "Update");
            mb._fixedUpdate = Messages.MakeAction(mb, "FixedUpdate");
            mb._lateUpdate = Messages.MakeAction(mb, "LateUpdate");
            _behaviours.Add(mb);
            _dirty = true;
        }

        internal static void QueueStart(MonoBehaviour mb)
        {
            _pendingStart.Add(mb);
        }

        static MonoBehaviour[] Sorted()
        {
            if (_dirty)
            {
                _behaviours.RemoveAll(b => b._destroyed);
                _behaviours.Sort((a, b) => a._order != b._order ? a._order.CompareTo(b._order) : a._sequence.CompareTo(b._sequence));
                _sorted = _behaviours.ToArray();
                _dirty = false;
            }
            return _sorted;
        }

        static void RunStarts()
        {
            if (_pendingStart.Count == 0)
            {
                return;
            }
            MonoBehaviour[] pending = _pendingStart.ToArray();
            _pendingStart.Clear();
            List<MonoBehaviour> ordered = new List<MonoBehaviour>(pending);
            ordered.Sort((a, b) => a._order != b._order ? a._order.CompareTo(b._order) : a._sequence.CompareTo(b._sequence));
            foreach (MonoBehaviour mb in ordered)
            {
                if (mb._destroyed || mb._started)
                {
                    continue;
                }
                if (!mb._live)
                {
                    continue;
                }
                mb._started = true;
                Messages.Call(mb, "Start");
            }
        }

        static void RunFixedSteps()
        {
            float step = Time.fixedDeltaTime;
            if (step <= 0f)
            {
                return;
            }
            _fixedAccumulator += Time._deltaTime;
            // Fixed steps repeat until the accumulator is used up, with no cap on how many run in
            // one frame, unlike Unity, which limits the time fed to fixed steps per frame by
            // Time.maximumDeltaTime.
            while (_fixedAccumulator >= step - 1e-5f)
            {
                _fixedAccumulator -= step;
                fixedStepCount++;
                Time._inFixedStep = true;
                Time._fixedTime += step;
                foreach (MonoBehaviour mb in Sorted())
                {
                    if (mb._fixedUpdate != null && mb._started && mb._live)
                    {
                        Call(mb._fixedUpdate);
                    }
                }
                // Coroutines waiting on the fixed step resume here, before Physics.Simulate,
                // whereas Unity resumes WaitForFixedUpdate after its internal physics update.
                RunCoroutines(Coroutine.Wait.Fixed);
                try
                {
                    Physics.Simulate(step);
                }
                catch (Exception e)
                {
                    Report(e);
                }
                Time._inFixedStep = false;
            }
        }

        // Coroutines

        internal static void AddCoroutine(Coroutine c)
        {
            _coroutines.Add(c);
        }

        static void RunCoroutines(Coroutine.Wait phase)
        {
            if (_coroutines.Count == 0)
            {
                return;
            }
            foreach (Coroutine c in _coroutines.ToArray())
            {
                if (c._done)
                {
                    continue;
                }
                if (c._owner._destroyed || !c._owner._gameObject.activeInHierarchy)
                {
                    c.Stop();
                    continue;
                }
                if (c.Ready(phase))
                {
                    c.Step();
                }
            }
            _coroutines.RemoveAll(c => c._done);
        }

        // Invoke

        internal static void AddInvoke(MonoBehaviour target, string method, float time, float rate)
        {
            _invokes.Add(new InvokeEntry { target = target, method = method, due = Time.time + time, rate = rate });
        }

        internal static void CancelInvokes(MonoBehaviour target, string method)
        {
            foreach (InvokeEntry e in _invokes)
            {
                if (e.target == target && (method == null || e.method == method))
                {
                    e.cancelled = true;
                }
            }
        }

        static void RunInvokes()
        {
            if (_invokes.Count == 0)
            {
                return;
            }
            foreach (InvokeEntry e in _invokes.ToArray())
            {
                if (e.cancelled || e.due > Time.time)
                {
                    continue;
                }
                if (e.target._destroyed)
                {
                    e.cancelled = true;
                    continue;
                }
                if (e.rate > 0f)
                {
                    e.due += e.rate;
                }
                else
                {
                    e.cancelled = true;
                }
                Messages.Call(e.target, e.method);
            }
            _invokes.RemoveAll(e => e.cancelled);
        }

        // Destroy

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            obj._destroyPending = true;
            _destroys.Add((obj, Time.time + Math.Max(0f, delay)));
        }

        static void RunDestroys()
        {
            if (_destroys.Count == 0)
            {
                return;
            }
            List<(Object, float)> later = new List<(Object, float)>();
            for (int i = 0; i < _destroys.Count; i++)
            {
                (Object obj, float due) = _destroys[i];
                if (obj._destroyed)
                {
                    continue;
                }
                if (due > Time.time + 1e-6f)
                {
                    later.Add(_destroys[i]);
                    continue;
                }
                try
                {
                    obj.DestroyNow();
                }
                catch (Exception e)
                {
                    Report(e);
                }
            }
            _destroys.Clear();
            _destroys.AddRange(later);
            _dirty = true;
        }
    }
}
