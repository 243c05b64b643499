// Stand-in for the engine's GameObject: components, tag, layer, activation and lookup of scene objects.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal static long lastSerial;

        internal readonly List<Component> components = new List<Component>();
        internal readonly long serial = ++lastSerial;
        internal bool activeFlag = true;
        internal bool isPrefab;
        internal bool keep;
        internal bool dying;

        public string tag = "Untagged";
        public int layer;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            Attach(transform);
            Host.objects.Add(this);
        }

        public Transform transform { get; }

        public GameObject gameObject => this;

        public bool activeSelf => activeFlag;

        public bool activeInHierarchy => activeFlag && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        // A scene object (not part of a prefab) that is not destroyed.
        internal bool InScene => !destroyed && !transform.root.gameObject.isPrefab;

        internal bool Live => InScene && activeInHierarchy;

        public Rigidbody rigidbody => GetComponent<Rigidbody>();

        public Renderer renderer => GetComponent<Renderer>();

        public Animation animation => GetComponent<Animation>();

        public void SetActive(bool value)
        {
            if (activeFlag == value)
                return;
            activeFlag = value;
            Host.RefreshTree(this);
        }

        public bool CompareTag(string tag)
        {
            return this.tag == tag;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T found && !c.destroyed)
                    return found;
            return default;
        }

        internal Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (type.IsInstanceOfType(c) && !c.destroyed)
                    return c;
            return null;
        }

        public T GetComponentInChildren<T>()
        {
            if (!activeInHierarchy)
                return default;
            T found = GetComponent<T>();
            if (found != null)
                return found;
            foreach (Transform child in transform.children)
            {
                found = child.gameObject.GetComponentInChildren<T>();
                if (found != null)
                    return found;
            }
            return default;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type t in required.types)
                    if (GetComponent(t) == null)
                        AddComponent(t);
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            if (c is MonoBehaviour b)
                Host.Refresh(b);
            return c;
        }

        internal void Attach(Component c)
        {
            c.owner = this;
            components.Add(c);
            if (c is MonoBehaviour b)
                Host.behaviours.Add(b);
            else if (c is Rigidbody r)
                Host.bodies.Add(r);
            else if (c is Renderer rd)
                Host.renderers.Add(rd);
        }

        /// <summary>
        /// A slash after the first character is compared as part of the name here, where the engine
        /// reads such a name as a path down the hierarchy.
        /// </summary>
        public static GameObject Find(string name)
        {
            bool rootOnly = name.StartsWith("/");
            if (rootOnly)
                name = name.Substring(1);
            foreach (GameObject go in Host.objects)
                if (go.name == name && go.Live && (!rootOnly || go.transform.parent is null))
                    return go;
            return null;
        }

        /// <summary>
        /// A tag that is not defined gives an empty array here, where the engine throws.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            var found = new List<GameObject>();
            foreach (GameObject go in Host.objects)
                if (go.tag == tag && go.Live)
                    found.Add(go);
            return found.ToArray();
        }
    }
}
