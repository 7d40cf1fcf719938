// Stand-in for UnityEngine.GameObject: a named node holding a Transform and components, active or not.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> all = new List<GameObject>();   // objects in the scene
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfValue = true, inScene, keepOnLoad;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, true) { }
        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            var t = new Transform();
            t.gameObject = this;
            components.Add(t);
            this.inScene = inScene;
            if (inScene) all.Add(this);
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return activeSelfValue; } }
        public bool activeInHierarchy
        {
            get
            {
                var p = transform.parent;
                return activeSelfValue && !destroyed && (p != null ? p.gameObject.activeInHierarchy : inScene);
            }
        }

        public void SetActive(bool value)
        {
            if (activeSelfValue == value) return;
            activeSelfValue = value;
            Activate();
        }

        // Brings every behaviour in this tree to the state its activity asks for (Awake, OnEnable, OnDisable).
        internal void Activate()
        {
            foreach (var c in components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed) mb.Refresh();
            foreach (var child in transform.children.ToArray())
                child.gameObject.Activate();
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            // Only m_Type0 is added here, while Unity also adds the second and third types a
            // RequireComponent names.
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(req.m_Type0) == null) AddComponent(req.m_Type0);
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            if (c is MonoBehaviour mb) mb.Refresh();
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type) { return components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed); }
        public T[] GetComponents<T>() { return Found<T>(components); }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<Component>();
            transform.Each(t => { if (includeInactive || t.gameObject.activeInHierarchy || !inScene) list.AddRange(t.gameObject.components); });
            return Found<T>(list);
        }
        public void GetComponentsInChildren<T>(List<T> result)
        {
            result.Clear();
            result.AddRange(GetComponentsInChildren<T>(false));
        }
        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
                if (t.gameObject.activeInHierarchy || !inScene)
                {
                    var c = t.gameObject.GetComponent(typeof(T));
                    if (c != null) return (T)(object)c;
                }
            return default(T);
        }

        static T[] Found<T>(List<Component> list) { return list.Where(c => c is T && !c.destroyed).Cast<T>().ToArray(); }

        // Calls the named method on every MonoBehaviour of this object (SendMessage).
        public void SendMessage(string methodName, object value)
        {
            foreach (var c in components.ToArray())
                if (c is MonoBehaviour mb) mb.CallMessage(methodName, value);
        }
    }
}
