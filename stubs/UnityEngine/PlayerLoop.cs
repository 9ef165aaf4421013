// Stand-in for Unity's player loop: the frame loop that only the start (player/) and the tests
// call. Each Update() runs one frame on a simulated clock that advances by a fixed step, calling
// Start, FixedUpdate (once a frame), the 2D bodies' moves, Update, coroutines, Invoke, LateUpdate and the end-of-frame destroys in Unity's order.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        public static float FrameStep = 1f / 30f;

        static readonly HashSet<MonoBehaviour> _awakened = new HashSet<MonoBehaviour>();
        static readonly List<MonoBehaviour> _toStart = new List<MonoBehaviour>();
        static readonly List<Coroutine> _coroutines = new List<Coroutine>();
        static readonly List<Invocation> _invokes = new List<Invocation>();
        static readonly List<KeyValuePair<float, Action>> _scheduled = new List<KeyValuePair<float, Action>>();
        static readonly List<Object> _destroyQueue = new List<Object>();
        static readonly Queue<Action> _mainThread = new Queue<Action>();
        static readonly Dictionary<string, MethodInfo> _methods = new Dictionary<string, MethodInfo>();

        class Invocation
        {
            public MonoBehaviour Target;
            public string Method;
            public float Due;
            public float Repeat;
        }

        /// <summary>Runs one frame and advances the clock.</summary>
        public static void Update()
        {
            lock (_mainThread) while (_mainThread.Count > 0) _mainThread.Dequeue()();
            foreach (MonoBehaviour mb in _toStart.ToArray())
            {
                if (!mb || !mb.isActiveAndEnabled) continue;
                _toStart.Remove(mb);
                CallMessage(mb, "Start", null);
            }
            foreach (MonoBehaviour mb in Live()) CallMessage(mb, "FixedUpdate", null);
            // the physics step, plainly: a 2D body moves its object by its velocity (no forces, no collisions)
            foreach (Rigidbody2D body in GameObject.All.ToArray().Where(g => g.activeInHierarchy).SelectMany(g => g.Components.OfType<Rigidbody2D>().ToArray()))
                body.transform.position += new Vector3(body.velocity.x, body.velocity.y, 0f) * Time.deltaTime;
            foreach (MonoBehaviour mb in Live()) CallMessage(mb, "Update", null);
            foreach (KeyValuePair<float, Action> s in _scheduled.Where(s => s.Key <= Time.time).ToArray())
            {
                _scheduled.Remove(s);
                s.Value();
            }
            foreach (Invocation inv in _invokes.Where(i => i.Due <= Time.time).ToArray())
            {
                if (inv.Repeat >= 0f) inv.Due += Mathf.Max(inv.Repeat, FrameStep);
                else _invokes.Remove(inv);
                if (inv.Target) CallMessage(inv.Target, inv.Method, null);
            }
            StepCoroutines(false);
            foreach (MonoBehaviour mb in Live()) CallMessage(mb, "LateUpdate", null);
            StepCoroutines(true);
            foreach (Object o in _destroyQueue.ToArray()) Object.DestroyNow(o);
            _destroyQueue.Clear();
            Time.Advance(FrameStep);
        }

        /// <summary>Runs frames until the condition holds or the frame count runs out; true when it held.</summary>
        public static bool RunUntil(Func<bool> condition, int maxFrames)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (condition()) return true;
                Update();
            }
            return condition();
        }

        /// <summary>Hands an action from another thread to the next frame.</summary>
        public static void RunOnMainThread(Action action) { lock (_mainThread) _mainThread.Enqueue(action); }

        static IEnumerable<MonoBehaviour> Live()
        {
            return GameObject.All.ToArray().Where(g => g.activeInHierarchy).SelectMany(g => g.Components.OfType<MonoBehaviour>().ToArray())
                .Where(mb => mb.enabled && _awakened.Contains(mb) && !_toStart.Contains(mb));
        }

        internal static void Schedule(float time, Action action) { _scheduled.Add(new KeyValuePair<float, Action>(time, action)); }
        internal static void QueueDestroy(Object o) { if (!_destroyQueue.Contains(o)) _destroyQueue.Add(o); }

        internal static MethodInfo FindMethod(Type type, string name, int argCount)
        {
            string key = type.FullName + ":" + name + ":" + argCount;
            MethodInfo m;
            if (_methods.TryGetValue(key, out m)) return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == argCount);
            return _methods[key] = m;
        }

        internal static bool CallMessage(object target, string name, object value)
        {
            MethodInfo m = FindMethod(target.GetType(), name, 1);
            object[] args = new[] { value };
            if (m == null || (value == null && m.GetParameters()[0].ParameterType.IsValueType)
                || (value != null && !m.GetParameters()[0].ParameterType.IsInstanceOfType(value)))
            {
                m = FindMethod(target.GetType(), name, 0);
                args = null;
            }
            if (m == null) return false;
            try
            {
                object result = m.Invoke(target, args);
                if (result is IEnumerator routine && target is MonoBehaviour mb) StartCoroutine(mb, routine);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
            return true;
        }

        // a component added to an active object wakes at once: Awake, then OnEnable, then Start on the next frame
        internal static void Awaken(Component c)
        {
            if (c is MonoBehaviour mb && c.gameObject.activeInHierarchy && _awakened.Add(mb))
            {
                CallMessage(mb, "Awake", null);
                if (mb.enabled && mb) CallMessage(mb, "OnEnable", null);
                if (mb) _toStart.Add(mb);
            }
        }

        internal static void AwakenTree(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            foreach (Component c in go.Components.ToArray()) Awaken(c);
            foreach (Transform child in go.transform.Children.ToArray()) AwakenTree(child.gameObject);
        }

        internal static void ActiveChanged(GameObject go, bool active)
        {
            foreach (Component c in go.Components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null) continue;
                if (!_awakened.Contains(mb)) { if (active) Awaken(mb); continue; }
                if (!mb.enabled) continue;
                if (active)
                {
                    CallMessage(mb, "OnEnable", null);
                }
                else
                {
                    CallMessage(mb, "OnDisable", null);
                    StopCoroutine(mb, r => true);
                }
            }
            foreach (Transform child in go.transform.Children.ToArray())
                if (child.gameObject.activeSelf) ActiveChanged(child.gameObject, active);
        }

        internal static void EnabledChanged(MonoBehaviour mb, bool enabled)
        {
            if (!_awakened.Contains(mb)) return;
            CallMessage(mb, enabled ? "OnEnable" : "OnDisable", null);
        }

        internal static void Destroyed(MonoBehaviour mb, bool active)
        {
            if (_awakened.Remove(mb))
            {
                if (active && mb.enabled) CallMessage(mb, "OnDisable", null);
                CallMessage(mb, "OnDestroy", null);
            }
            _toStart.Remove(mb);
            StopCoroutine(mb, r => true);
            CancelInvoke(mb, null);
        }

        internal static void AddInvoke(MonoBehaviour mb, string method, float time, float repeat)
        {
            _invokes.Add(new Invocation { Target = mb, Method = method, Due = Time.time + time, Repeat = repeat });
        }
        internal static void CancelInvoke(MonoBehaviour mb, string method)
        {
            _invokes.RemoveAll(i => i.Target == mb && (method == null || i.Method == method));
        }
        internal static bool IsInvoking(MonoBehaviour mb, string method)
        {
            return _invokes.Any(i => i.Target == mb && i.Method == method);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine co = new Coroutine(owner, routine);
            _coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutine(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (Coroutine co in _coroutines.Where(c => c.Owner == owner && which(c)).ToArray())
            {
                co.Done = true;
                _coroutines.Remove(co);
            }
        }

        static void StepCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in _coroutines.ToArray())
            {
                if (co.Done) continue;
                if ((co.Waiting is WaitForEndOfFrame) != endOfFrame) continue;
                if (!Ready(co.Waiting)) continue;
                Step(co);
            }
        }

        static bool Ready(object waiting)
        {
            if (waiting == null) return true;
            if (waiting is WaitForSeconds w) return Time.time >= w.Until;
            if (waiting is WaitForSecondsRealtime wr) return Time.realtimeSinceStartup >= wr.Until;
            if (waiting is Coroutine c) return c.Done;
            if (waiting is AsyncOperation op) return op.isDone;
            // WaitForFixedUpdate has no case here, so it counts as ready at once. The coroutine
            // resumes in the same frame's pass after Update, unlike Unity, which resumes it after
            // the next FixedUpdate.
            return true;
        }

        static void Step(Coroutine co)
        {
            while (true)
            {
                if (!co.Owner) { Finish(co); return; }
                IEnumerator top = co.Stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish(co);
                    return;
                }
                if (co.Done) return;
                if (!more)
                {
                    co.Stack.Pop();
                    if (co.Stack.Count == 0) { Finish(co); return; }
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested) { co.Stack.Push(nested); continue; }
                if (current is WaitForSeconds ws) ws.Until = Time.time + ws.Seconds;
                if (current is WaitForSecondsRealtime wr) wr.Until = Time.realtimeSinceStartup + wr.Seconds;
                co.Waiting = current;
                return;
            }
        }

        static void Finish(Coroutine co)
        {
            co.Done = true;
            _coroutines.Remove(co);
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour Owner;
        internal readonly IEnumerator Routine;
        internal readonly Stack<IEnumerator> Stack = new Stack<IEnumerator>();
        internal string MethodName;
        internal object Waiting;
        internal bool Done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Owner = owner;
            Routine = routine;
            Stack.Push(routine);
            MethodName = routine.GetType().Name.TrimStart('<').Split('>')[0];
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float Seconds;
        internal float Until;
        public WaitForSeconds(float seconds) { Seconds = seconds; }
    }

    public class WaitForSecondsRealtime : YieldInstruction
    {
        internal readonly float Seconds;
        internal float Until;
        public WaitForSecondsRealtime(float time) { Seconds = time; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }
}
