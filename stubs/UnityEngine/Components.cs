// Stand-in for the Unity engine's components (UnityEngine): camera, renderers, 2D colliders and
// physics queries, audio, particles, animator and canvas. No rendering and no sound: state is
// kept, and what a player would hear is printed.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public static Camera main
        {
            get { return Engine.Components<Camera>().FirstOrDefault(c => c.isActiveAndEnabled && c.tag == "MainCamera"); }
        }
        public float aspect { get { return Screen.width / (float)Screen.height; } }
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            var c = transform.position;
            return new Vector3(c.x + (p.x / Screen.width - 0.5f) * 2f * orthographicSize * aspect,
                               c.y + (p.y / Screen.height - 0.5f) * 2f * orthographicSize, c.z + p.z);
        }
        /// <summary>For the host: the screen point of a world point.</summary>
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var c = transform.position;
            return new Vector3(((p.x - c.x) / (2f * orthographicSize * aspect) + 0.5f) * Screen.width,
                               ((p.y - c.y) / (2f * orthographicSize) + 0.5f) * Screen.height, 0);
        }
    }

    public class Sprite : Object
    {
        public Vector2 size = new Vector2(1, 1);
    }

    public class Material : Object
    {
        [NonSerialized] readonly Dictionary<string, float> _floats = new Dictionary<string, float>();
        public Material() { }
        public Material(Material source) { foreach (var p in source._floats) _floats[p.Key] = p.Value; }
        public void SetFloat(string name, float value) { _floats[name] = value; }
        public float GetFloat(string name) { float v; return _floats.TryGetValue(name, out v) ? v : 0f; }
    }

    public class Renderer : Component
    {
        public int sortingOrder;
        public Material material = new Material();
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = new Color(1, 1, 1, 1);
        public override Bounds bounds
        {
            get
            {
                // Centred on the transform's position, ignoring the sprite's pivot and any
                // rotation; Unity's bounds follow the pivot and the rotated sprite.
                var s = sprite == null ? new Vector2() : sprite.size;
                var l = transform.lossyScale;
                return new Bounds(transform.position, new Vector3(Mathf.Abs(s.x * l.x), Mathf.Abs(s.y * l.y), 0));
            }
        }
    }

    public abstract class Collider2D : Behaviour
    {
        public Vector2 offset;
        internal Vector3 Center { get { var l = transform.lossyScale; return transform.position + new Vector3(offset.x * l.x, offset.y * l.y, 0); } }
        public abstract Bounds bounds { get; }
        internal abstract bool Contains(Vector2 p);
        internal bool Live { get { return enabled && !_destroyed && gameObject.activeInHierarchy; } }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal float Radius { get { var l = transform.lossyScale; return radius * Mathf.Max(Mathf.Abs(l.x), Mathf.Abs(l.y)); } }
        public override Bounds bounds { get { return new Bounds(Center, Vector3.one * (2 * Radius)); } }
        internal override bool Contains(Vector2 p) { return ((Vector2)Center - p).magnitude <= Radius; }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        public override Bounds bounds
        {
            get { var l = transform.lossyScale; return new Bounds(Center, new Vector3(Mathf.Abs(size.x * l.x), Mathf.Abs(size.y * l.y), 0)); }
        }
        internal override bool Contains(Vector2 p)
        {
            // Tests the axis-aligned bounds, so a rotated box acts as unrotated here, unlike
            // Unity.
            var b = bounds;
            return p.x >= b.min.x && p.x <= b.max.x && p.y >= b.min.y && p.y <= b.max.y;
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Transform transform { get { return collider == null ? null : collider.transform; } }
        public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
    }

    /// <summary>Trigger contacts between colliders, and the queries the game makes.</summary>
    public static class Physics2D
    {
        static readonly HashSet<long> _ignored = new HashSet<long>();
        static HashSet<Tuple<Collider2D, Collider2D>> _touching = new HashSet<Tuple<Collider2D, Collider2D>>();

        static long Key(int a, int b) { return Math.Min(a, b) * 64L + Math.Max(a, b); }
        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            if (ignore) _ignored.Add(Key(layer1, layer2)); else _ignored.Remove(Key(layer1, layer2));
        }
        internal static void Reset() { _ignored.Clear(); _touching.Clear(); }

        static List<Collider2D> Live() { return Engine.Components<Collider2D>().Where(c => c.Live).ToList(); }

        internal static bool Overlap(Collider2D a, Collider2D b)
        {
            var ca = a as CircleCollider2D; var cb = b as CircleCollider2D;
            if (ca != null && cb != null) return ((Vector2)(ca.Center - cb.Center)).magnitude <= ca.Radius + cb.Radius;
            if (ca == null && cb == null) return Overlap(a.bounds, b.bounds.min, b.bounds.max);
            var circle = ca ?? cb; var box = (ca == null ? a : b).bounds;
            var c = circle.Center;
            var nearest = new Vector2(Math.Max(box.min.x, Math.Min(c.x, box.max.x)), Math.Max(box.min.y, Math.Min(c.y, box.max.y)));
            return ((Vector2)c - nearest).magnitude <= circle.Radius;
        }

        static bool Overlap(Bounds b, Vector2 min, Vector2 max)
        {
            return b.min.x <= max.x && b.max.x >= min.x && b.min.y <= max.y && b.max.y >= min.y;
        }

        /// <summary>Each pair that starts to overlap sends OnTriggerEnter2D to both objects.</summary>
        internal static void Step()
        {
            // Every overlapping pair counts, with no isTrigger or Rigidbody2D check, and only
            // enter messages are sent; Unity needs a Rigidbody2D and also sends stay and exit
            // messages.
            var live = Live();
            var now = new HashSet<Tuple<Collider2D, Collider2D>>();
            for (int i = 0; i < live.Count; i++)
                for (int j = i + 1; j < live.Count; j++)
                {
                    Collider2D a = live[i], b = live[j];
                    if (a.gameObject == b.gameObject || _ignored.Contains(Key(a.gameObject.layer, b.gameObject.layer))) continue;
                    if (Overlap(a, b)) now.Add(Tuple.Create(a, b));
                }
            var entered = now.Where(p => !_touching.Contains(p)).ToList();
            _touching = now;
            foreach (var p in entered)
            {
                if (p.Item1.Live && p.Item2.Live) p.Item1.gameObject.SendMessage("OnTriggerEnter2D", p.Item2);
                if (p.Item1.Live && p.Item2.Live) p.Item2.gameObject.SendMessage("OnTriggerEnter2D", p.Item1);
            }
        }

        /// <summary>The first collider under the ray from origin along direction for that distance.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance)
        {
            // Only 21 evenly spaced points are tested, so a collider thinner than the gap can be
            // missed, and only collider is set; Unity casts exactly and also gives point, normal
            // and distance.
            const int steps = 20;
            for (int s = 0; s <= steps; s++)
            {
                var p = origin + direction * (distance * s / steps);
                var hit = Live().FirstOrDefault(c => c.gameObject.layer != 2 && c.Contains(p));
                if (hit != null) return new RaycastHit2D { collider = hit };
            }
            return new RaycastHit2D();
        }

        /// <summary>Counts the colliders of those layers in the rectangle, up to the size of results.</summary>
        public static int OverlapAreaNonAlloc(Vector2 pointA, Vector2 pointB, Collider2D[] results, int layerMask)
        {
            var min = new Vector2(Math.Min(pointA.x, pointB.x), Math.Min(pointA.y, pointB.y));
            var max = new Vector2(Math.Max(pointA.x, pointB.x), Math.Max(pointA.y, pointB.y));
            int n = 0;
            // Tests each collider's bounds, so a circle counts when only a corner of its bounding
            // box reaches the area; Unity tests the real shape.
            foreach (var c in Live())
                if ((layerMask & (1 << c.gameObject.layer)) != 0 && Overlap(c.bounds, min, max) && n < results.Length)
                    results[n++] = c;
            return n;
        }
    }

    public class AudioClip : Object
    {
        public float length { get; set; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f, pitch = 1f, panStereo;
        [NonSerialized] bool _playing;
        /// <summary>
        /// Stays true until Pause or Stop, since nothing here ends a clip after its length; Unity's
        /// turns false when the clip finishes.
        /// </summary>
        public bool isPlaying { get { return _playing; } }

        void Say(AudioClip c) { Engine.Print("[audio] " + name + ": " + (c == null ? "none" : c.name)); }
        public void Play() { _playing = true; Say(clip); }
        /// <summary>
        /// The delay is ignored: the clip is reported at once, whereas Unity starts it after delay
        /// seconds.
        /// </summary>
        public void PlayDelayed(float delay) { _playing = true; Say(clip); }
        public void PlayOneShot(AudioClip c, float volumeScale = 1f) { Say(c); }
        public void Pause() { _playing = false; }
        public void UnPause() { _playing = true; }
        public void Stop() { _playing = false; }
    }

    public class ParticleSystem : Component
    {
        [NonSerialized] bool _playing, _alive;
        public bool isPlaying { get { return _playing; } }
        public void Play() { _playing = _alive = true; }
        public void Stop() { _playing = false; }
        public void Pause() { _playing = false; }
        public void Clear() { _alive = _playing; }
        public bool IsAlive() { return _alive; }
    }

    /// <summary>Plays a state for a length the host sets, then sends the end message the host named
    /// (an animation event). The default state plays each time the object becomes active.</summary>
    public class Animator : Behaviour
    {
        public string defaultState, endMessage;
        public float length = 0.5f;
        [NonSerialized] string _state;
        [NonSerialized] float _elapsed;
        public string state { get { return _state; } }

        public void Play(string stateName) { _state = stateName; _elapsed = 0; }
        public void StopPlayback() { _state = null; }
        internal override void OnActivated() { if (defaultState != null) Play(defaultState); }

        internal void Tick()
        {
            if (_state == null || !isActiveAndEnabled) return;
            _elapsed += Time.deltaTime;
            if (_elapsed >= length - 1e-4f)
            {
                _state = null;
                if (endMessage != null) gameObject.SendMessage(endMessage);
            }
        }
    }

    public class Canvas : Behaviour { }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
    }

    public enum TouchScreenKeyboardType { Default, NumbersAndPunctuation }
}
