// Stand-in for DOTween (DG.Tweening): tweens, tweeners and sequences, advanced by DOTween.Step.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;

namespace DG.Tweening
{
    public abstract class Tween
    {
        internal object id, target;
        internal float delay, delayLeft, elapsed;
        internal int loops = 1, completedLoops;
        internal Ease ease = Ease.OutQuad;
        internal UnityEngine.AnimationCurve curve;
        internal UpdateType updateType;
        internal bool independent, relative, isFrom, autoKill = true, active = true, playing = true, started, complete;
        internal Sequence parent;
        internal TweenCallback onComplete, onUpdate, onStepComplete;

        internal abstract float Duration { get; }
        internal float FullDuration { get { return Duration * Math.Max(loops, 1); } }
        internal virtual void Startup() { }
        internal abstract void Apply(float pos);   // pos: time within the current loop
        internal virtual void LoopRestart() { }

        internal void Rewind() { elapsed = 0; completedLoops = 0; complete = false; LoopRestart(); }

        internal void Advance(float dt)
        {
            if (!playing || complete) return;
            if (delayLeft > 0)
            {
                delayLeft -= dt;
                if (delayLeft > 0) return;
                dt = -delayLeft;
                delayLeft = 0;
            }
            Goto(elapsed + dt);
        }

        // Moves to time t (loops included, delay excluded), firing the callbacks passed on the way.
        internal void Goto(float t)
        {
            if (!started) { started = true; Startup(); }
            float d = Duration;
            int n = loops < 0 ? -1 : Math.Max(loops, 1);
            bool end = d <= 0 || n > 0 && t >= d * n;
            int done = end ? Math.Max(n, 1) - 1 : (int)(t / d);
            while (completedLoops < done)
            {
                Apply(d);
                completedLoops++;
                LoopRestart();
                onStepComplete?.Invoke();
            }
            elapsed = t;
            Apply(end ? d : t - done * d);
            onUpdate?.Invoke();
            if (!end) return;
            complete = true;
            onStepComplete?.Invoke();
            onComplete?.Invoke();
            if (parent == null && autoKill) active = false;
        }

        internal void Complete()
        {
            if (!active || loops < 0 || complete) return;
            delayLeft = 0;
            Goto(FullDuration);
        }
    }

    public abstract class Tweener : Tween
    {
        public abstract Tweener ChangeStartValue(object newStartValue, float newDuration);
    }

    sealed class TweenerCore<T> : Tweener
    {
        readonly DOGetter<T> getter;
        readonly DOSetter<T> setter;
        readonly Func<T, T, float, T> lerp;
        readonly Func<T, T, T> add;
        T start, end;
        float duration;

        internal TweenerCore(DOGetter<T> getter, DOSetter<T> setter, T end, float duration, Func<T, T, float, T> lerp, Func<T, T, T> add)
        {
            this.getter = getter; this.setter = setter; this.end = end; this.duration = duration; this.lerp = lerp; this.add = add;
        }

        internal override float Duration { get { return duration; } }

        internal override void Startup()
        {
            start = getter();
            if (isFrom)
            {
                T from = relative ? add(start, end) : end;
                end = start;
                start = from;
            }
            else if (relative) end = add(start, end);
        }

        internal override void Apply(float pos)
        {
            setter(lerp(start, end, DOTween.Evaluate(ease, curve, duration > 0 ? pos / duration : 1)));
        }

        /// <summary>
        /// The tween is not rewound in this stub: elapsed time and completed loops stay, so the new
        /// start applies from the current position onward. DOTween's ChangeStartValue instead
        /// rewinds the tween without pausing it.
        /// </summary>
        public override Tweener ChangeStartValue(object newStartValue, float newDuration)
        {
            if (!started) { started = true; Startup(); }
            start = (T)Convert.ChangeType(newStartValue, typeof(T));
            if (newDuration > 0) duration = newDuration;
            return this;
        }
    }

    public sealed class Sequence : Tween
    {
        readonly List<KeyValuePair<float, Tween>> items = new List<KeyValuePair<float, Tween>>();
        readonly List<KeyValuePair<float, TweenCallback>> callbacks = new List<KeyValuePair<float, TweenCallback>>();
        float duration, lastInsert, lastPos = -1;

        internal Sequence() { }

        internal override float Duration { get { return duration; } }

        public Sequence Append(Tween t) { return Insert(duration, t); }
        public Sequence Join(Tween t) { return Insert(lastInsert, t); }
        public Sequence AppendInterval(float interval) { duration += interval; return this; }

        // The nested tween's delay becomes part of its place in the timeline, as in DOTween.
        public Sequence Insert(float atPosition, Tween t)
        {
            DOTween.tweens.Remove(t);
            t.parent = this;
            atPosition += t.delay;
            t.delay = t.delayLeft = 0;
            if (t.loops < 0) t.loops = 1;
            lastInsert = atPosition;
            items.Add(new KeyValuePair<float, Tween>(atPosition, t));
            duration = Math.Max(duration, atPosition + t.FullDuration);
            return this;
        }

        public Sequence InsertCallback(float atPosition, TweenCallback callback)
        {
            callbacks.Add(new KeyValuePair<float, TweenCallback>(atPosition, callback));
            duration = Math.Max(duration, atPosition);
            return this;
        }

        internal override void Apply(float pos)
        {
            for (int i = 0; i < callbacks.Count; i++)
                if (callbacks[i].Key > lastPos && callbacks[i].Key <= pos) callbacks[i].Value();
            for (int i = 0; i < items.Count; i++)
            {
                var t = items[i].Value;
                if (pos >= items[i].Key && !t.complete) t.Goto(Math.Min(pos - items[i].Key, t.FullDuration));
            }
            lastPos = pos;
        }

        internal override void LoopRestart()
        {
            lastPos = -1;
            foreach (var item in items) item.Value.Rewind();
        }
    }
}
