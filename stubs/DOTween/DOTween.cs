// Stand-in for DOTween (DG.Tweening): the static entry points and extension methods the game calls.
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening.Core;

namespace DG.Tweening
{
    /// <summary>
    /// Each entry point builds a TweenerCore or a Sequence from a getter, a setter, an end value
    /// and an interpolation function, with the animated object as target for the shortcut
    /// extensions and null for DOTween.To and DOVirtual.Float; the settings extensions write fields
    /// on the tween and return it so calls can be chained.
    /// </summary>
    public static class DOTween
    {
        public static Sequence Sequence() => new Sequence();

        public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration) =>
            new TweenerCore<int>(getter, setter, endValue, duration, (a, b, t) => Mathf.RoundToInt(a + (b - a) * t), null);

        public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration) =>
            new TweenerCore<Vector3>(getter, setter, endValue, duration, Vector3.LerpUnclamped, null);

        public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration) =>
            new TweenerCore<Color>(getter, setter, endValue, duration, Color.LerpUnclamped, null);

        public static void KillAll(bool complete = false) => TweenManager.KillAll(complete);
    }

    public static class DOVirtual
    {
        public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true) =>
            DOTween.Sequence().AppendInterval(delay).OnComplete(callback).SetUpdate(ignoreTimeScale);

        public static Tweener Float(float from, float to, float duration, TweenCallback<float> onVirtualUpdate) =>
            new TweenerCore<float>(() => from, x =>
            {
                try { onVirtualUpdate(x); }
                catch (System.Exception e) { Debug.LogException(e); }
            }, to, duration, (a, b, t) => a + (b - a) * t, null);
    }

    public static class ShortcutExtensions
    {
        static Tweener V3(Transform target, DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 end, float duration) =>
            new TweenerCore<Vector3>(getter, setter, end, duration, Vector3.LerpUnclamped, target);

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) =>
            V3(target, () => target.localScale, x => target.localScale = x, endValue, duration);

        public static Tweener DOScale(this Transform target, float endValue, float duration) =>
            target.DOScale(new Vector3(endValue, endValue, endValue), duration);

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration) =>
            V3(target, () => target.position, x => target.position = x, endValue, duration);

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration) =>
            V3(target, () => target.localPosition, x => target.localPosition = x, endValue, duration);

        // Turns the shortest way to the given local euler angles.
        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration) =>
            new TweenerCore<Quaternion>(() => target.localRotation, x => target.localRotation = x,
                Quaternion.Euler(endValue), duration, Quaternion.SlerpUnclamped, target);

        public static Tweener DOColor(this LineRenderer target, Color2 startValue, Color2 endValue, float duration) =>
            new TweenerCore<Color2>(() => startValue, x => { target.startColor = x.ca; target.endColor = x.cb; }, endValue, duration,
                (a, b, t) => new Color2(Color.LerpUnclamped(a.ca, b.ca, t), Color.LerpUnclamped(a.cb, b.cb, t)), target);
    }

    public static class DOTweenModuleUI
    {
        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration) =>
            new TweenerCore<float>(() => target.alpha, x => target.alpha = x, endValue, duration, (a, b, t) => a + (b - a) * t, target);

        public static Tweener DOColor(this Graphic target, Color endValue, float duration) =>
            new TweenerCore<Color>(() => target.color, x => target.color = x, endValue, duration, Color.LerpUnclamped, target);
    }

    public static class TweenSettingsExtensions
    {
        public static Sequence Append(this Sequence s, Tween t) => s.Place(s.duration, t);
        public static Sequence Join(this Sequence s, Tween t) => s.JoinLast(t);
        public static Sequence AppendInterval(this Sequence s, float interval) => s.AddInterval(interval);

        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.unscaled = isIndependentUpdate; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.loops = loops == 0 ? 1 : loops;
            t.loopType = loopType;
            return t;
        }
    }

    public static class TweenExtensions
    {
        public static void Kill(this Tween t, bool complete = false) => t?.DoKill(complete);
        public static T Pause<T>(this T t) where T : Tween { t.playing = false; return t; }
        public static T Play<T>(this T t) where T : Tween { t.playing = true; return t; }
    }
}
