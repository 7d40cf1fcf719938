// Stand-in for the Unity player loop: the one entry the start program and the tests call to load scenes and run frames.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        // Scene name -> code that creates that scene's objects (given by the start program or a test).
        public static readonly Dictionary<string, Action> SceneBuilders = new Dictionary<string, Action>();
        // Build order of the scenes: a scene's index is its place here (unknown names are appended on load).
        public static readonly List<string> Scenes = new List<string>();
        // Exceptions thrown by scripts; like Unity, they are logged and the frame goes on.
        public static readonly List<Exception> Exceptions = new List<Exception>();
        /// <summary>
        /// Every frame moves all clocks by this same step, while Unity's frame length follows the
        /// real time each frame took.
        /// </summary>
        public static float frameStep = 1f / 30f;

        internal static string activeScene = "";
        internal static bool building;
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<KeyValuePair<Object, float>> toDestroy = new List<KeyValuePair<Object, float>>();
        static readonly List<AsyncOperation> loads = new List<AsyncOperation>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

        internal class Invocation { public MonoBehaviour owner; public string methodName; public float at, repeat; }

        // Loads a scene now: destroys what is not kept, builds the scene, wakes it and sends OnLevelWasLoaded
        // (not for the first scene, as in Unity).
        public static void LoadScene(string name)
        {
            bool first = activeScene == "";
            // The old scene is torn down and the new one built inside this call, while Unity
            // completes a non-async scene load in the next frame.
            foreach (var go in GameObject.all.ToArray())
                if (go.transform.parent == null && !go.keepOnLoad) DestroyNow(go);
            activeScene = name;
            if (!Scenes.Contains(name)) Scenes.Add(name);
            if (SceneBuilders.TryGetValue(name, out var build))
            {
                building = true;
                try { build(); }
                finally { building = false; }
                foreach (var go in GameObject.all.ToArray())
                    if (go.transform.parent == null && !go.destroyed) go.Activate();
            }
            if (!first) foreach (var mb in Live()) mb.CallMessage("OnLevelWasLoaded", Scenes.IndexOf(name));
        }

        public static void RunFrames(int count) { for (int i = 0; i < count; i++) Frame(frameStep); }
        public static void RunSeconds(float seconds) { RunFrames(Mathf.CeilToInt(seconds / frameStep)); }

        // One frame: Start, FixedUpdate steps, Update, invokes and coroutines, LateUpdate, end of frame, destruction, scene loads.
        public static void Frame(float dt)
        {
            Time.frameCount++;
            Time.unscaledDelta = dt;
            Time.realTime += dt;
            Time.frameDelta = dt * Time.timeScale;
            Time.scaledTime += Time.frameDelta;

            foreach (var mb in Live()) if (!mb.started && mb.live) mb.CallStart();
            Time.inFixedStep = true;
            // This loop has no cap on catch-up steps, while Unity limits the fixed steps in one
            // frame through Time.maximumDeltaTime.
            while (Time.fixedTime + Time.fixedDeltaTime <= Time.scaledTime)
            {
                Time.fixedTime += Time.fixedDeltaTime;
                foreach (var mb in Live()) if (mb.started && mb.live) mb.CallMessage("FixedUpdate", null);
                foreach (var co in coroutines.ToArray()) if (!co.done && co.waitFor is WaitForFixedUpdate) co.Advance();
            }
            Time.inFixedStep = false;

            foreach (var mb in Live()) if (!mb.started && mb.live) mb.CallStart();
            foreach (var mb in Live()) if (mb.started && mb.live) mb.CallMessage("Update", null);
            foreach (var inv in invokes.ToArray())
            {
                if (inv.at > Time.time || !invokes.Contains(inv)) continue;
                if (inv.repeat > 0f) inv.at += inv.repeat; else invokes.Remove(inv);
                if (!inv.owner) { invokes.Remove(inv); continue; }
                var m = FindMethod(inv.owner.GetType(), inv.methodName, 0);
                if (m == null) Debug.LogError("Trying to Invoke method: " + inv.owner.GetType().Name + "." + inv.methodName + " couldn't be called.");
                else Call(inv.owner, m, null);
            }
            foreach (var co in coroutines.ToArray()) if (!co.done && co.ReadyAfterUpdate()) co.Advance();
            foreach (var mb in Live()) if (mb.started && mb.live) mb.CallMessage("LateUpdate", null);
            foreach (var mb in Live())      // cameras render: their scripts get OnRenderImage
                if (mb.started && mb.live && mb.GetComponent<Camera>() != null && FindMethod(mb.GetType(), "OnRenderImage", 2) is MethodInfo ri)
                    Call(mb, ri, new object[] { new RenderTexture(Screen.width, Screen.height, 24), null });
            foreach (var co in coroutines.ToArray()) if (!co.done && co.waitFor is WaitForEndOfFrame) co.Advance();

            var due = toDestroy.FindAll(p => p.Value <= Time.time);
            toDestroy.RemoveAll(p => p.Value <= Time.time);
            foreach (var pair in due) DestroyNow(pair.Key);
            foreach (var op in loads.ToArray())
            {
                // An allowed load finishes in the first frame that sees it, while Unity spends
                // several frames loading and reports growing progress meanwhile.
                op.progress = 0.9f;
                if (!op.allowSceneActivation) continue;
                loads.Remove(op);
                LoadScene(op.sceneName);
                op.progress = 1f;
                op.isDone = true;
            }
        }

        // Destroys every object, forgets coroutines, invokes and loads, resets the clocks and re-reads PlayerPrefs.
        public static void Reset()
        {
            foreach (var go in GameObject.all.ToArray()) if (go.transform.parent == null) DestroyNow(go);
            GameObject.all.Clear();
            coroutines.Clear(); invokes.Clear(); toDestroy.Clear(); loads.Clear(); Exceptions.Clear();
            activeScene = "";
            Time.Reset();
            PlayerPrefs.Reload();
        }

        internal static AsyncOperation LoadAsync(string name)
        {
            var op = new AsyncOperation { sceneName = name };
            loads.Add(op);
            return op;
        }

        internal static void ScheduleDestroy(Object obj, float at) { toDestroy.Add(new KeyValuePair<Object, float>(obj, at)); }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                foreach (var child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
                foreach (var c in go.components.ToArray()) if (c is Transform) c.destroyed = true; else DestroyNow(c);
                go.transform.SetParentRaw(null);
                GameObject.all.RemoveAll(g => ReferenceEquals(g, go));
                go.destroyed = true;
            }
            else if (obj is Transform t) { if (!t.gameObject.destroyed) DestroyNow(t.gameObject); }
            else if (obj is MonoBehaviour mb)
            {
                mb.StopAllCoroutines();
                invokes.RemoveAll(i => ReferenceEquals(i.owner, mb));
                if (mb.live) { mb.live = false; mb.CallMessage("OnDisable", null); }
                if (mb.awoken) mb.CallMessage("OnDestroy", null);
                mb.destroyed = true;
                mb.gameObject.components.RemoveAll(c => ReferenceEquals(c, mb));
            }
            else
            {
                obj.destroyed = true;
                (obj as Component)?.gameObject.components.RemoveAll(c => ReferenceEquals(c, obj));
            }
        }

        internal static void StopCoroutines(Predicate<Coroutine> match)
        {
            foreach (var co in coroutines.ToArray())
                if (match(co)) { co.done = true; coroutines.Remove(co); }
        }

        // Sends a message (OnApplicationPause, OnApplicationQuit, ...) to every active behaviour.
        public static void SendToAll(string methodName, object arg)
        {
            foreach (var mb in Live()) mb.CallMessage(methodName, arg);
        }

        static List<MonoBehaviour> Live()
        {
            var list = new List<MonoBehaviour>();
            foreach (var go in GameObject.all.ToArray())
                if (go.activeInHierarchy)
                    foreach (var c in go.components.ToArray())
                        if (c is MonoBehaviour mb && mb.enabledValue && !mb.destroyed) list.Add(mb);
            return list;
        }

        // A script's own method of that name and parameter count, whatever its access, searched up to MonoBehaviour.
        internal static MethodInfo FindMethod(Type type, string name, int paramCount)
        {
            string key = type.FullName + ":" + name + ":" + paramCount;
            if (methods.TryGetValue(key, out var found)) return found;
            for (var t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == paramCount && !m.IsGenericMethodDefinition);
            return methods[key] = found;
        }

        internal static object Call(object target, MethodInfo m, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { Report(e.InnerException); return null; }
        }

        internal static void Report(Exception e)
        {
            Exceptions.Add(e);
            Debug.LogException(e);
        }
    }
}
