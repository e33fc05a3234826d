// Stand-in for Unity's colliders, Ray, RaycastHit and Physics (UnityEngine): ray casts and trigger overlaps; not the engine.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Colliders here are spheres and axis-aligned boxes placed by the transform's position.
    /// Physics.Raycast scans EngineHost.colliders. RunTriggers keeps last frame's pairs in overlaps
    /// and sends trigger messages to each undestroyed MonoBehaviour on both objects while both stay
    /// live.
    /// </summary>
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        internal Vector3 WorldCenter(Vector3 center) => transform.position + center;
        internal virtual bool Cast(Ray ray, out float distance) { distance = 0f; return false; }
        internal bool Live => enabled && !destroyed && gameObject.activeInHierarchy;
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
        public Vector3 center;

        internal override bool Cast(Ray ray, out float distance)
        {
            Vector3 oc = ray.origin - WorldCenter(center);
            float b = Vector3.Dot(oc, ray.direction);
            float disc = b * b - (oc.sqrMagnitude - radius * radius);
            distance = -b - (float)Math.Sqrt(Math.Max(disc, 0f));
            // As in the engine, a ray starting inside a collider does not hit it.
            return disc >= 0f && distance >= 0f;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        /// <summary>
        /// Min and Max ignore the transform's rotation and scale, unlike Unity, where a BoxCollider
        /// turns and scales with its transform; the sphere radius is likewise unscaled here.
        /// </summary>
        internal Vector3 Min => WorldCenter(center) - size / 2f;
        internal Vector3 Max => WorldCenter(center) + size / 2f;

        internal override bool Cast(Ray ray, out float distance)
        {
            Vector3 min = Min, max = Max;
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                float o = i == 0 ? ray.origin.x : i == 1 ? ray.origin.y : ray.origin.z;
                float d = i == 0 ? ray.direction.x : i == 1 ? ray.direction.y : ray.direction.z;
                float lo = i == 0 ? min.x : i == 1 ? min.y : min.z;
                float hi = i == 0 ? max.x : i == 1 ? max.y : max.z;
                if (Math.Abs(d) < 1e-9f)
                {
                    if (o < lo || o > hi) { distance = 0f; return false; }
                    continue;
                }
                float t1 = (lo - o) / d, t2 = (hi - o) / d;
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            distance = near;
            return near <= far && near >= 0f;
        }
    }

    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;

        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
        public Vector3 GetPoint(float distance) => origin + direction * distance;
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
        public float distance;
        public Transform transform => collider != null ? collider.transform : null;
    }

    public static class Physics
    {
        internal static readonly HashSet<(Collider, Collider)> overlaps = new HashSet<(Collider, Collider)>();

        // Nearest enabled collider of an active object along the ray.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = default(RaycastHit);
            bool any = false;
            foreach (Collider c in EngineHost.colliders)
            {
                if (!c.Live || !c.Cast(ray, out float d) || any && d >= hitInfo.distance) continue;
                hitInfo = new RaycastHit { collider = c, distance = d, point = ray.GetPoint(d) };
                any = true;
            }
            return any;
        }

        // Each frame: Enter on the first overlapping frame, Stay on the next ones, Exit when it ends.
        internal static void RunTriggers()
        {
            var live = EngineHost.colliders.FindAll(c => c.Live);
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < live.Count; i++)
                for (int j = i + 1; j < live.Count; j++)
                {
                    Collider a = live[i], b = live[j];
                    // Pairs are chosen by overlap alone, with no isTrigger or Rigidbody check,
                    // unlike Unity, which sends trigger messages only when one collider is a
                    // trigger and a Rigidbody is involved.
                    if (a.transform.IsChildOf(b.transform) || b.transform.IsChildOf(a.transform) || !Overlap(a, b)) continue;
                    now.Add((a, b));
                }
            foreach (var p in now) Send(p, overlaps.Contains(p) ? "OnTriggerStay" : "OnTriggerEnter");
            foreach (var p in overlaps)
                if (!now.Contains(p) && p.Item1.Live && p.Item2.Live) Send(p, "OnTriggerExit");
            overlaps.Clear();
            overlaps.UnionWith(now);
        }

        static void Send((Collider, Collider) p, string message)
        {
            SendTo(p.Item1, p.Item2, message);
            SendTo(p.Item2, p.Item1, message);
        }

        static void SendTo(Collider self, Collider other, string message)
        {
            if (!self.Live || !other.Live) return;
            foreach (Component c in self.gameObject.components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed) EngineHost.Call(mb, message, other);
        }

        static bool Overlap(Collider a, Collider b)
        {
            if (a is SphereCollider sa)
            {
                Vector3 ca = sa.WorldCenter(sa.center);
                if (b is SphereCollider sb) return (ca - sb.WorldCenter(sb.center)).sqrMagnitude < (sa.radius + sb.radius) * (sa.radius + sb.radius);
                if (b is BoxCollider bb) return SphereBox(ca, sa.radius, bb);
            }
            else if (a is BoxCollider ba)
            {
                if (b is SphereCollider sb) return SphereBox(sb.WorldCenter(sb.center), sb.radius, ba);
                if (b is BoxCollider bb)
                {
                    Vector3 amin = ba.Min, amax = ba.Max, bmin = bb.Min, bmax = bb.Max;
                    return amin.x < bmax.x && bmin.x < amax.x && amin.y < bmax.y && bmin.y < amax.y && amin.z < bmax.z && bmin.z < amax.z;
                }
            }
            return false;
        }

        static bool SphereBox(Vector3 c, float r, BoxCollider box)
        {
            Vector3 min = box.Min, max = box.Max;
            Vector3 p = new Vector3(Mathf.Clamp(c.x, min.x, max.x), Mathf.Clamp(c.y, min.y, max.y), Mathf.Clamp(c.z, min.z, max.z));
            return (p - c).sqrMagnitude < r * r;
        }
    }
}
