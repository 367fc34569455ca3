// Stand-in for DOTween (DG.Tweening): tweens that run over Time.deltaTime with ease, delay, id and
// callbacks, updated each frame by a hidden behaviour; Kill stops them by target or id.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// DOTween's own Ease has many more curves, such as sine, cubic and elastic, and gives its
    /// members other numeric values. Only these three exist here.
    /// </summary>
    public enum Ease { Linear, InQuad, OutQuad }

    public class Tween
    {
        internal object target, id;
        internal float duration, delay, elapsed;
        internal Ease ease = Ease.OutQuad;
        internal Action<float> apply;
        internal Action begin, onStart, onComplete;
        internal bool started, killed;

        /// <summary>Advances by dt; false once it has finished.</summary>
        internal bool Step(float dt)
        {
            elapsed += dt;
            if (elapsed < delay) return true;
            if (!started) { started = true; begin(); onStart?.Invoke(); }
            float t = duration <= 0 ? 1 : Mathf.Clamp01((elapsed - delay) / duration);
            apply(ease == Ease.InQuad ? t * t : ease == Ease.OutQuad ? t * (2 - t) : t);
            if (t < 1) return true;
            onComplete?.Invoke();
            return false;
        }
    }

    public class Tweener : Tween { }

    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();
        static GameObject driver;

        static DOTween() { Engine.Resetting += () => { tweens.Clear(); driver = null; }; }

        class Driver : MonoBehaviour
        {
            void Update()
            {
                foreach (Tween t in tweens.ToList())
                    if (!t.killed && !t.Step(Time.deltaTime)) t.killed = true;
                tweens.RemoveAll(t => t.killed);
            }
        }

        internal static Tweener Add<T>(object target, Func<T> getter, Action<T> setter, T endValue, float duration, Func<T, T, float, T> lerp)
        {
            if (!driver)
            {
                driver = new GameObject("[DOTween]");
                driver.hideFlags = HideFlags.HideAndDontSave;
                driver.AddComponent<Driver>();
                UnityEngine.Object.DontDestroyOnLoad(driver);
            }
            T from = default(T);
            var tween = new Tweener { target = target, duration = duration };
            tween.begin = () => from = getter();
            tween.apply = t => setter(lerp(from, endValue, t));
            tweens.Add(tween);
            return tween;
        }

        public static Tweener To(Func<float> getter, Action<float> setter, float endValue, float duration) =>
            Add(null, getter, setter, endValue, duration, Mathf.Lerp);

        public static Tweener To(Func<Vector3> getter, Action<Vector3> setter, Vector3 endValue, float duration) =>
            Add(null, getter, setter, endValue, duration, Vector3.Lerp);

        /// <summary>Kills the tweens whose target or id is this; returns how many.</summary>
        public static int Kill(object targetOrId)
        {
            int n = 0;
            foreach (Tween t in tweens.Where(t => !t.killed && (Equals(t.target, targetOrId) || Equals(t.id, targetOrId)))) { t.killed = true; n++; }
            return n;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T SetId<T>(this T t, object id) where T : Tween { t.id = id; return t; }
        public static T OnStart<T>(this T t, Action action) where T : Tween { t.onStart = action; return t; }
        public static T OnComplete<T>(this T t, Action action) where T : Tween { t.onComplete = action; return t; }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration) =>
            DOTween.Add(target, () => target.alpha, a => target.alpha = a, endValue, duration, Mathf.Lerp);

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration) =>
            DOTween.Add(target, () => target.anchoredPosition, p => target.anchoredPosition = p, endValue, duration, (a, b, t) => Vector3.Lerp(a, b, t));

        public static int DOKill(this Component target) => DOTween.Kill(target);
    }
}
