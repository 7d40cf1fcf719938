// Stand-in for UnityEngine's coroutine types: the yield instructions, Coroutine and AsyncOperation.
using System;
using System.Collections;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public class AsyncOperation : YieldInstruction
    {
        internal string sceneName;
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
        public bool allowSceneActivation = true;
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal object waitFor;      // what the routine last yielded
        internal float resumeAt;      // for WaitForSeconds, in scaled time
        internal int yieldFrame;
        internal bool done;
        internal Coroutine waiter;    // a coroutine that yielded this one

        // Runs the routine to its next yield; a nested routine runs as a coroutine of the same owner.
        internal void Advance()
        {
            while (!done)
            {
                bool more;
                try { more = routine.MoveNext(); }
                catch (Exception e) { Engine.Report(e); more = false; }
                if (done) return;
                if (!more) { Finish(); return; }
                var y = routine.Current;
                if (y is IEnumerator nested) y = owner.StartCoroutine(nested);
                if (y is Coroutine child)
                {
                    if (child.done) continue;
                    child.waiter = this;
                }
                waitFor = y;
                yieldFrame = Time.frameCount;
                if (y is WaitForSeconds w) resumeAt = Time.time + w.seconds;
                return;
            }
        }

        internal void Finish()
        {
            done = true;
            Engine.coroutines.Remove(this);
            var w = waiter;
            waiter = null;
            if (w != null && !w.done) w.Advance();
        }

        // Whether the routine may go on in the pass after Update.
        internal bool ReadyAfterUpdate()
        {
            if (waitFor is WaitForEndOfFrame || waitFor is WaitForFixedUpdate || waitFor is Coroutine) return false;
            if (waitFor is AsyncOperation op) return op.isDone;
            if (waitFor is WaitForSeconds) return Time.frameCount > yieldFrame && Time.time >= resumeAt;
            return Time.frameCount > yieldFrame;
        }
    }
}
