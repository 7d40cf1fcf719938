// Stand-in for DOTween (DG.Tweening): shortcut, settings and control extensions, as far as the game calls them.
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.Vec(() => target.localScale, x => target.localScale = x, endValue, duration, target);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.Vec(() => target.localPosition, x => target.localPosition = x, endValue, duration, target);
        }

        // The game passes snapping false only.
        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return DOTween.Float(() => target.localPosition.x, x => { var p = target.localPosition; target.localPosition = new Vector3(x, p.y, p.z); }, endValue, duration, target);
        }

        /// <summary>
        /// In this stub snapping is ignored, and DOLocalMoveX ignores it too. In DOTween, true
        /// rounds every tweened value to a whole number.
        /// </summary>
        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return DOTween.Float(() => target.localPosition.y, y => { var p = target.localPosition; target.localPosition = new Vector3(p.x, y, p.z); }, endValue, duration, target);
        }

        // Euler angles run from the current ones to endValue without wrapping; LocalAxisAdd adds endValue to them.
        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode)
        {
            var t = DOTween.Vec(() => target.localEulerAngles, x => target.localEulerAngles = x, endValue, duration, target);
            if (mode == RotateMode.LocalAxisAdd) t.relative = true;
            return t;
        }

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode)
        {
            var t = DOTween.Vec(() => target.eulerAngles, x => target.eulerAngles = x, endValue, duration, target);
            if (mode == RotateMode.LocalAxisAdd) t.relative = true;
            return t;
        }

        public static Tweener DOColor(this Material target, Color endValue, float duration)
        {
            return DOTween.Col(() => target.color, x => target.color = x, endValue, duration, target);
        }

        public static Tweener DOColor(this Material target, Color endValue, string property, float duration)
        {
            return DOTween.Col(() => target.GetColor(property), x => target.SetColor(property, x), endValue, duration, target);
        }

        public static Tweener DOFade(this Material target, float endValue, float duration)
        {
            return DOTween.Float(() => target.color.a, a => { var c = target.color; c.a = a; target.color = c; }, endValue, duration, target);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; t.curve = null; return t; }
        public static T SetEase<T>(this T t, AnimationCurve animCurve) where T : Tween { t.curve = animCurve; return t; }
        public static T SetLoops<T>(this T t, int loops) where T : Tween { t.loops = loops; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween { t.loops = loops; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = t.delayLeft = delay; return t; }
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { return t.SetUpdate(UpdateType.Normal, isIndependentUpdate); }
        public static T SetUpdate<T>(this T t, UpdateType updateType) where T : Tween { return t.SetUpdate(updateType, false); }
        public static T SetUpdate<T>(this T t, UpdateType updateType, bool isIndependentUpdate) where T : Tween
        {
            t.updateType = updateType;
            t.independent = isIndependentUpdate;
            return t;
        }
        public static T SetRelative<T>(this T t) where T : Tween { t.relative = true; return t; }
        public static T SetRelative<T>(this T t, bool isRelative) where T : Tween { t.relative = isRelative; return t; }
        public static T SetId<T>(this T t, object id) where T : Tween { t.id = id; return t; }
        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion) where T : Tween { t.autoKill = autoKillOnCompletion; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { t.onUpdate = action; return t; }
        public static T OnStepComplete<T>(this T t, TweenCallback action) where T : Tween { t.onStepComplete = action; return t; }
        /// <summary>
        /// In this stub, the target keeps its current value until the tween first advances, after
        /// any delay, because Startup runs only on the first Goto. DOTween instead sends the target
        /// to the from value as soon as From is called.
        /// </summary>
        public static T From<T>(this T t) where T : Tweener { t.isFrom = true; return t; }
    }

    public static class TweenExtensions
    {
        /// <summary>
        /// Unlike DOTween's Kill(bool complete), this has no complete option: the tween is flagged
        /// inactive and stops without being sent to its end value.
        /// </summary>
        public static void Kill(this Tween t) { t.active = false; }
        public static bool IsActive(this Tween t) { return t.active && (t.parent == null || t.parent.active); }
        public static bool IsPlaying(this Tween t) { return t.IsActive() && t.playing && !t.complete; }
        public static T Play<T>(this T t) where T : Tween { t.playing = true; return t; }
        public static T Pause<T>(this T t) where T : Tween { t.playing = false; return t; }

        public static void Restart(this Tween t)
        {
            if (!t.active) return;
            t.Rewind();
            t.delayLeft = t.delay;
            t.playing = true;
        }
    }
}
