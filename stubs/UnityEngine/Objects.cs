// Stand-in for the Unity engine's objects (UnityEngine.Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform, RectTransform): the life of objects, their messages and coroutines as
// Unity documents them. It draws nothing; the host (the example) drives it through Engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int _nextId;
        [NonSerialized] internal int _id = ++_nextId;
        [NonSerialized] internal bool _destroyed;
        [NonSerialized] string _name;

        public virtual string name { get { return _name; } set { _name = value; } }
        public int GetInstanceID() { return _id; }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o._destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public override bool Equals(object o) { return ReferenceEquals(this, o); }
        public override int GetHashCode() { return _id; }
        public override string ToString() { return name; }

        /// <summary>Takes effect at the end of the frame.</summary>
        public static void Destroy(Object obj) { if (!IsNull(obj)) Engine.DestroyLater(obj); }
        public static void DontDestroyOnLoad(Object target)
        {
            // Called on a child, this keeps its whole root hierarchy, whereas Unity honours
            // DontDestroyOnLoad only for root objects.
            var go = target as GameObject ?? (target as Component).gameObject;
            go.transform.root.gameObject._keep = true;
        }
        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (var go in Engine.Objects)
                if (go.activeInHierarchy)
                    foreach (var c in go._components)
                        if (c is T && !c._destroyed) return (T)(object)c;
            return null;
        }
        /// <summary>
        /// The rotation is ignored, the position becomes the clone's local position and the
        /// original must be a GameObject; Unity also accepts a component and returns that
        /// component's copy.
        /// </summary>
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Engine.Clone((GameObject)original, position); }
    }

    public sealed class GameObject : Object
    {
        [NonSerialized] internal List<Component> _components = new List<Component>();
        [NonSerialized] internal bool _activeSelf = true, _keep, _hidden;
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            _components.Add(components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform());
            _components[0]._gameObject = this;
            Engine.Register(this);
            foreach (var t in components) if (t != typeof(RectTransform)) AddComponent(t);
        }

        public Transform transform { get { return (Transform)_components[0]; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return _activeSelf; } }
        public bool activeInHierarchy { get { return !_destroyed && _activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

        public void SetActive(bool value)
        {
            if (value == _activeSelf) return;
            bool was = activeInHierarchy;
            _activeSelf = value;
            if (was && !activeInHierarchy) Engine.Deactivated(this);
            else if (!was && activeInHierarchy) Engine.Wake(this);
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type) { return _components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c._destroyed); }
        /// <summary>
        /// Inactive children are included here, whereas Unity's GetComponentsInChildren without
        /// arguments skips them.
        /// </summary>
        public T[] GetComponentsInChildren<T>()
        {
            var list = new List<T>();
            foreach (var go in Engine.Hierarchy(this)) list.AddRange(go._components.OfType<T>());
            return list.ToArray();
        }
        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c._gameObject = this;
            _components.Add(c);
            if (activeInHierarchy && !Engine.Loading) Engine.Wake(c);
            return c;
        }

        public void SendMessage(string methodName) { SendMessage(methodName, null); }
        /// <summary>
        /// A message that no behaviour receives passes silently here, whereas Unity's default
        /// SendMessage logs an error.
        /// </summary>
        public void SendMessage(string methodName, object value)
        {
            foreach (var b in _components.OfType<MonoBehaviour>().ToList())
                Engine.Call(b, methodName, value == null ? new object[0] : new[] { value });
        }

        /// <summary>Finds an active object by name.</summary>
        public static GameObject Find(string name)
        {
            // Only an exact name matches here; Unity's Find also accepts a path with slashes.
            return Engine.Objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy && !g._hidden);
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject _gameObject;
        public GameObject gameObject { get { return _gameObject; } }
        public Transform transform { get { return _gameObject.transform; } }
        public override string name { get { return _gameObject.name; } set { _gameObject.name = value; } }
        public string tag { get { return _gameObject.tag; } set { _gameObject.tag = value; } }
        public T GetComponent<T>() { return _gameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return _gameObject.GetComponent(type); }
        public void SendMessage(string methodName, object value = null) { _gameObject.SendMessage(methodName, value); }
        /// <summary>Called by the engine each time the object becomes active.</summary>
        internal virtual void OnActivated() { }
    }

    public class Behaviour : Component
    {
        [NonSerialized] bool _enabled = true;
        public bool enabled
        {
            get { return _enabled; }
            set
            {
                // Turning a behaviour off sends no OnDisable here, unlike Unity.
                if (_enabled == value) return;
                _enabled = value;
                var mb = this as MonoBehaviour;
                if (value && mb != null && mb._awake && gameObject.activeInHierarchy) Engine.Call(mb, "OnEnable", new object[0]);
                if (value) OnActivated();
            }
        }
        public bool isActiveAndEnabled { get { return _enabled && gameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool _awake, _started;

        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine, null); }
        public Coroutine StartCoroutine(string methodName)
        {
            // An unknown method name leaves m null, so the Invoke throws, whereas Unity logs that
            // the coroutine couldn't be started.
            var m = Engine.FindMethod(GetType(), methodName, 0);
            return Engine.StartCoroutine(this, (IEnumerator)m.Invoke(this, null), methodName);
        }
        public void StopCoroutine(string methodName) { Engine.StopCoroutines(this, c => c.MethodName == methodName); }
        public void StopCoroutine(IEnumerator routine) { Engine.StopCoroutines(this, c => ReferenceEquals(c.Routine, routine)); }
        public void StopCoroutine(Coroutine routine) { Engine.StopCoroutines(this, c => ReferenceEquals(c, routine)); }
        public void StopAllCoroutines() { Engine.StopCoroutines(this, c => true); }
    }

    public class Transform : Component
    {
        [NonSerialized] internal Transform _parent;
        [NonSerialized] internal List<Transform> _children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        /// <summary>Rotation about z, in degrees.</summary>
        public float angle;

        public Transform parent { get { return _parent; } }
        public Transform root { get { return _parent == null ? this : _parent.root; } }
        public Transform GetChild(int i) { return _children[i]; }
        public Vector3 lossyScale
        {
            get
            {
                var p = _parent == null ? Vector3.one : _parent.lossyScale;
                return new Vector3(p.x * localScale.x, p.y * localScale.y, p.z * localScale.z);
            }
        }
        public Vector3 position
        {
            // Only the parents' offsets are added here; Unity also applies the parents' rotation
            // and scale.
            get { return _parent == null ? localPosition : _parent.position + localPosition; }
            set { localPosition = _parent == null ? value : value - _parent.position; }
        }

        public void SetParent(Transform parent)
        {
            var p = position;
            if (_parent != null) _parent._children.Remove(this);
            _parent = parent;
            if (parent != null) parent._children.Add(this);
            position = p;
        }

        /// <summary>Moves in the object's own space: the translation is turned by its z rotation.</summary>
        public void Translate(Vector3 t)
        {
            double r = angle * Math.PI / 180;
            float c = (float)Math.Cos(r), s = (float)Math.Sin(r);
            localPosition += new Vector3(t.x * c - t.y * s, t.x * s + t.y * c, t.z);
        }

        /// <summary>Turns about z by the angle; Vector3.back turns the other way than forward.</summary>
        public void Rotate(Vector3 axis, float degrees) { angle = (angle + degrees * axis.z) % 360f; }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition;
    }

    public class YieldInstruction { }

    public class WaitForSeconds : YieldInstruction
    {
        internal float _seconds;
        public WaitForSeconds(float seconds) { _seconds = seconds; }
    }

    public class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour Owner;
        internal IEnumerator Routine;
        internal string MethodName;
        internal bool Done;
        internal object Waiting;
        internal double ResumeAt;
        internal int ResumeFrame;
    }
}
