// Stand-in for the Unity engine's player loop (UnityEngine): the host (the example, or a test)
// registers scenes, loads one with Application.LoadLevel and runs frames of 1/60 s through Engine.
// Frame order: Start for new behaviours, Update, coroutines, 2D triggers, end-of-frame, destroys.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameTime = 1f / 60f;
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        static readonly List<Coroutine> _coroutines = new List<Coroutine>();
        static readonly List<Object> _toDestroy = new List<Object>();
        static readonly Dictionary<string, Action> _scenes = new Dictionary<string, Action>();
        internal static bool Loading;
        internal static bool EndOfFrame;
        internal static int Frame;
        internal static double Clock, UnscaledClock;

        /// <summary>Where every printed line goes, after the game time.</summary>
        public static TextWriter Out = Console.Out;
        /// <summary>Exceptions thrown by the game's scripts; Unity logs them and carries on.</summary>
        public static readonly List<Exception> Errors = new List<Exception>();
        /// <summary>Every object but the engine's hidden ones, for the host.</summary>
        public static IEnumerable<GameObject> AllObjects { get { return Objects.Where(o => !o._hidden).ToList(); } }

        public static void Print(string line) { Out.WriteLine("[{0:F2}] {1}", Time.time, line); }

        public static void RegisterScene(string name, Action builder) { _scenes[name] = builder; }

        /// <summary>Clears the whole engine: objects, time, input, settings and stored prefs.</summary>
        public static void Reset()
        {
            foreach (var go in Objects.ToList()) DestroyNow(go);
            Objects.Clear(); _coroutines.Clear(); _toDestroy.Clear(); Errors.Clear();
            Frame = 0; Clock = UnscaledClock = 0; Time.timeScale = 1f; Time.deltaTime = 0;
            PlayerPrefs.DeleteAll(); Physics2D.Reset(); Input.Reset();
            DG.Tweening.DOTween.ResetAll();
            InternetReachabilityVerifier.HostStatus = InternetReachabilityVerifier.Status.NetVerified;
        }

        internal static void LoadScene(string name)
        {
            foreach (var go in Objects.Where(o => !o.transform.root.gameObject._keep).ToList()) DestroyNow(go);
            Loading = true;
            // A scene name that was never registered throws KeyNotFoundException from the
            // dictionary here, whereas Unity logs an error and carries on.
            try { _scenes[name](); }
            finally { Loading = false; }
            foreach (var go in Objects.ToList())
                if (go.activeInHierarchy) Wake(go);
        }

        /// <summary>Runs one frame.</summary>
        public static void Step()
        {
            Frame++;
            // deltaTime is always exactly 1/60 s times timeScale here, whereas Unity measures the
            // real length of each frame.
            Time.deltaTime = FrameTime * Time.timeScale;
            Clock += Time.deltaTime;
            UnscaledClock += FrameTime;
            foreach (var b in Behaviours().Where(b => !b._started).ToList())
                if (b.isActiveAndEnabled && !b._started) { b._started = true; Call(b, "Start", new object[0]); }
            foreach (var b in Behaviours().ToList())
                if (b.isActiveAndEnabled && b._started && !b._destroyed) Call(b, "Update", new object[0]);
            foreach (var a in Components<Animator>()) a.Tick();
            RunCoroutines(false);
            // Physics and its trigger messages step once per frame here, after Update and
            // coroutines, whereas Unity steps physics on its own fixed timestep before Update.
            Physics2D.Step();
            EndOfFrame = true;
            RunCoroutines(true);
            EndOfFrame = false;
            Input.EndFrame();
            foreach (var o in _toDestroy.ToList()) DestroyNow(o);
            _toDestroy.Clear();
        }

        /// <summary>Runs frames for that many seconds of game time (unscaled frames while paused).</summary>
        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds / FrameTime);
            for (int i = 0; i < frames; i++) Step();
        }

        internal static IEnumerable<MonoBehaviour> Behaviours() { return Components<MonoBehaviour>(); }
        internal static IEnumerable<T> Components<T>()
        {
            return Objects.ToList().SelectMany(g => g._components.OfType<T>().ToList());
        }
        internal static IEnumerable<GameObject> Hierarchy(GameObject root)
        {
            yield return root;
            foreach (var c in root.transform._children.ToList())
                foreach (var g in Hierarchy(c.gameObject)) yield return g;
        }

        internal static void Register(GameObject go) { Objects.Add(go); }

        #region Messages

        internal static MethodInfo FindMethod(Type type, string name, int args)
        {
            for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                var m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args);
                if (m != null) return m;
            }
            return null;
        }

        /// <summary>Calls a message on a behaviour, if it has it; an exception is logged as Unity does.</summary>
        internal static object Call(MonoBehaviour b, string name, object[] args)
        {
            var m = FindMethod(b.GetType(), name, args.Length);
            if (m == null) return null;
            try
            {
                // The returned value is handed back but never started as a coroutine, so a Start
                // or trigger message written as an IEnumerator runs none of its body in this stub,
                // whereas Unity runs such messages as coroutines.
                return m.Invoke(b, args);
            }
            catch (TargetInvocationException e) { LogException(e.InnerException); return null; }
        }

        internal static void LogException(Exception e)
        {
            Errors.Add(e);
            Print("[exception] " + e.GetType().Name + ": " + e.Message + " " + e.StackTrace.Split('\n').FirstOrDefault());
        }

        /// <summary>Awake once and OnEnable for each behaviour of an object that has become active (and its children).</summary>
        internal static void Wake(GameObject go)
        {
            if (Loading) return;
            foreach (var g in Hierarchy(go).ToList())
                if (g.activeInHierarchy)
                    foreach (var c in g._components.ToList()) Wake(c);
        }

        internal static void Wake(Component c)
        {
            if (c._destroyed || !c.gameObject.activeInHierarchy) return;
            var b = c as MonoBehaviour;
            if (b != null && !b._awake) { b._awake = true; Call(b, "Awake", new object[0]); }
            if (c._destroyed || !c.gameObject.activeInHierarchy) return;
            if (b != null && b.enabled) Call(b, "OnEnable", new object[0]);
            if (!(c is Behaviour) || ((Behaviour)c).enabled) c.OnActivated();
        }

        /// <summary>
        /// Only coroutines are stopped here; Unity also sends OnDisable to each enabled behaviour
        /// that becomes inactive.
        /// </summary>
        internal static void Deactivated(GameObject go)
        {
            foreach (var g in Hierarchy(go))
                foreach (var b in g._components.OfType<MonoBehaviour>()) StopCoroutines(b, x => true);
        }

        internal static void DestroyLater(Object o) { if (!_toDestroy.Contains(o)) _toDestroy.Add(o); }

        /// <summary>
        /// Destroying sends no messages in this stub, whereas Unity calls OnDisable and OnDestroy
        /// on the behaviours it destroys.
        /// </summary>
        static void DestroyNow(Object o)
        {
            if (o._destroyed) return;
            var go = o as GameObject;
            if (go == null)
            {
                var c = (Component)o;
                c._destroyed = true;
                c.gameObject._components.Remove(c);
                if (c is MonoBehaviour) StopCoroutines((MonoBehaviour)c, x => true);
                return;
            }
            foreach (var g in Hierarchy(go).ToList())
            {
                foreach (var c in g._components)
                {
                    c._destroyed = true;
                    if (c is MonoBehaviour) StopCoroutines((MonoBehaviour)c, x => true);
                }
                g._destroyed = true;
                Objects.Remove(g);
            }
            if (go.transform._parent != null) go.transform._parent._children.Remove(go.transform);
        }

        #endregion

        #region Instantiate

        /// <summary>Clones the object with its children and components; references into the original's
        /// hierarchy point at the clone's counterparts. An active clone is woken at once.</summary>
        internal static GameObject Clone(GameObject original, Vector3 position)
        {
            var map = new Dictionary<Object, Object>();
            var copy = CloneTree(original, null, map);
            copy.name = original.name + "(Clone)";
            foreach (var pair in map.ToList())
            {
                var from = pair.Key as Component;
                if (from == null) continue;
                CopyFields(from, (Component)pair.Value, map);
            }
            copy.transform.localPosition = position;
            if (copy.activeInHierarchy) Wake(copy);
            return copy;
        }

        static GameObject CloneTree(GameObject original, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(original.name);
            bool loading = Loading;
            Loading = true;
            copy._activeSelf = original._activeSelf;
            copy.tag = original.tag;
            copy.layer = original.layer;
            copy._components.Clear();
            foreach (var c in original._components)
            {
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                n._gameObject = copy;
                copy._components.Add(n);
                map[c] = n;
            }
            Loading = loading;
            map[original] = copy;
            if (parent != null) { copy.transform._parent = parent; parent._children.Add(copy.transform); }
            foreach (var child in original.transform._children) CloneTree(child.gameObject, copy.transform, map);
            return copy;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            bool engine = from.GetType().Namespace != null;
            for (var t = from.GetType(); t != typeof(Object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Private fields of game scripts are skipped even when marked SerializeField,
                    // which Unity copies, so such fields keep their constructor values in the
                    // clone.
                    if (f.IsNotSerialized || (!f.IsPublic && !engine)) continue;
                    f.SetValue(to, Remap(f.GetValue(from), map));
                }
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            var o = value as Object;
            if (o != null && map.ContainsKey(o)) return map[o];
            if (value is Material) return new Material((Material)value);
            var array = value as Array;
            if (array != null && !(value is string))
            {
                var a = (Array)array.Clone();
                for (int i = 0; i < a.Length; i++) a.SetValue(Remap(a.GetValue(i), map), i);
                return a;
            }
            return value;
        }

        #endregion

        #region Coroutines

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Print("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { Owner = owner, Routine = routine, MethodName = name };
            _coroutines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (var c in _coroutines.Where(c => c.Owner == (object)owner && which(c)).ToList())
            {
                c.Done = true;
                _coroutines.Remove(c);
            }
        }

        static void Advance(Coroutine c)
        {
            bool more;
            try { more = c.Routine.MoveNext(); }
            catch (Exception e) { LogException(e); more = false; }
            if (c.Done) return;
            if (!more) { c.Done = true; _coroutines.Remove(c); return; }
            var y = c.Routine.Current;
            c.Waiting = y;
            c.ResumeFrame = Frame + 1;
            if (y is WaitForSeconds) c.ResumeAt = Clock + ((WaitForSeconds)y)._seconds - 1e-5;
            else if (y is WaitForEndOfFrame && !EndOfFrame) c.ResumeFrame = Frame;
            else if (y is IEnumerator && !(y is CustomYieldInstruction)) c.Waiting = StartCoroutine(c.Owner, (IEnumerator)y, null);
        }

        static bool Ready(Coroutine c, bool endOfFrame)
        {
            var y = c.Waiting;
            if (y is WaitForEndOfFrame) return endOfFrame && Frame >= c.ResumeFrame;
            if (endOfFrame) return false;
            if (y is WaitForSeconds) return Clock >= c.ResumeAt;
            if (y is Coroutine) return ((Coroutine)y).Done;
            if (y is CustomYieldInstruction) return !((CustomYieldInstruction)y).keepWaiting;
            return Frame >= c.ResumeFrame;
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var c in _coroutines.ToList())
                if (!c.Done && Ready(c, endOfFrame)) Advance(c);
        }

        #endregion
    }
}
