// Stand-in for UnityEngine's physics: box colliders in their own rotated, scaled frame, overlap and
// ray queries, trigger messages, and LayerMask over ProjectSettings/TagManager.asset.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Behaviour
    {
        public bool isTrigger;

        /// <summary>The collider as a world box: centre and the three half-axes.</summary>
        internal virtual (Vector3 center, Vector3[] axes) Box() => (transform.position, new[] { Vector3.zero, Vector3.zero, Vector3.zero });
        internal bool Queryable => this && enabled && gameObject.activeInHierarchy;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        internal override (Vector3 center, Vector3[] axes) Box()
        {
            Matrix4x4 m = transform.localToWorldMatrix;
            return (m.MultiplyPoint3x4(center), new[]
            {
                m.MultiplyVector(new Vector3(size.x / 2, 0, 0)),
                m.MultiplyVector(new Vector3(0, size.y / 2, 0)),
                m.MultiplyVector(new Vector3(0, 0, size.z / 2)),
            });
        }
    }

    public struct Ray
    {
        public Vector3 origin;
        Vector3 m_Direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; m_Direction = direction.normalized; }
        public Vector3 direction { get => m_Direction; set => m_Direction = value.normalized; }
        public Vector3 GetPoint(float distance) => origin + m_Direction * distance;
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
        public Transform transform => collider ? collider.transform : null;
    }

    public struct LayerMask
    {
        public int value { get; set; }
        public static implicit operator int(LayerMask m) => m.value;
        public static implicit operator LayerMask(int v) => new LayerMask { value = v };
        public static int NameToLayer(string name) => Array.IndexOf(Tags.layers, name);
        public static int GetMask(params string[] names) =>
            names.Select(NameToLayer).Where(l => l >= 0).Aggregate(0, (m, l) => m | 1 << l);
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        public const int AllLayers = ~0;
        internal static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        static IEnumerable<Collider> Colliders(int mask) =>
            Engine.objects.Where(g => g.activeInHierarchy && (mask & 1 << g.layer) != 0)
                .SelectMany(g => g.components.OfType<Collider>()).Where(c => c.Queryable).ToList();

        /// <summary>
        /// Unity's OverlapSphere also has an overload that takes a QueryTriggerInteraction. This
        /// stub has no such overload and always includes triggers, as Unity does under its default
        /// global setting.
        /// </summary>
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers) =>
            Colliders(layerMask).Where(c => (Closest(c.Box(), position) - position).sqrMagnitude <= radius * radius).ToArray();

        static Vector3 Closest((Vector3 center, Vector3[] axes) box, Vector3 p)
        {
            Vector3 result = box.center, d = p - box.center;
            foreach (Vector3 axis in box.axes)
            {
                float half = axis.magnitude;
                if (half < 1e-7f) continue;
                result += axis / half * Mathf.Clamp(Vector3.Dot(d, axis / half), -half, half);
            }
            return result;
        }

        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) =>
            Raycast(ray.origin, ray.direction, out hit, maxDistance, layerMask);

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            hit = new RaycastHit { distance = Mathf.Infinity };
            direction = direction.normalized;
            foreach (Collider c in Colliders(layerMask))
            {
                float? t = Intersect(c.Box(), origin, direction);
                if (t.HasValue && t.Value <= maxDistance && t.Value < hit.distance)
                    hit = new RaycastHit { collider = c, distance = t.Value, point = origin + direction * t.Value };
            }
            return hit.collider != null;
        }

        /// <summary>Slab test of a ray against a world box; the entry distance. As in Unity, a ray that
        /// starts inside a box does not hit it.</summary>
        static float? Intersect((Vector3 center, Vector3[] axes) box, Vector3 origin, Vector3 dir)
        {
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            Vector3 d = box.center - origin;
            foreach (Vector3 axis in box.axes)
            {
                float half = axis.magnitude;
                if (half < 1e-7f) return null;
                Vector3 n = axis / half;
                float e = Vector3.Dot(n, d), f = Vector3.Dot(n, dir);
                if (Math.Abs(f) < 1e-9f)
                {
                    if (Math.Abs(e) > half) return null;
                    continue;
                }
                float t1 = (e - half) / f, t2 = (e + half) / f;
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
                if (near > far) return null;
            }
            return near >= 0 ? near : (float?)null;
        }

        /// <summary>Separating-axis test of two world boxes.</summary>
        static bool Overlap((Vector3 center, Vector3[] axes) a, (Vector3 center, Vector3[] axes) b)
        {
            var tests = a.axes.Concat(b.axes).ToList();
            foreach (Vector3 x in a.axes) foreach (Vector3 y in b.axes) tests.Add(Vector3.Cross(x, y));
            Vector3 d = b.center - a.center;
            foreach (Vector3 axis in tests)
            {
                if (axis.sqrMagnitude < 1e-10f) continue;
                Vector3 n = axis.normalized;
                float ra = a.axes.Sum(v => Math.Abs(Vector3.Dot(v, n))), rb = b.axes.Sum(v => Math.Abs(Vector3.Dot(v, n)));
                if (Math.Abs(Vector3.Dot(d, n)) > ra + rb) return false;
            }
            return true;
        }

        /// <summary>One physics step: OnTriggerEnter/Stay/Exit for pairs where one collider is a trigger.</summary>
        internal static void Simulate()
        {
            // Unlike Unity, which sends trigger messages only when at least one collider of the
            // pair has a Rigidbody and which heeds the layer collision matrix, this stub pairs any
            // two queryable colliders on different GameObjects whenever one of them is a trigger,
            // whatever their layers. It also never moves bodies or sends OnCollision messages.
            List<Collider> all = Colliders(AllLayers).ToList();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                    if ((all[i].isTrigger || all[j].isTrigger) && all[i].gameObject != all[j].gameObject && Overlap(all[i].Box(), all[j].Box()))
                        now.Add((all[i], all[j]));
            foreach (var pair in touching.Where(p => !now.Contains(p)).ToList()) Send(pair, "OnTriggerExit");
            foreach (var pair in now) Send(pair, touching.Contains(pair) ? "OnTriggerStay" : "OnTriggerEnter");
            touching.Clear();
            touching.UnionWith(now);
        }

        static void Send((Collider a, Collider b) pair, string message)
        {
            if (pair.a) Engine.SendAll(pair.a.gameObject, message, pair.b);
            if (pair.b) Engine.SendAll(pair.b.gameObject, message, pair.a);
        }
    }
}
