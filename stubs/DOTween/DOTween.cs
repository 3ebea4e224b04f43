// Stand-in for the DOTween tween library (DG.Tweening): a small working tween engine with only the
// members the game calls. Values really move each frame with the easing formulas; it ticks from a
// behaviour on a hidden object it makes itself.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    public enum Ease { Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InBack, OutBack, OutBounce }
    public enum LoopType { Restart, Yoyo }
    public enum ScrambleMode { None }

    public abstract class Tween
    {
        internal object id, target;
        internal float duration, delay, position;
        internal int loops = 1, completedLoops;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal AnimationCurve curve;
        internal bool independentUpdate, paused, complete, killed, started;
        internal TweenCallback onComplete;

        internal virtual void Begin() { }
        internal abstract void Render(float time);

        internal float Eased(float f)
        {
            if (curve != null) return curve.Evaluate(f);
            const float c1 = 1.70158f, c3 = c1 + 1f;
            double p = Math.PI;
            switch (ease)
            {
                case Ease.Linear: return f;
                case Ease.InSine: return 1f - (float)Math.Cos(f * p / 2);
                case Ease.OutSine: return (float)Math.Sin(f * p / 2);
                case Ease.InOutSine: return -((float)Math.Cos(p * f) - 1f) / 2f;
                case Ease.InQuad: return f * f;
                case Ease.InOutQuad: return f < 0.5f ? 2f * f * f : 1f - (-2f * f + 2f) * (-2f * f + 2f) / 2f;
                case Ease.InCubic: return f * f * f;
                case Ease.OutCubic: return 1f - (1f - f) * (1f - f) * (1f - f);
                case Ease.InBack: return c3 * f * f * f - c1 * f * f;
                case Ease.OutBack: return 1f + c3 * (f - 1) * (f - 1) * (f - 1) + c1 * (f - 1) * (f - 1);
                case Ease.OutBounce: return Bounce(f);
                default: return 1f - (1f - f) * (1f - f);
            }
        }

        static float Bounce(float f)
        {
            const float n1 = 7.5625f, d1 = 2.75f;
            if (f < 1f / d1) return n1 * f * f;
            if (f < 2f / d1) { f -= 1.5f / d1; return n1 * f * f + 0.75f; }
            if (f < 2.5f / d1) { f -= 2.25f / d1; return n1 * f * f + 0.9375f; }
            f -= 2.625f / d1; return n1 * f * f + 0.984375f;
        }

        /// <summary>Renders the time within the current loop, turned back on odd yoyo loops.</summary>
        internal void RenderLoop(float time)
        {
            if (loopType == LoopType.Yoyo && completedLoops % 2 == 1) time = duration - time;
            Render(time);
        }

        internal void Tick(float dt)
        {
            if (killed || complete || paused) return;
            if (delay > 0) { delay -= dt; if (delay > 0) return; dt = -delay; delay = 0; }
            if (!started) { started = true; Begin(); }
            position += dt;
            while (position >= duration)
            {
                completedLoops++;
                if (loops != -1 && completedLoops >= loops)
                {
                    completedLoops--;
                    RenderLoop(duration);
                    complete = killed = true;
                    if (onComplete != null) onComplete();
                    return;
                }
                position = duration > 0 ? position - duration : 0;
                if (duration <= 0) break;
            }
            RenderLoop(position);
        }
    }

    public class Tweener : Tween
    {
        internal Action begin;
        internal Action<float> apply;
        internal override void Begin() { begin(); }
        internal override void Render(float time) { apply(Eased(duration > 0 ? time / duration : 1f)); }
    }

    public sealed class Sequence : Tween
    {
        readonly List<KeyValuePair<float, Tween>> _items = new List<KeyValuePair<float, Tween>>();

        internal Sequence() { ease = Ease.Linear; }

        public Sequence Append(Tween t)
        {
            DOTween.Tweens.Remove(t);
            _items.Add(new KeyValuePair<float, Tween>(duration + t.delay, t));
            duration += t.delay + t.duration;
            return this;
        }

        public Sequence AppendInterval(float interval) { duration += interval; return this; }

        internal override void Render(float time)
        {
            foreach (var item in _items)
                if (time >= item.Key)
                {
                    if (!item.Value.started) { item.Value.started = true; item.Value.Begin(); }
                    item.Value.Render(Math.Min(time - item.Key, item.Value.duration));
                }
        }
    }

    /// <summary>Waits while the tween is alive and not complete.</summary>
    public class TweenWait : CustomYieldInstruction
    {
        readonly Tween _tween;
        internal TweenWait(Tween t) { _tween = t; }
        public override bool keepWaiting { get { return !_tween.killed && !_tween.complete; } }
    }

    class DOTweenRunner : MonoBehaviour
    {
        void Update() { DOTween.Tick(); }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> Tweens = new List<Tween>();
        static GameObject _runner;

        internal static T Add<T>(T t) where T : Tween
        {
            if (_runner == null)
            {
                _runner = new GameObject("[DOTween]");
                _runner._hidden = true;
                UnityEngine.Object.DontDestroyOnLoad(_runner);
                _runner.AddComponent<DOTweenRunner>();
            }
            Tweens.Add(t);
            return t;
        }

        internal static void ResetAll() { Tweens.Clear(); _runner = null; }

        internal static void Tick()
        {
            foreach (var t in Tweens.ToList())
            {
                try { t.Tick(t.independentUpdate ? Time.unscaledDeltaTime : Time.deltaTime); }
                catch (Exception) { t.killed = true; }
            }
            Tweens.RemoveAll(t => t.killed);
        }

        internal static Tweener To<T>(object target, Func<T> get, Action<T> set, T end, float duration, Func<T, T, float, T> lerp)
        {
            var start = default(T);
            var t = new Tweener { target = target, duration = duration };
            t.begin = () => start = get();
            t.apply = f => set(lerp(start, end, f));
            return Add(t);
        }

        public static Sequence Sequence() { return Add(new Sequence()); }

        /// <summary>
        /// The complete argument is ignored here: matching tweens are only marked killed, whereas
        /// DOTween with complete true first sends them to their end values and fires OnComplete.
        /// </summary>
        public static int Kill(object targetOrId, bool complete = false)
        {
            var found = Tweens.Where(t => Is(t, targetOrId)).ToList();
            foreach (var t in found) t.killed = true;
            return found.Count;
        }

        public static bool IsTweening(object targetOrId)
        {
            // A paused tween counts as not tweening here, while DOTween's IsTweening by default
            // counts any active tween, paused or not.
            return Tweens.Any(t => Is(t, targetOrId) && !t.killed && !t.complete && !t.paused);
        }

        static bool Is(Tween t, object targetOrId) { return Equals(t.id, targetOrId) || Equals(t.target, targetOrId); }

        /// <summary>Shakes the value along the direction, dying away, and ends where it began.</summary>
        public static Tweener Punch(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 direction, float duration, int vibrato = 10, float elasticity = 1f)
        {
            var start = Vector3.zero;
            // The elasticity argument is ignored here; in DOTween it sets how far the vector
            // swings back past its start.
            var t = new Tweener { duration = duration, ease = Ease.Linear };
            t.begin = () => start = getter();
            t.apply = f => setter(f >= 1f ? start : start + direction * ((float)Math.Sin(f * Math.PI * vibrato) * (1f - f)));
            return Add(t);
        }

        internal static Tweener Shake(Transform target, float duration, float strength, int vibrato)
        {
            var start = Vector3.zero;
            var angles = Enumerable.Range(0, vibrato + 1).Select(i => UnityEngine.Random.Range(0f, 360f)).ToArray();
            var t = new Tweener { target = target, duration = duration, ease = Ease.Linear };
            t.begin = () => start = target.position;
            t.apply = f =>
            {
                if (f >= 1f) { target.position = start; return; }
                double a = angles[Math.Min(vibrato, (int)(f * vibrato))] * Math.PI / 180;
                target.position = start + new Vector3((float)Math.Cos(a), (float)Math.Sin(a), 0) * (strength * (1f - f));
            };
            return Add(t);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; t.curve = null; return t; }
        public static T SetEase<T>(this T t, AnimationCurve curve) where T : Tween { t.curve = curve; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T SetId<T>(this T t, object id) where T : Tween { t.id = id; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween { t.loops = loops; t.loopType = loopType; return t; }
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.independentUpdate = isIndependentUpdate; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static T Pause<T>(this T t) where T : Tween { t.paused = true; return t; }
        public static T Play<T>(this T t) where T : Tween { t.paused = false; return t; }
        /// <summary>
        /// Ignores complete, as the static Kill does: the tween just stops where it is, with no end
        /// values and no OnComplete.
        /// </summary>
        public static void Kill(this Tween t, bool complete = false) { t.killed = true; }
        public static CustomYieldInstruction WaitForCompletion(this Tween t) { return new TweenWait(t); }
    }

    public static class ShortcutExtensions
    {
        static float Lerp(float a, float b, float f) { return a + (b - a) * f; }
        static Vector3 Lerp(Vector3 a, Vector3 b, float f) { return a + (b - a) * f; }
        static Vector2 Lerp(Vector2 a, Vector2 b, float f) { return a + (b - a) * f; }
        static Color Lerp(Color a, Color b, float f) { return new Color(Lerp(a.r, b.r, f), Lerp(a.g, b.g, f), Lerp(a.b, b.b, f), Lerp(a.a, b.a, f)); }

        /// <summary>
        /// snapping is ignored here and in the other shortcuts below; DOTween rounds the values to
        /// whole numbers when it is true.
        /// </summary>
        public static Tweener DOMove(this Transform t, Vector3 end, float duration, bool snapping = false)
        { return DOTween.To(t, () => t.position, v => t.position = v, end, duration, Lerp); }
        public static Tweener DOLocalMove(this Transform t, Vector3 end, float duration, bool snapping = false)
        { return DOTween.To(t, () => t.localPosition, v => t.localPosition = v, end, duration, Lerp); }
        public static Tweener DOScale(this Transform t, Vector3 end, float duration)
        { return DOTween.To(t, () => t.localScale, v => t.localScale = v, end, duration, Lerp); }
        /// <summary>
        /// randomness and snapping are ignored here; DOTween uses randomness to limit how far each
        /// new shake direction may turn.
        /// </summary>
        public static Tweener DOShakePosition(this Transform t, float duration, float strength = 1f, int vibrato = 10, float randomness = 90f, bool snapping = false)
        { return DOTween.Shake(t, duration, strength, vibrato); }
        public static Tweener DOAnchorPos(this RectTransform t, Vector2 end, float duration, bool snapping = false)
        { return DOTween.To(t, () => t.anchoredPosition, v => t.anchoredPosition = v, end, duration, Lerp); }

        static Color Alpha(Color c, float a) { c.a = a; return c; }
        public static Tweener DOFade(this SpriteRenderer r, float end, float duration)
        { return DOTween.To(r, () => r.color.a, a => r.color = Alpha(r.color, a), end, duration, Lerp); }
        public static Tweener DOFade(this Graphic g, float end, float duration)
        { return DOTween.To(g, () => g.color.a, a => g.color = Alpha(g.color, a), end, duration, Lerp); }
        public static Tweener DOFade(this CanvasGroup g, float end, float duration)
        { return DOTween.To(g, () => g.alpha, a => g.alpha = a, end, duration, Lerp); }
        public static Tweener DOFade(this AudioSource s, float end, float duration)
        { return DOTween.To(s, () => s.volume, v => s.volume = v, end, duration, Lerp); }
        public static Tweener DOColor(this Graphic g, Color end, float duration)
        { return DOTween.To(g, () => g.color, c => g.color = c, end, duration, Lerp); }

        /// <summary>Types the new text in, one character at a time.</summary>
        public static Tweener DOText(this Text t, string end, float duration, bool richTextEnabled = true, ScrambleMode scrambleMode = ScrambleMode.None, string scrambleChars = null)
        {
            // richTextEnabled, scrambleMode and scrambleChars are ignored, so rich-text tags are
            // typed out character by character; DOTween with richTextEnabled keeps each tag whole.
            var tw = DOTween.To(t, () => 0f, f => t.text = end.Substring(0, (int)Math.Round(Mathf.Clamp01(f) * end.Length)), 1f, duration, Lerp);
            tw.ease = Ease.Linear;
            return tw;
        }
    }
}
