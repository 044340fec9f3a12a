// Stands in for DOTween's shortcut and settings extensions (DG.Tweening): DOMove, DOScale, DORotate, shakes, DOFade, DOAnchorPos, DOSizeDelta, OnComplete...
using System;
using UnityEngine;
using UnityEngine.UI;
using UObject = UnityEngine.Object;

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        /// <summary>Called when the tween starts playing (inside a sequence: when the sequence reaches it).</summary>
        public static T OnPlay<T>(this T t, TweenCallback action) where T : Tween { t.onPlay = action; return t; }
        /// <summary>-1 loops forever; each loop restarts from the start values read the first time.</summary>
        public static T SetLoops<T>(this T t, int loops) where T : Tween { t.loops = loops == 0 ? 1 : loops; return t; }
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        /// <summary>The end value is added to the start value read when the tween starts.</summary>
        public static T SetRelative<T>(this T t, bool isRelative = true) where T : Tween { t.relative = isRelative; return t; }
        /// <summary>Starts from fromValue (set at once when setImmediately) instead of the current value.</summary>
        public static TweenerCore<T> From<T>(this TweenerCore<T> t, T fromValue, bool setImmediately = true, bool isRelative = false)
        {
            // isRelative is not passed on, so a relative From starts at fromValue itself, whereas
            // DOTween adds fromValue to the current value.
            t.From(fromValue, setImmediately);
            return t;
        }
    }

    public static class TweenExtensions
    {
        /// <summary>
        /// Play returns the tween untouched, since tweens here cannot be paused; DOTween's Play
        /// resumes a paused tween.
        /// </summary>
        public static T Play<T>(this T t) where T : Tween => t;
        public static void Kill(this Tween t, bool complete = false) => t.Kill(complete);
    }

    public static class ShortcutExtensions
    {
        static readonly Func<Vector3, Vector3, Vector3> AddV3 = (a, b) => a + b;
        static readonly Func<Vector2, Vector2, Vector2> AddV2 = (a, b) => a + b;
        static readonly Func<float, float, float> AddF = (a, b) => a + b;
        static readonly Func<float, float, float, float> LerpF = (a, b, p) => a + (b - a) * p;

        static TweenerCore<Vector3> V3(UObject target, Func<Vector3> get, Action<Vector3> set, Vector3 end, float duration) =>
            new TweenerCore<Vector3>(target, get, set, end, duration, Vector3.LerpUnclamped, AddV3);
        static TweenerCore<Vector2> V2(UObject target, Func<Vector2> get, Action<Vector2> set, Vector2 end, float duration) =>
            new TweenerCore<Vector2>(target, get, set, end, duration, Vector2.LerpUnclamped, AddV2);
        static TweenerCore<float> F(UObject target, Func<float> get, Action<float> set, float end, float duration) =>
            new TweenerCore<float>(target, get, set, end, duration, LerpF, AddF);

        /// <summary>
        /// snapping is ignored here and in the RectTransform shortcuts below; DOTween rounds the
        /// tweened values to whole numbers when it is true.
        /// </summary>
        public static TweenerCore<Vector3> DOMove(this Transform t, Vector3 endValue, float duration, bool snapping = false) =>
            V3(t, () => t.position, v => t.position = v, endValue, duration);
        public static TweenerCore<Vector3> DOScale(this Transform t, Vector3 endValue, float duration) =>
            V3(t, () => t.localScale, v => t.localScale = v, endValue, duration);

        /// <summary>Euler-angle tween; Fast takes the short way round, FastBeyond360 turns the full amount.</summary>
        public static TweenerCore<Vector3> DORotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            static float Short(float a, float b) { float d = (b - a) % 360; return d > 180 ? d - 360 : d < -180 ? d + 360 : d; }
            Func<Vector3, Vector3, float, Vector3> lerp = mode == RotateMode.Fast
                ? (a, b, p) => a + new Vector3(Short(a.x, b.x), Short(a.y, b.y), Short(a.z, b.z)) * p
                : Vector3.LerpUnclamped;
            return new TweenerCore<Vector3>(t, () => t.eulerAngles, v => t.eulerAngles = v, endValue, duration, lerp, AddV3);
        }

        /// <summary>Random offsets that fade out (when fadeOut) and end where the shake began.</summary>
        static TweenerCore<Vector3> Shake(UObject target, Func<Vector3> get, Action<Vector3> set, float duration, Vector3 strength, int vibrato, bool fadeOut)
        {
            int n = Math.Max(2, (int)(vibrato * duration));
            var pts = new Vector3[n + 1];
            for (int i = 1; i < n; i++)
            {
                float f = fadeOut ? 1 - i / (float)n : 1;
                pts[i] = Vector3.Scale(strength, new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f))) * f;
            }
            Vector3 Offset(float p)
            {
                float x = Math.Clamp(p, 0, 1) * n;
                int i = Math.Min((int)x, n - 1);
                return Vector3.LerpUnclamped(pts[i], pts[i + 1], x - i);
            }
            var tw = new TweenerCore<Vector3>(target, get, set, Vector3.zero, duration, (s, _, p) => s + Offset(p), AddV3);
            tw.ease = Ease.Linear;
            return tw;
        }

        /// <summary>
        /// randomness is ignored here and in DOShakePosition, and each axis gets its own random
        /// offset; DOTween uses randomness to vary the shake direction.
        /// </summary>
        public static TweenerCore<Vector3> DOShakeRotation(this Transform t, float duration, float strength = 90, int vibrato = 10, float randomness = 90, bool fadeOut = true) =>
            Shake(t, () => t.localEulerAngles, v => t.localEulerAngles = v, duration, Vector3.one * strength, vibrato, fadeOut);
        public static TweenerCore<Vector3> DOShakePosition(this Camera c, float duration, float strength = 3, int vibrato = 10, float randomness = 90, bool fadeOut = true) =>
            Shake(c, () => c.transform.localPosition, v => c.transform.localPosition = v, duration, new Vector3(strength, strength, 0), vibrato, fadeOut);

        public static TweenerCore<float> DOFade(this AudioSource a, float endValue, float duration) =>
            F(a, () => a.volume, v => a.volume = v, endValue, duration);
        public static TweenerCore<float> DOFade(this SpriteRenderer r, float endValue, float duration) =>
            F(r, () => r.color.a, v => r.color = new Color(r.color.r, r.color.g, r.color.b, v), endValue, duration);
        /// <summary>Image, Text and TMP_Text alpha.</summary>
        public static TweenerCore<float> DOFade(this Graphic g, float endValue, float duration) =>
            F(g, () => g.color.a, v => g.color = new Color(g.color.r, g.color.g, g.color.b, v), endValue, duration);

        public static TweenerCore<Vector2> DOAnchorPos(this RectTransform t, Vector2 endValue, float duration, bool snapping = false) =>
            V2(t, () => t.anchoredPosition, v => t.anchoredPosition = v, endValue, duration);
        public static TweenerCore<float> DOAnchorPosX(this RectTransform t, float endValue, float duration, bool snapping = false) =>
            F(t, () => t.anchoredPosition.x, x => t.anchoredPosition = new Vector2(x, t.anchoredPosition.y), endValue, duration);
        public static TweenerCore<Vector2> DOSizeDelta(this RectTransform t, Vector2 endValue, float duration, bool snapping = false) =>
            V2(t, () => t.sizeDelta, v => t.sizeDelta = v, endValue, duration);

        /// <summary>Kills the running tweens whose target is this component.</summary>
        public static int DOKill(this Component target, bool complete = false) => DOTween.Kill(target, complete);
    }
}
