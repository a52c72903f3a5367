// Stand-in for the engine's physics, queries only (no gravity, no forces): box colliders in world space,
// Raycast, CheckBox and OnTriggerStay (ENGINE.md, "Host services" and "One frame").
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal Vector3 WorldCenter => transform.TransformPoint(center);
        internal Vector3 WorldHalfSize => Vector3.Scale(transform.lossyScale, size) * 0.5f;
    }

    /// <summary>
    /// isKinematic and useGravity are only stored and nothing here moves the body, whereas Unity's
    /// Rigidbody falls under gravity unless it is kinematic.
    /// </summary>
    public class Rigidbody : Component
    {
        public bool isKinematic;
        public bool useGravity = true;
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; set; }
        public Transform transform => collider != null ? collider.transform : null;
    }

    public struct LayerMask
    {
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
        public int value;
        public static int NameToLayer(string layerName) => Array.IndexOf(names, layerName);
        public static int GetMask(params string[] layerNames)
            => layerNames.Select(NameToLayer).Where(i => i >= 0).Aggregate(0, (m, i) => m | (1 << i));
        public static implicit operator int(LayerMask mask) => mask.value;
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        /// <summary>
        /// Only BoxColliders are collected, so Raycast, CheckBox and trigger messages never see
        /// sphere, capsule or mesh colliders, unlike Unity, which queries every collider type.
        /// </summary>
        static IEnumerable<BoxCollider> Colliders(int layerMask) =>
            Engine.objects.ToArray().Where(go => Engine.IsLive(go) && go.activeInHierarchy && (layerMask & (1 << go.layer)) != 0)
                .SelectMany(go => go.GetComponents<BoxCollider>()).Where(c => c.enabled);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = default;
            float best = maxDistance;
            bool found = false;
            foreach (var box in Colliders(layerMask))
            {
                // A ray that starts inside a collider does not hit it, as in the engine.
                var rot = box.transform.rotation;
                var inv = Quaternion.Inverse(rot);
                var o = inv * (ray.origin - box.WorldCenter);
                var d = inv * ray.direction;
                var h = box.WorldHalfSize;
                if (Mathf.Abs(o.x) <= h.x && Mathf.Abs(o.y) <= h.y && Mathf.Abs(o.z) <= h.z) continue;
                float tMin = 0f, tMax = float.PositiveInfinity;
                int axis = -1;
                float sign = 0;
                bool miss = false;
                for (int i = 0; i < 3 && !miss; i++)
                {
                    if (Mathf.Abs(d[i]) < 1e-8f) { miss = Mathf.Abs(o[i]) > h[i]; continue; }
                    float t1 = (-h[i] - o[i]) / d[i], t2 = (h[i] - o[i]) / d[i];
                    float s = -1;
                    if (t1 > t2) { (t1, t2) = (t2, t1); s = 1; }
                    if (t1 > tMin) { tMin = t1; axis = i; sign = s; }
                    tMax = Mathf.Min(tMax, t2);
                    miss = tMin > tMax;
                }
                if (miss || axis < 0 || tMin >= best) continue;
                var n = Vector3.zero;
                n[axis] = sign;
                best = tMin;
                found = true;
                hitInfo = new RaycastHit { point = ray.GetPoint(tMin), normal = rot * n, distance = tMin, collider = box };
            }
            return found;
        }

        public static bool Raycast(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
            => Raycast(ray, out _, maxDistance, layerMask);

        /// <summary>
        /// The boxes of every collider type are tested through Overlap, whose test does not count
        /// boxes that only touch.
        /// </summary>
        public static bool CheckBox(Vector3 center, Vector3 halfExtents, Quaternion orientation, int layerMask = DefaultRaycastLayers)
            => Colliders(layerMask).Any(c => Overlap(center, halfExtents, orientation, c.WorldCenter, c.WorldHalfSize, c.transform.rotation));

        /// <summary>Separating-axis test of two oriented boxes; boxes that only touch do not overlap.</summary>
        internal static bool Overlap(Vector3 ca, Vector3 ha, Quaternion ra, Vector3 cb, Vector3 hb, Quaternion rb)
        {
            var a = new[] { ra * Vector3.right, ra * Vector3.up, ra * Vector3.forward };
            var b = new[] { rb * Vector3.right, rb * Vector3.up, rb * Vector3.forward };
            var axes = new List<Vector3>(a.Concat(b));
            foreach (var x in a)
                foreach (var y in b)
                {
                    var c = Vector3.Cross(x, y);
                    if (c.sqrMagnitude > 1e-6f) axes.Add(c.normalized);
                }
            var t = cb - ca;
            foreach (var axis in axes)
            {
                float pa = ha.x * Mathf.Abs(Vector3.Dot(a[0], axis)) + ha.y * Mathf.Abs(Vector3.Dot(a[1], axis)) + ha.z * Mathf.Abs(Vector3.Dot(a[2], axis));
                float pb = hb.x * Mathf.Abs(Vector3.Dot(b[0], axis)) + hb.y * Mathf.Abs(Vector3.Dot(b[1], axis)) + hb.z * Mathf.Abs(Vector3.Dot(b[2], axis));
                if (Mathf.Abs(Vector3.Dot(t, axis)) >= pa + pb - 1e-4f) return false;
            }
            return true;
        }

        /// <summary>Sends OnTriggerStay for each trigger that overlaps another collider when either side has a
        /// Rigidbody, to the collider's object and to its Rigidbody's.</summary>
        internal static void SendTriggerStay()
        {
            var all = Colliders(~0).ToArray();
            foreach (var trigger in all.Where(c => c.isTrigger))
                foreach (var other in all)
                {
                    if (other == trigger) continue;
                    Rigidbody ra = trigger.attachedRigidbody, rb = other.attachedRigidbody;
                    if (ra == null && rb == null || ra != null && ra == rb) continue;
                    if (!Overlap(trigger.WorldCenter, trigger.WorldHalfSize, trigger.transform.rotation, other.WorldCenter, other.WorldHalfSize, other.transform.rotation))
                        continue;
                    Notify(trigger, other);
                    Notify(other, trigger);
                }
        }

        static void Notify(Collider self, Collider other)
        {
            if (self.destroyed) return;
            self.gameObject.SendMessage("OnTriggerStay", other, SendMessageOptions.DontRequireReceiver);
            var body = self.attachedRigidbody;
            if (body != null && body.gameObject != self.gameObject)
                body.gameObject.SendMessage("OnTriggerStay", other, SendMessageOptions.DontRequireReceiver);
        }
    }
}
