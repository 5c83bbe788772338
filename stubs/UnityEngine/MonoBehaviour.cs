// Stand-in for the Unity engine (UnityEngine): MonoBehaviour, coroutines, Time and the frame loop the host drives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }
    public abstract class CustomYieldInstruction : IEnumerator
    {
        internal abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal object m_Wait;
        internal float m_WaitUntil;
        internal int m_StepFrame;
        internal bool m_Done;
        internal Coroutine() { }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        internal static float unscaledTime { get; set; }
        internal static int frameCount { get; set; }
        internal static void Reset() { time = deltaTime = unscaledTime = 0f; frameCount = 0; }
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool m_Awoken, m_Started, m_EnabledState, m_Dying;

        public Coroutine StartCoroutine(IEnumerator routine) => EngineHost.StartCoroutine(this, routine);
        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var m = EngineHost.FindMethod(GetType(), methodName);
            if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            var e = EngineHost.Call(this, m, value) as IEnumerator;
            return e == null ? null : EngineHost.StartCoroutine(this, e);
        }
        public void StopAllCoroutines() => EngineHost.StopCoroutines(this);

        public void Invoke(string methodName, float time) => EngineHost.AddInvoke(this, methodName, time, -1f);
        public void InvokeRepeating(string methodName, float time, float repeatRate) => EngineHost.AddInvoke(this, methodName, time, repeatRate);
        public void CancelInvoke(string methodName) => EngineHost.CancelInvokes(this, methodName);
    }

    /// <summary>The host's side of the engine stand-in: drives frames, loads scenes, holds prefabs.</summary>
    public static class EngineHost
    {
        internal sealed class InvokeEntry { public MonoBehaviour b; public string name; public float at, rate; public bool done; }

        internal static readonly List<GameObject> s_Objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        internal static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
        internal static readonly List<KeyValuePair<Object, float>> s_DestroyQueue = new List<KeyValuePair<Object, float>>();
        internal static readonly List<KeyValuePair<int, AsyncOperation>> s_PendingLoads = new List<KeyValuePair<int, AsyncOperation>>();
        internal static readonly Dictionary<string, GameObject> s_Prefabs = new Dictionary<string, GameObject>(StringComparer.OrdinalIgnoreCase);
        internal static bool s_InStep;
        /// <summary>Tests may set this to rethrow exceptions from game callbacks instead of logging them.</summary>
        internal static bool s_Rethrow;

        /// <summary>Called by SceneManager.LoadScene/LoadSceneAsync with the scene index, after the old scene is destroyed.</summary>
        public static Action<int> BuildScene;
        /// <summary>-1 until a scene is loaded.</summary>
        public static int LastLoadedScene = -1;

        // ---------------- host API ----------------

        /// <summary>Destroys every scene object now (prefabs stay), clears time, input, invokes, coroutines and pending loads.</summary>
        public static void Reset()
        {
            s_DestroyQueue.Clear();
            s_PendingLoads.Clear();
            foreach (var g in s_Objects.ToArray())
                if (!g.m_Destroyed && g.m_Transform.m_Parent == null && !g.m_Prefab) DestroyGameObject(g);
            Compact();
            s_Coroutines.Clear();
            s_Invokes.Clear();
            s_DestroyQueue.Clear();
            s_PendingLoads.Clear();
            Physics.s_Contacts.Clear();
            Input.Reset();
            Time.Reset();
            Application.Reset();
            Resources.s_Cache.Clear();
            PlayerPrefs.Unload();
            LastLoadedScene = -1;
            s_InStep = false;
        }

        public static void ClearPrefabs()
        {
            foreach (var p in s_Prefabs.Values) if (!p.m_Destroyed) DestroyGameObject(p);
            s_Prefabs.Clear();
            Compact();
        }

        /// <summary>What Resources.Load(path) returns for a GameObject. The prefab leaves the scene (no Update, not found).</summary>
        public static void RegisterPrefab(string path, GameObject prefab)
        {
            prefab.m_Prefab = true;
            if (prefab.m_Transform.m_Parent != null) prefab.m_Transform.SetParent(null, false);
            RefreshTree(prefab);
            s_Prefabs[path] = prefab;
        }

        /// <summary>One frame: time, Start, FixedUpdate, Update, invokes, coroutines, LateUpdate, triggers, OnGUI, end-of-frame coroutines, destroys, scene loads.</summary>
        public static void Step(float deltaTime = 1f / 30f)
        {
            if (s_InStep) throw new InvalidOperationException("EngineHost.Step called inside a frame");
            s_InStep = true;
            try
            {
                Time.frameCount++;
                Time.deltaTime = deltaTime;
                Time.time += Time.deltaTime;
                Time.unscaledTime += deltaTime;

                RunStarts();
                // FixedUpdate runs exactly once per Step and sees the frame's deltaTime; Unity
                // runs it zero or more times per frame on a fixed timestep, with Time.deltaTime
                // reporting fixedDeltaTime inside it.
                CallAll("FixedUpdate");
                CallAll("Update");
                RunInvokes();
                RunCoroutines(false);
                CallAll("LateUpdate");
                // Physics runs after LateUpdate here; in Unity the physics step and its trigger
                // and collision messages run inside the fixed-timestep loop, before Update.
                Physics.Step();
                // OnGUI is called once per frame here; Unity calls it at least twice per frame,
                // for the layout and repaint events, plus once per input event.
                CallAll("OnGUI");
                CallOnPostRender();
                RunCoroutines(true);
                RunDestroyQueue();
                RunPendingLoads();
                Input.EndFrame();
                Compact();
            }
            finally { s_InStep = false; }
        }

        public static void Run(float seconds, float deltaTime = 1f / 30f)
        {
            float end = Time.unscaledTime + seconds - deltaTime * 0.01f;
            while (Time.unscaledTime < end) Step(deltaTime);
        }

        public static bool RunUntil(Func<bool> done, float maxSeconds, float deltaTime = 1f / 30f)
        {
            float end = Time.unscaledTime + maxSeconds - deltaTime * 0.01f;
            while (!done())
            {
                if (Time.unscaledTime >= end) return false;
                Step(deltaTime);
            }
            return true;
        }

        /// <summary>The app goes to the background (true) or comes back (false): OnApplicationFocus(!paused)
        /// and OnApplicationPause(paused) on the live behaviours.</summary>
        public static void SetApplicationPause(bool paused)
        {
            foreach (var b in s_Behaviours.ToArray())
                if (!b.m_Destroyed && b.m_Awoken) { SendTo(b, "OnApplicationFocus", !paused); SendTo(b, "OnApplicationPause", paused); }
        }

        // ---------------- life cycle ----------------

        internal static IEnumerable<GameObject> LiveObjects()
        {
            for (int i = 0; i < s_Objects.Count; i++) { var g = s_Objects[i]; if (!g.m_Destroyed && g.Live) yield return g; }
        }

        /// <summary>The objects of the type, in an array of that type.</summary>
        internal static Object[] FindObjects(Type type, bool all)
        {
            var list = new List<Object>();
            foreach (var g in s_Objects.ToArray())
            {
                if (g.m_Destroyed || (!all && !g.LiveActive)) continue;
                if (type.IsInstanceOfType(g)) list.Add(g);
                foreach (var c in g.m_Components) if (!c.m_Destroyed && type.IsInstanceOfType(c)) list.Add(c);
            }
            foreach (var a in Resources.s_Cache.Values) if (Object.Alive(a) && !(a is GameObject) && type.IsInstanceOfType(a)) list.Add(a);
            var array = (Object[])Array.CreateInstance(type, list.Count);
            list.CopyTo(array);
            return array;
        }

        /// <summary>Brings a behaviour's Awake/OnEnable/OnDisable in line with its object's state.</summary>
        internal static void Refresh(MonoBehaviour b)
        {
            if (b.m_Destroyed || b.m_GameObject == null) return;
            var go = b.m_GameObject;
            bool active = go.LiveActive && !b.m_Dying;
            if (active && !b.m_Awoken)
            {
                b.m_Awoken = true;
                Call(b, "Awake");
                if (b.m_Destroyed) return;
                active = go.LiveActive && !b.m_Dying;
            }
            bool should = active && b.m_Enabled;
            if (should && !b.m_EnabledState) { b.m_EnabledState = true; Call(b, "OnEnable"); }
            else if (!should && b.m_EnabledState) { b.m_EnabledState = false; Call(b, "OnDisable"); }
            if (!go.LiveActive || b.m_Dying) StopCoroutines(b);
        }

        internal static void RefreshTree(GameObject root)
        {
            var gos = new List<GameObject> { root };
            foreach (var t in root.m_Transform.Descendants()) gos.Add(t.m_GameObject);
            foreach (var g in gos)
                foreach (var c in g.m_Components.ToArray())
                    if (c is MonoBehaviour mb) Refresh(mb);
        }

        static void RunStarts()
        {
            for (int pass = 0; pass < 10; pass++)
            {
                bool any = false;
                foreach (var b in s_Behaviours.ToArray())
                {
                    if (b.m_Destroyed || b.m_Started || !b.m_EnabledState) continue;
                    b.m_Started = true; any = true;
                    var m = FindMethod(b.GetType(), "Start");
                    if (m == null) continue;
                    if (Call(b, m, null) is IEnumerator e && !b.m_Destroyed) StartCoroutine(b, e);
                }
                if (!any) break;
            }
        }

        static void CallAll(string message)
        {
            foreach (var b in s_Behaviours.ToArray())
            {
                if (b.m_Destroyed || !b.m_Started || !b.m_EnabledState) continue;
                var m = FindMethod(b.GetType(), message);
                if (m != null) Call(b, m, null);
            }
        }

        static void CallOnPostRender()
        {
            foreach (var b in s_Behaviours.ToArray())
            {
                if (b.m_Destroyed || !b.m_Started || !b.m_EnabledState || b.m_GameObject.GetComponent<Camera>() == null) continue;
                var m = FindMethod(b.GetType(), "OnPostRender");
                if (m != null) Call(b, m, null);
            }
        }

        // ---------------- reflection calls ----------------

        static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo> s_Methods = new Dictionary<KeyValuePair<Type, string>, MethodInfo>();

        /// <summary>An instance method (any access) with 0 or 1 parameters, looked up from the type to its bases.</summary>
        internal static MethodInfo FindMethod(Type type, string name)
        {
            var key = new KeyValuePair<Type, string>(type, name);
            if (s_Methods.TryGetValue(key, out var found)) return found;
            for (var t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
                foreach (var m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (m.Name == name && m.GetParameters().Length <= 1 && !m.ContainsGenericParameters)
                        if (found == null || m.GetParameters().Length == 0) found = m;   // prefer the parameterless overload
            s_Methods[key] = found;
            return found;
        }

        internal static object Call(MonoBehaviour b, string name, object arg = null)
        {
            var m = FindMethod(b.GetType(), name);
            return m == null ? null : Call(b, m, arg);
        }

        internal static object Call(MonoBehaviour b, MethodInfo m, object arg)
        {
            var ps = m.GetParameters();
            object[] args = ps.Length == 0 ? null : new[] { arg ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) };
            try { return m.Invoke(b, args); }
            catch (TargetInvocationException e)
            {
                if (s_Rethrow) throw;
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
            catch (ArgumentException e)
            {
                if (s_Rethrow) throw;
                Debug.LogException(e);
                return null;
            }
        }

        internal static bool SendTo(MonoBehaviour b, string name, object arg)
        {
            var m = FindMethod(b.GetType(), name);
            if (m == null) return false;
            Call(b, m, arg);
            return true;
        }

        // ---------------- coroutines ----------------

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (owner.m_GameObject == null || !owner.m_GameObject.LiveActive || owner.m_Dying)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { m_Owner = owner };
            c.m_Stack.Push(routine);
            s_Coroutines.Add(c);
            Advance(c);
            return c;
        }

        static void Advance(Coroutine c)
        {
            c.m_StepFrame = Time.frameCount;
            c.m_Wait = null;
            while (!c.m_Done)
            {
                var top = c.m_Stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e)
                {
                    c.m_Done = true;
                    if (s_Rethrow) throw;
                    Debug.LogException(e);
                    return;
                }
                if (c.m_Done) return;
                if (!moved)
                {
                    c.m_Stack.Pop();
                    if (c.m_Stack.Count == 0) c.m_Done = true;
                    continue;
                }
                var y = top.Current;
                if (y is IEnumerator inner && !(y is CustomYieldInstruction)) { c.m_Stack.Push(inner); continue; }
                c.m_Wait = y;
                if (y is WaitForSeconds ws) c.m_WaitUntil = Time.time + ws.m_Seconds;
                return;
            }
        }

        static bool Ready(Coroutine c)
        {
            switch (c.m_Wait)
            {
                case null: return true;
                case WaitForSeconds _: return Time.time >= c.m_WaitUntil;
                case WaitForEndOfFrame _: return false;
                case Coroutine co: return co.m_Done;
                case WWW w: return w.isDone;
                case AsyncOperation a: return a.isDone;
                case CustomYieldInstruction ci: return !ci.keepWaiting;
                default: return true;
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var c in s_Coroutines.ToArray())
            {
                if (c.m_Done) continue;
                if (c.m_Owner.m_Destroyed) { c.m_Done = true; continue; }
                if (endOfFrame ? c.m_Wait is WaitForEndOfFrame : (c.m_StepFrame < Time.frameCount && Ready(c)))
                    Advance(c);
            }
            s_Coroutines.RemoveAll(c => c.m_Done);
        }

        internal static void StopCoroutines(MonoBehaviour b)
        {
            foreach (var c in s_Coroutines) if (ReferenceEquals(c.m_Owner, b)) c.m_Done = true;
        }

        // ---------------- invokes ----------------

        internal static void AddInvoke(MonoBehaviour b, string name, float time, float rate) =>
            s_Invokes.Add(new InvokeEntry { b = b, name = name, at = Time.time + Math.Max(0f, time), rate = rate });

        internal static void CancelInvokes(MonoBehaviour b, string name)
        {
            foreach (var e in s_Invokes) if (ReferenceEquals(e.b, b) && (name == null || e.name == name)) e.done = true;
        }

        static void RunInvokes()
        {
            foreach (var e in s_Invokes.ToArray())
            {
                for (int n = 0; !e.done && e.at <= Time.time && n < 1000; n++)
                {
                    if (e.b.m_Destroyed) { e.done = true; break; }
                    if (e.rate < 0f) e.done = true;
                    var m = FindMethod(e.b.GetType(), e.name);
                    if (m == null) { Debug.LogError("Trying to Invoke method: " + e.b.GetType().Name + "." + e.name + " couldn't be called."); e.done = true; break; }
                    Call(e.b, m, null);
                    // A repeat rate of exactly zero makes the method fire again on each later
                    // frame here, and a negative one fires it once; Unity's InvokeRepeating throws
                    // for a rate at or below a small positive minimum.
                    if (e.rate <= 0f) { e.at = Time.time + 1e-6f; break; }
                    e.at += e.rate;
                }
            }
            s_Invokes.RemoveAll(e => e.done);
        }

        // ---------------- destroy ----------------

        internal static void QueueDestroy(Object o, float t) =>
            s_DestroyQueue.Add(new KeyValuePair<Object, float>(o, t <= 0f ? float.NegativeInfinity : Time.time + t));

        static void RunDestroyQueue()
        {
            for (int pass = 0; pass < 20; pass++)
            {
                var due = s_DestroyQueue.FindAll(p => p.Value <= Time.time);
                if (due.Count == 0) break;
                s_DestroyQueue.RemoveAll(p => p.Value <= Time.time);
                foreach (var p in due) DestroyNow(p.Key);
            }
        }

        internal static void DestroyNow(Object o)
        {
            if (!Object.Alive(o)) return;
            switch (o)
            {
                case GameObject g: DestroyGameObject(g); break;
                case Transform _: Debug.LogError("Destroying the transform component is not permitted."); break;
                case Component c: DestroyComponent(c); break;
                default: o.m_Destroyed = true; break;
            }
        }

        static void DestroyGameObject(GameObject root)
        {
            if (root.m_Destroyed || root.m_Dying) return;
            var gos = new List<GameObject> { root };
            foreach (var t in root.m_Transform.Descendants()) gos.Add(t.m_GameObject);
            foreach (var g in gos) g.m_Dying = true;
            foreach (var g in gos)
                foreach (var c in g.m_Components.ToArray())
                    if (c is MonoBehaviour mb) Refresh(mb);
            foreach (var g in gos)
                foreach (var c in g.m_Components.ToArray())
                    if (c is MonoBehaviour mb && mb.m_Awoken && !mb.m_Destroyed) Call(mb, "OnDestroy");
            root.m_Transform.m_Parent?.m_Children.RemoveAll(t => ReferenceEquals(t, root.m_Transform));
            root.m_Transform.m_Parent = null;
            foreach (var g in gos)
            {
                g.m_Destroyed = true;
                foreach (var c in g.m_Components)
                {
                    c.m_Destroyed = true;
                    if (c is MonoBehaviour mb) { StopCoroutines(mb); CancelInvokes(mb, null); }
                }
            }
        }

        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                mb.m_Dying = true;
                Refresh(mb);
                if (mb.m_Awoken && !mb.m_Destroyed) Call(mb, "OnDestroy");
                StopCoroutines(mb); CancelInvokes(mb, null);
            }
            c.m_GameObject?.m_Components.RemoveAll(x => ReferenceEquals(x, c));
            c.m_Destroyed = true;
        }

        static void Compact()
        {
            s_Objects.RemoveAll(g => g.m_Destroyed);
            s_Behaviours.RemoveAll(b => b.m_Destroyed);
        }

        // ---------------- scenes ----------------

        internal static void LoadScene(int index, AsyncOperation op)
        {
            if (s_InStep || op != null) s_PendingLoads.Add(new KeyValuePair<int, AsyncOperation>(index, op));
            else DoLoad(index, null);
        }

        static void RunPendingLoads()
        {
            while (s_PendingLoads.Count > 0)
            {
                var p = s_PendingLoads[0];
                s_PendingLoads.RemoveAt(0);
                DoLoad(p.Key, p.Value);
            }
        }

        static void DoLoad(int index, AsyncOperation op)
        {
            foreach (var g in s_Objects.ToArray())
                if (!g.m_Destroyed && g.m_Transform.m_Parent == null && !g.m_Prefab && !g.m_DontDestroy) DestroyGameObject(g);
            Compact();
            LastLoadedScene = index;
            BuildScene?.Invoke(index);
            if (op != null) op.m_Done = true;
        }
    }
}
