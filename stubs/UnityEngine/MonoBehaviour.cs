// Stand-in for UnityEngine.MonoBehaviour: the life cycle called by reflection, coroutines and Invoke by name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, live, started;

        // Awake on first activation, then OnEnable/OnDisable as activity and `enabled` ask.
        internal void Refresh()
        {
            if (Engine.building || destroyed) return;
            if (gameObject.activeInHierarchy && !awoken) { awoken = true; CallMessage("Awake", null); }
            bool active = gameObject.activeInHierarchy && !destroyed;
            bool want = active && enabledValue;
            if (want && !live) { live = true; CallMessage("OnEnable", null); }
            else if (!want && live) { live = false; CallMessage("OnDisable", null); }
            if (!active) StopAllCoroutines();
        }

        // Runs Start (as a coroutine if it yields) once, before the first Update.
        internal void CallStart()
        {
            started = true;
            var m = Engine.FindMethod(GetType(), "Start", 0);
            if (m == null) return;
            if (m.ReturnType == typeof(IEnumerator)) { var e = (IEnumerator)Engine.Call(this, m, null); if (e != null) StartCoroutine(e); }
            else Engine.Call(this, m, null);
        }

        internal void CallMessage(string methodName, object arg)
        {
            var m = Engine.FindMethod(GetType(), methodName, arg == null ? 0 : 1) ?? Engine.FindMethod(GetType(), methodName, 0);
            if (m != null) Engine.Call(this, m, m.GetParameters().Length == 0 ? null : new[] { arg });
        }

        public Coroutine StartCoroutine(IEnumerator routine) { return StartCoroutine(routine, null); }
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var m = Engine.FindMethod(GetType(), methodName, value == null ? 0 : 1) ?? Engine.FindMethod(GetType(), methodName, 0);
            if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            var e = (IEnumerator)Engine.Call(this, m, m.GetParameters().Length == 0 ? null : new[] { value });
            return e == null ? null : StartCoroutine(e, methodName);
        }

        Coroutine StartCoroutine(IEnumerator routine, string methodName)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = this, routine = routine, methodName = methodName };
            Engine.coroutines.Add(co);
            co.Advance();
            return co;
        }

        public void StopCoroutine(string methodName) { Engine.StopCoroutines(c => ReferenceEquals(c.owner, this) && c.methodName == methodName); }
        public void StopCoroutine(IEnumerator routine) { Engine.StopCoroutines(c => ReferenceEquals(c.owner, this) && ReferenceEquals(c.routine, routine)); }
        public void StopCoroutine(Coroutine routine) { Engine.StopCoroutines(c => ReferenceEquals(c, routine)); }
        public void StopAllCoroutines() { Engine.StopCoroutines(c => ReferenceEquals(c.owner, this)); }

        public void Invoke(string methodName, float time) { InvokeRepeating(methodName, time, 0f); }
        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            // Unity throws a UnityException for a repeat rate that is not zero but at most
            // 0.00001; this stub takes any rate without a check.
            Engine.invokes.Add(new Engine.Invocation { owner = this, methodName = methodName, at = Time.time + time, repeat = repeatRate });
        }
        public void CancelInvoke() { Engine.invokes.RemoveAll(i => ReferenceEquals(i.owner, this)); }
        public void CancelInvoke(string methodName) { Engine.invokes.RemoveAll(i => ReferenceEquals(i.owner, this) && i.methodName == methodName); }
        public bool IsInvoking(string methodName) { return Engine.invokes.Exists(i => ReferenceEquals(i.owner, this) && i.methodName == methodName); }
    }
}
