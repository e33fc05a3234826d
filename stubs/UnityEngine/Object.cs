// Stand-in for Unity's Object (UnityEngine): names, fake null, Destroy, Instantiate; not the engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        static int lastId;
        internal readonly int id = ++lastId;
        internal bool destroyed;
        string objectName = "";

        public virtual string name { get { return objectName; } set { objectName = value; } }

        // A destroyed object compares equal to null, as in the engine.
        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);

        public override bool Equals(object other) => other is Object o ? this == o : other == null && destroyed;
        public override int GetHashCode() => id;
        public override string ToString() => name + " (" + GetType().FullName + ")";

        public static void Destroy(Object obj) => Destroy(obj, 0f);

        public static void Destroy(Object obj, float t)
        {
            if (!IsNull(obj)) EngineHost.QueueDestroy(obj, t);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            // For a child, this stub moves its whole root along; Unity accepts only root
            // GameObjects and warns for a child.
            if (go != null && !go.Root.IsAsset) go.Root.sceneRaw = EngineHost.ddolScene;
        }

        public static T Instantiate<T>(T original) where T : Object => Cloner.Clone(original, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => Cloner.Clone(original, parent);
    }

    // Deep copy of a hierarchy: every component field is copied; references into the source
    // hierarchy are pointed at their copies (also inside arrays, lists and serializable classes).
    static class Cloner
    {
        public static T Clone<T>(T original, Transform parent) where T : Object
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            // Only GameObjects and Components can be cloned here; Unity's Instantiate also copies
            // other objects such as ScriptableObjects.
            if (src == null) throw new NotSupportedException("Instantiate supports GameObjects and Components only, not " + original.GetType().Name);

            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var made = new List<GameObject>();
            GameObject root = CopyTree(src, null, map, made);
            foreach (var pair in map)
                if (pair.Key is Component c) CopyComponent(c, (Component)pair.Value, map);

            root.name = src.name + "(Clone)";
            Transform st = src.transform, rt = root.transform;
            rt.localPos = parent == null ? st.position : st.localPos;
            rt.localRot = parent == null ? st.rotation : st.localRot;
            rt.localScl = st.localScl;
            root.sceneRaw = EngineHost.CurrentScene;
            foreach (GameObject g in made)
            {
                EngineHost.objects.Add(g);
                foreach (Component c in g.components) EngineHost.RegisterComponent(c);
            }
            if (parent != null)
            {
                rt.parentRaw = parent;
                parent.children.Add(rt);
            }
            if (root.activeInHierarchy) EngineHost.ActiveChanged(root, true);
            return (T)map[original];
        }

        static GameObject CopyTree(GameObject s, GameObject parent, Dictionary<object, object> map, List<GameObject> made)
        {
            var g = new GameObject(s.name, true);
            g.tag = s.tag;
            g.selfActive = s.selfActive;
            map[s] = g;
            made.Add(g);
            foreach (Component c in s.components)
            {
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.go = g;
                g.components.Add(copy);
                if (copy is Transform t) g.tf = t;
                map[c] = copy;
            }
            if (parent != null)
            {
                g.tf.parentRaw = parent.tf;
                parent.tf.children.Add(g.tf);
            }
            foreach (Transform child in s.tf.children) CopyTree(child.gameObject, g, map, made);
            return g;
        }

        static void CopyComponent(Component s, Component d, Dictionary<object, object> map)
        {
            if (s is Transform st)
            {
                var dt = (Transform)d;
                dt.localPos = st.localPos;
                dt.localRot = st.localRot;
                dt.localScl = st.localScl;
            }
            if (s is Behaviour sb) ((Behaviour)d).enabledRaw = sb.enabledRaw;
            CopyFields(s, d, map, 0);
        }

        static void CopyFields(object s, object d, Dictionary<object, object> map, int depth)
        {
            for (Type t = s.GetType(); t != null && t != typeof(object); t = t.BaseType)
            {
                // The engine's own bookkeeping (and the hierarchy links) is not copied.
                if (t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(Transform)) continue;
                // All instance fields are copied here, private and non-serialized ones included;
                // Unity's Instantiate copies only serialized fields, so in Unity the others start
                // at their initial values in the clone.
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    f.SetValue(d, CopyValue(f.GetValue(s), f.GetValue(d), map, depth));
            }
        }

        // Other reference objects (dictionaries, System.Random, plain classes) are not shared:
        // the copy keeps the fresh value its field initializer made, as the engine does.
        static object CopyValue(object v, object fresh, Dictionary<object, object> map, int depth)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out object m) ? m : o;
            Type t = v.GetType();
            // Delegates are shared with the source in this stub, whereas Unity does not serialize
            // them, so in Unity a clone's delegate fields keep their initial values.
            if (t.IsValueType || v is string || v is Delegate) return v;
            if (depth > 8) return fresh;
            if (v is Array a)
            {
                var na = (Array)a.Clone();
                if (a.Rank == 1 && !t.GetElementType().IsValueType)
                    for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), a.GetValue(i), map, depth + 1), i);
                return na;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(t);
                foreach (object e in (IList)v) nl.Add(CopyValue(e, e, map, depth + 1));
                return nl;
            }
            if (IsSerializableClass(t))
            {
                object n = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                    ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
                CopyFields(v, n, map, depth + 1);
                return n;
            }
            return fresh;
        }

        // A [Serializable] class of the game or the stand-ins (or a subclass of one, like ButtonClickedEvent).
        static bool IsSerializableClass(Type t)
        {
            for (; t != null && t != typeof(object); t = t.BaseType)
                if (t.Assembly != typeof(object).Assembly && t.IsDefined(typeof(SerializableAttribute), false)) return true;
            return false;
        }
    }
}
