// Stand-in for DOTween (DG.Tweening): the static entry, the enums, the per-frame driver and the easing.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
    // Numeric order is DOTween's own: Ease is a serialized field type.
    public enum Ease
    {
        Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic,
        InQuart, OutQuart, InOutQuart, InQuint, OutQuint, InOutQuint, InExpo, OutExpo, InOutExpo,
        InCirc, OutCirc, InOutCirc, InElastic, OutElastic, InOutElastic, InBack, OutBack, InOutBack,
        InBounce, OutBounce, InOutBounce, Flash, InFlash, OutFlash, InOutFlash, INTERNAL_Zero, INTERNAL_Custom
    }

    public enum LoopType { Restart }
    public enum RotateMode { FastBeyond360 = 1, LocalAxisAdd = 3 }
    public enum UpdateType { Normal, Late }
    public enum LogBehaviour { Default }

    public static class DOTween
    {
        internal static readonly List<Tween> tweens = new List<Tween>();
        static DOTweenComponent driver;

        /// <summary>
        /// Every argument is ignored in this stub. DOTween's Init, by contrast, applies the
        /// recycling, safe-mode and log settings passed to it.
        /// </summary>
        public static void Init(bool recycleAllByDefault, bool useSafeMode, LogBehaviour logBehaviour) { }

        public static Tweener To(DOSetter<float> setter, float startValue, float endValue, float duration)
        {
            return To(() => startValue, setter, endValue, duration);
        }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return Float(getter, setter, endValue, duration, null);
        }

        public static Sequence Sequence() { return Add(new Sequence(), null); }

        /// <summary>
        /// Only the id set with SetId is matched here. DOTween instead kills every tween whose id
        /// or target equals the argument. Tweens made by the shortcut extensions keep their object
        /// in target, not id, so passing a transform or material kills none of them unless SetId
        /// also set it.
        /// </summary>
        public static void Kill(object targetOrId, bool complete)
        {
            foreach (var t in tweens.ToArray())
                if (t.active && Equals(t.id, targetOrId))
                {
                    if (complete) t.Complete();
                    t.active = false;
                }
        }

        public static void CompleteAll()
        {
            foreach (var t in tweens.ToArray()) t.Complete();
        }

        internal static Tweener Float(DOGetter<float> g, DOSetter<float> s, float end, float d, object target)
        {
            return Add(new TweenerCore<float>(g, s, end, d, (a, b, f) => a + (b - a) * f, (a, b) => a + b), target);
        }

        internal static Tweener Vec(DOGetter<Vector3> g, DOSetter<Vector3> s, Vector3 end, float d, object target)
        {
            return Add(new TweenerCore<Vector3>(g, s, end, d, (a, b, f) => a + (b - a) * f, (a, b) => a + b), target);
        }

        internal static Tweener Col(DOGetter<Color> g, DOSetter<Color> s, Color end, float d, object target)
        {
            return Add(new TweenerCore<Color>(g, s, end, d, (a, b, f) => a + (b - a) * f, (a, b) => a + b), target);
        }

        static T Add<T>(T t, object target) where T : Tween
        {
            if (driver == null)
            {
                tweens.Clear();   // tweens of an earlier, torn-down driver
                var go = new GameObject("[DOTween]");
                driver = go.AddComponent<DOTweenComponent>();
                Object.DontDestroyOnLoad(go);
            }
            t.target = target;
            tweens.Add(t);
            return t;
        }

        // Safe mode: a tween whose target is gone, or whose setter or callback throws, is killed.
        internal static void Step(UpdateType type)
        {
            foreach (var t in tweens.ToArray())
            {
                if (!t.active || t.updateType != type) continue;
                if (t.target is Object o && o == null) { t.active = false; continue; }
                try { t.Advance(t.independent ? Time.unscaledDeltaTime : Time.deltaTime); }
                catch (Exception e) { Debug.LogWarning("DOTween: a tween threw and was killed: " + e); t.active = false; }
            }
            tweens.RemoveAll(t => !t.active);
        }

        // Ease families in enum order (In, Out, InOut each); Bounce and Flash run linear.
        internal static float Evaluate(Ease ease, AnimationCurve curve, float f)
        {
            if (curve != null) return curve.Evaluate(f);
            int e = ease == Ease.Unset ? (int)Ease.OutQuad : (int)ease;
            if (e < (int)Ease.InSine || e > (int)Ease.InOutBack) return f;
            int family = (e - 2) / 3, kind = (e - 2) % 3;
            if (kind == 0) return In(family, f);
            if (kind == 1) return 1 - In(family, 1 - f);
            return f < 0.5f ? In(family, 2 * f) / 2 : 1 - In(family, 2 - 2 * f) / 2;
        }

        static float In(int family, float f)
        {
            switch (family)
            {
                case 0: return 1 - (float)Math.Cos(f * Math.PI / 2);
                case 5: return f <= 0 ? 0 : (float)Math.Pow(2, 10 * (f - 1));
                case 6: return 1 - (float)Math.Sqrt(1 - f * f);
                case 7: return f <= 0 || f >= 1 ? f : -(float)(Math.Pow(2, 10 * (f - 1)) * Math.Sin((f - 1.075) * 2 * Math.PI / 0.3));
                case 8: return f * f * (2.70158f * f - 1.70158f);
                default: return (float)Math.Pow(f, family + 1);   // Quad to Quint
            }
        }
    }

    // Hidden object kept across scenes that advances every live tween each frame.
    sealed class DOTweenComponent : MonoBehaviour
    {
        void Update() { DOTween.Step(UpdateType.Normal); }
        void LateUpdate() { DOTween.Step(UpdateType.Late); }
    }
}
