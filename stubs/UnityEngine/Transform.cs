// Stand-in for Unity's Transform and RectTransform (UnityEngine); not the engine.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Keeps local position, rotation and scale and derives world values by walking up parentRaw.
    /// SetParent moves the object between parents' child lists, or back into its scene when
    /// unparented, keeps world values when asked, and reports active-state changes to EngineHost.
    /// </summary>
    public class Transform : Component
    {
        internal Vector3 localPos;
        internal Quaternion localRot = Quaternion.identity;
        internal Vector3 localScl = Vector3.one;
        internal Transform parentRaw;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
        public Vector3 localScale { get { return localScl; } set { localScl = value; } }

        public Vector3 position
        {
            get { return parentRaw == null ? localPos : parentRaw.TransformPoint(localPos); }
            set { localPos = parentRaw == null ? value : parentRaw.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parentRaw == null ? localRot : parentRaw.rotation * localRot; }
            set { localRot = parentRaw == null ? value : Quaternion.Inverse(parentRaw.rotation) * value; }
        }

        /// <summary>
        /// A plain per-axis product, unlike Unity's lossyScale, which also folds in rotation.
        /// </summary>
        internal Vector3 lossyScale => parentRaw == null ? localScl : Vector3.Scale(parentRaw.lossyScale, localScl);

        public Transform parent { get { return parentRaw; } set { SetParent(value, true); } }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        internal bool IsChildOf(Transform other)
        {
            for (Transform t = this; t != null; t = t.parentRaw)
                if (ReferenceEquals(t, other)) return true;
            return false;
        }

        // Direct children by name; a path "A/B" walks down (inactive children included).
        public Transform Find(string path)
        {
            Transform cur = this;
            foreach (string part in path.Split('/'))
            {
                Transform next = null;
                foreach (Transform c in cur.children)
                    if (c.gameObject.name == part) { next = c; break; }
                if (next == null) return null;
                cur = next;
            }
            return cur;
        }

        public void SetParent(Transform p) => SetParent(p, true);

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, parentRaw)) return;
            if (p != null && p.IsChildOf(this)) throw new UnityException("Cannot make a transform a child of itself or of its children");
            GameObject g = gameObject;
            bool was = g.activeInHierarchy;
            SceneData scene = g.Scene;
            Vector3 wp = position, ws = lossyScale;
            Quaternion wr = rotation;
            parentRaw?.children.Remove(this);
            parentRaw = p;
            if (p != null) p.children.Add(this);
            else g.sceneRaw = scene;
            if (worldPositionStays)
            {
                position = wp;
                rotation = wr;
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                localScl = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
            }
            if (was != g.activeInHierarchy) EngineHost.ActiveChanged(g, !was);
        }

        public void Translate(Vector3 translation) => position += rotation * translation;
        public void Rotate(Vector3 eulers) => localRot = localRot * Quaternion.Euler(eulers);

        internal Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);

        internal Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 v = Quaternion.Inverse(rotation) * (p - position), s = lossyScale;
            return new Vector3(Div(v.x, s.x), Div(v.y, s.y), Div(v.z, s.z));
        }

        static float Div(float a, float b) => b == 0f ? 0f : a / b;

        // AddComponent of a Transform subclass (RectTransform) swaps the object's transform.
        internal void ReplaceWith(Transform t)
        {
            GameObject g = gameObject;
            t.go = g;
            t.localPos = localPos;
            t.localRot = localRot;
            t.localScl = localScl;
            t.parentRaw = parentRaw;
            if (parentRaw != null) parentRaw.children[parentRaw.children.IndexOf(this)] = t;
            foreach (Transform c in children)
            {
                c.parentRaw = t;
                t.children.Add(c);
            }
            children.Clear();
            g.components[g.components.IndexOf(this)] = t;
            g.tf = t;
            destroyed = true;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
        public Vector2 pivot = new Vector2(0.5f, 0.5f);

        public Rect rect => new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y);

        // The screen rect used by the EventSystem stand-in: centred on position, sizeDelta wide.
        internal bool ScreenContains(Vector2 p)
        {
            Vector3 c = position;
            return sizeDelta.x != 0f && sizeDelta.y != 0f
                && System.Math.Abs(p.x - c.x) <= sizeDelta.x / 2f && System.Math.Abs(p.y - c.y) <= sizeDelta.y / 2f;
        }
    }

    public static class RectTransformUtility
    {
        /// <summary>
        /// Always returns true and takes the offset from the rect's position, ignoring camera,
        /// rotation and scale, unlike Unity, which projects through the camera and returns false
        /// when the point misses the rect's plane.
        /// </summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            Vector3 c = rect.position;
            localPoint = new Vector2(screenPoint.x - c.x, screenPoint.y - c.y);
            return true;
        }
    }
}
