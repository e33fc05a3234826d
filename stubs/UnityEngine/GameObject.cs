// Stand-in for Unity's GameObject (UnityEngine); not the engine.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Transform tf;
        internal bool selfActive = true;
        internal SceneData sceneRaw;
        string tagName = "Untagged";

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            tf = new Transform();
            Attach(tf);
            sceneRaw = EngineHost.CurrentScene;
            EngineHost.objects.Add(this);
            foreach (Type t in components) AddComponent(t);
        }

        // A bare object for Instantiate: no transform yet, not registered.
        internal GameObject(string name, bool bare) { this.name = name; }

        public Transform transform => tf;
        /// <summary>
        /// Any string is accepted here, and null becomes "Untagged"; Unity rejects a tag that is
        /// not defined in its tag list.
        /// </summary>
        public string tag { get { return tagName; } set { tagName = value ?? "Untagged"; } }
        public bool activeSelf => selfActive;
        public bool activeInHierarchy => !destroyed && ActiveChain && !Root.IsAsset;

        internal bool ActiveChain => selfActive && (tf.parentRaw == null || tf.parentRaw.gameObject.ActiveChain);
        internal GameObject Root => tf.parentRaw == null ? this : tf.parentRaw.gameObject.Root;
        internal SceneData Scene => Root.sceneRaw;
        internal bool IsAsset => sceneRaw == EngineHost.assetScene;

        void Attach(Component c)
        {
            c.go = this;
            components.Add(c);
            EngineHost.RegisterComponent(c);
        }

        public void SetActive(bool value)
        {
            if (selfActive == value) return;
            bool was = activeInHierarchy;
            selfActive = value;
            if (was != activeInHierarchy) EngineHost.ActiveChanged(this, !was);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (tf.GetType() != type) tf.ReplaceWith((Transform)Activator.CreateInstance(type, true));
                return tf;
            }
            foreach (RequireComponent req in type.GetCustomAttributes<RequireComponent>(true))
                if (!req.type.IsAbstract && GetComponent(req.type) == null) AddComponent(req.type);
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            if (c is MonoBehaviour mb && activeInHierarchy && !EngineHost.Building) EngineHost.Enliven(mb);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T t && !c.destroyed) return t;
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (type.IsInstanceOfType(c) && !c.destroyed) return c;
            return null;
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (Component c in components)
                if (c is T t && !c.destroyed) list.Add(t);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(this, includeInactive, list);
            return list.ToArray();
        }

        static void Collect<T>(GameObject g, bool includeInactive, List<T> list)
        {
            if (!includeInactive && !g.ActiveChain) return;
            foreach (Component c in g.components)
                if (c is T t && !c.destroyed) list.Add(t);
            foreach (Transform child in g.tf.children) Collect(child.gameObject, includeInactive, list);
        }

        // Active objects of the loaded scenes (and DontDestroyOnLoad), in creation order.
        static IEnumerable<GameObject> Live()
        {
            foreach (GameObject g in EngineHost.objects.ToArray())
                if (g.activeInHierarchy) yield return g;
        }

        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
                foreach (GameObject g in Live())
                {
                    if (g.tf.parentRaw != null || g.name != parts[0]) continue;
                    Transform t = parts.Length > 1 ? g.tf.Find(parts[1]) : g.tf;
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                return null;
            }
            foreach (GameObject g in Live())
                if (g.name == name) return g;
            return null;
        }

        /// <summary>
        /// A tag that is not defined simply finds nothing in this stub, unlike Unity, which throws
        /// for an undefined tag here and in FindGameObjectsWithTag.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (GameObject g in Live())
                if (g.tagName == tag) return g;
            return null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            var list = new List<GameObject>();
            foreach (GameObject g in Live())
                if (g.tagName == tag) list.Add(g);
            return list.ToArray();
        }
    }
}
