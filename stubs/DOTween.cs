// Stand-in for DOTween (DG.Tweening), which no registry serves: real tweens over frame time, with only
// the members that src/ calls, updated once a frame by a hidden object kept across scene loads.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// An ease left unset is Linear here, the enum's first value; DOTween's default ease is
    /// OutQuad.
    /// </summary>
    public enum Ease { Linear, OutBack, InBack }

    public enum RotateMode { FastBeyond360 }

    public abstract class Tween
    {
        internal object target;
        internal float delay, elapsed = -1;
        internal int loops = 1;
        internal bool playing = true;
        internal Ease ease;
        internal TweenCallback onComplete;

        internal abstract float duration { get; }

        internal virtual bool dead => target is Object o && o == null;

        /// <summary>Sets the tween to a time within one loop, its delay left out.</summary>
        internal abstract void Goto(float time);
    }

    public class Tweener : Tween
    {
        readonly Func<Vector3> getter;
        readonly Action<Vector3> setter;
        readonly Func<float, Vector3> shake;
        readonly float length;
        Vector3 start, end;
        bool begun;
        internal bool relative;

        internal Tweener(Transform target, Func<Vector3> getter, Action<Vector3> setter, Vector3 end, float duration, Func<float, Vector3> shake = null)
        {
            this.target = target;
            this.getter = getter;
            this.setter = setter;
            this.end = end;
            this.shake = shake;
            length = duration;
            DOTween.Add(this);
        }

        internal override float duration => length;

        internal override void Goto(float time)
        {
            if (!begun)
            {
                begun = true;
                start = getter();
                if (relative) end += start;
            }
            var t = length > 0 ? Math.Min(time / length, 1) : 1;
            if (shake != null) setter(t >= 1 ? start : start + shake(t));
            else setter(start + (end - start) * Eased(t));
        }

        float Eased(float t)
        {
            const float c1 = 1.70158f, c3 = c1 + 1;
            return ease switch
            {
                Ease.OutBack => 1 + c3 * MathF.Pow(t - 1, 3) + c1 * MathF.Pow(t - 1, 2),
                Ease.InBack => c3 * t * t * t - c1 * t * t,
                _ => t
            };
        }
    }

    /// <summary>Plays what it appends one after the other; it may have only a delay.</summary>
    public class Sequence : Tween
    {
        readonly List<Tween> items = new List<Tween>();

        internal override float duration => items.Sum(i => i.delay + i.duration);

        internal override bool dead => items.Any(i => i.dead);

        public Sequence Append(Tween tween)
        {
            DOTween.tweens.Remove(tween);
            items.Add(tween);
            return this;
        }

        internal override void Goto(float time)
        {
            foreach (var item in items)
            {
                if (time < item.delay) return;
                item.Goto(Math.Min(time - item.delay, item.duration));
                time -= item.delay + item.duration;
                if (time < 0) return;
            }
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> tweens = new List<Tween>();
        static DOTweenComponent component;

        public static Sequence Sequence() => Add(new Sequence());

        internal static T Add<T>(T tween) where T : Tween
        {
            if (component == null)
            {
                var gameObject = new GameObject("[DOTween]");
                Object.DontDestroyOnLoad(gameObject);
                component = gameObject.AddComponent<DOTweenComponent>();
                tweens.Clear();
            }
            tweens.Add(tween);
            return tween;
        }

        /// <summary>A tween starts at the next update, waits its delay, then runs its loops.</summary>
        internal static void Update(float deltaTime)
        {
            foreach (var tween in tweens.ToList())
            {
                if (!tweens.Contains(tween) || !tween.playing) continue;
                if (tween.dead)
                {
                    tweens.Remove(tween);
                    continue;
                }
                tween.elapsed = tween.elapsed < 0 ? 0 : tween.elapsed + deltaTime;
                var time = tween.elapsed - tween.delay;
                if (time < 0) continue;
                var done = tween.loops >= 0 && time >= tween.duration * tween.loops;
                tween.Goto(done ? tween.duration : tween.duration > 0 ? time % tween.duration : 0);
                if (!done) continue;
                tweens.Remove(tween);
                tween.onComplete?.Invoke();
            }
        }
    }

    public class DOTweenComponent : MonoBehaviour
    {
        void Update() => DOTween.Update(Time.deltaTime);
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T tween, Ease ease) where T : Tween
        {
            tween.ease = ease;
            return tween;
        }

        public static T SetRelative<T>(this T tween) where T : Tweener
        {
            tween.relative = true;
            return tween;
        }

        public static T SetDelay<T>(this T tween, float delay) where T : Tween
        {
            tween.delay = delay;
            return tween;
        }

        public static T SetLoops<T>(this T tween, int loops) where T : Tween
        {
            tween.loops = loops;
            return tween;
        }

        public static T OnComplete<T>(this T tween, TweenCallback action) where T : Tween
        {
            tween.onComplete = action;
            return tween;
        }

        public static T Play<T>(this T tween) where T : Tween
        {
            tween.playing = true;
            return tween;
        }

        public static T Pause<T>(this T tween) where T : Tween
        {
            tween.playing = false;
            return tween;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration) =>
            new Tweener(target, () => target.position, v => target.position = v, endValue, duration);

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) =>
            new Tweener(target, () => target.localScale, v => target.localScale = v, endValue, duration);

        /// <summary>
        /// The RotateMode is ignored here; euler angles are interpolated straight from the start
        /// values to the end values.
        /// </summary>
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode) =>
            new Tweener(target, () => target.eulerAngles, v => target.eulerAngles = v, endValue, duration);

        /// <summary>Swings around the start, vibrato times, fading out where asked; ends where it began.</summary>
        public static Tweener DOShakeRotation(this Transform target, float duration, Vector3 strength, int vibrato, float randomness, bool fadeOut) =>
            new Tweener(target, () => target.eulerAngles, v => target.eulerAngles = v, default, duration, Shake(strength, vibrato, fadeOut));

        /// <summary>
        /// Both shakes here ignore randomness and snapping and are deterministic. The offset is
        /// strength × cos(t·vibrato·π), scaled by 1 − t when fading; for example, vibrato 10 at t =
        /// 0.1 gives cos(π) = −1, the full opposite swing. DOTween picks random shake directions.
        /// </summary>
        public static Tweener DOShakePosition(this Transform target, float duration, Vector3 strength, int vibrato, float randomness, bool snapping, bool fadeOut) =>
            new Tweener(target, () => target.localPosition, v => target.localPosition = v, default, duration, Shake(strength, vibrato, fadeOut));

        public static void DOKill(this Transform target) => DOTween.tweens.RemoveAll(t => t.target == (object)target);

        static Func<float, Vector3> Shake(Vector3 strength, int vibrato, bool fadeOut) =>
            t => strength * (MathF.Cos(t * vibrato * MathF.PI) * (fadeOut ? 1 - t : 1));
    }
}
