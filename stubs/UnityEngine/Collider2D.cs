// Stand-in for UnityEngine's Collider2D, BoxCollider2D, CircleCollider2D and PolygonCollider2D (Unity
// isn't available here): local shapes placed in the world by their transform, with exact geometry.

namespace UnityEngine
{
    public abstract class Collider2D : Behaviour
    {
        // Readonly, so Instantiate leaves the copy with its own fresh cache.
        internal readonly WorldShape shape = new WorldShape();
        Vector2 offsetValue;

        public Vector2 offset
        {
            get { return offsetValue; }
            set { offsetValue = value; Reshaped(); }
        }

        internal override void OnAttached() => Physics2D.Add(this);
        internal override void OnDetached() => Physics2D.Remove(this);

        internal void Reshaped()
        {
            shape.dirty = true;
            Physics2D.Loosen(this);
        }

        /// <summary>Enabled, alive, on an active non-prefab GameObject whose layer is in the mask.</summary>
        internal bool Usable(int layerMask)
        {
            if (destroyed || !enabledFlag || go == null || (layerMask & (1 << go.layer)) == 0) return false;
            Transform t = go.transform;
            while (true)
            {
                if (!t.gameObject.activeSelfFlag) return false;
                if (t.parentTransform == null) return !t.gameObject.prefab;
                t = t.parentTransform;
            }
        }

        /// <summary>The shape in world space, rebuilt only when the transform chain or the shape changed.</summary>
        internal WorldShape World()
        {
            if (shape.dirty || !shape.Matches(transform))
            {
                shape.Snapshot(transform);
                Build(shape);
                shape.dirty = false;
                shape.UpdateBounds();
                shape.version++;
            }
            return shape;
        }

        internal abstract void Build(WorldShape s);

        public bool OverlapPoint(Vector2 point) => Usable(-1) && World().Contains(point);

        /// <summary>The point itself when inside; the input position when the collider is not in use.</summary>
        public Vector2 ClosestPoint(Vector2 position) => Usable(-1) ? World().Closest(position) : position;
    }

    public class BoxCollider2D : Collider2D
    {
        Vector2 sizeValue = Vector2.one;

        public Vector2 size
        {
            get { return sizeValue; }
            set { sizeValue = value; Reshaped(); }
        }

        internal override void Build(WorldShape s)
        {
            Vector2 h = sizeValue * 0.5f, o = offset;
            s.SetPolygon(4);
            s.verts[0] = s.Place(o + new Vector2(-h.x, -h.y));
            s.verts[1] = s.Place(o + new Vector2(h.x, -h.y));
            s.verts[2] = s.Place(o + new Vector2(h.x, h.y));
            s.verts[3] = s.Place(o + new Vector2(-h.x, h.y));
        }
    }

    public class CircleCollider2D : Collider2D
    {
        float radiusValue = 0.5f;

        public float radius
        {
            get { return radiusValue; }
            set { radiusValue = value; Reshaped(); }
        }

        internal override void Build(WorldShape s)
        {
            float scale = Mathf.Max(Mathf.Abs(s.scale.x), Mathf.Abs(s.scale.y));
            s.SetCircle(s.Place(offset), radiusValue * scale);
        }
    }

    public class PolygonCollider2D : Collider2D
    {
        Vector2[] pointsValue = { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f) };

        /// <summary>A copy, as in Unity: assign a new array to change the shape.</summary>
        public Vector2[] points
        {
            get { return (Vector2[])pointsValue.Clone(); }
            set { pointsValue = value == null ? new Vector2[0] : (Vector2[])value.Clone(); Reshaped(); }
        }

        internal override void Build(WorldShape s)
        {
            s.SetPolygon(pointsValue.Length);
            for (int i = 0; i < pointsValue.Length; i++) s.verts[i] = s.Place(offset + pointsValue[i]);
        }
    }

    /// <summary>A collider's world-space shape (a polygon or a circle) and the transforms it was built from.</summary>
    internal sealed class WorldShape
    {
        struct Link
        {
            public Transform t;
            public Vector3 p, s;
            public Quaternion r;
        }

        Link[] chain = new Link[4];
        int chainLength = -1;
        internal Vector3 position;
        Quaternion rotation;
        internal Vector3 scale;
        internal bool dirty = true;
        // Physics2D's broadphase bookkeeping: builds so far, builds at the last sync, syncs kept
        // still, grid cells held, and the last query that picked this collider.
        internal int version, syncedVersion = -1, still, stamp, cellX0, cellY0, cellX1, cellY1;
        internal bool inGrid;
        internal Vector2[] verts = new Vector2[0];
        internal int count;
        internal bool circle, counterClockwise;
        internal Vector2 center, min, max;
        internal float radius;

        internal bool Matches(Transform t)
        {
            int i = 0;
            for (; t != null; t = t.parentTransform, i++)
            {
                if (i >= chainLength) return false;
                ref Link l = ref chain[i];
                if (!ReferenceEquals(l.t, t) || !Same(l.p, t.localPosition) || !Same(l.s, t.localScale)) return false;
                Quaternion q = t.localRotation;
                if (l.r.x != q.x || l.r.y != q.y || l.r.z != q.z || l.r.w != q.w) return false;
            }
            return i == chainLength;
        }

        static bool Same(Vector3 a, Vector3 b) => a.x == b.x && a.y == b.y && a.z == b.z;

        internal void Snapshot(Transform t)
        {
            position = t.position;
            rotation = t.rotation;
            scale = t.lossyScale;
            chainLength = 0;
            for (; t != null; t = t.parentTransform)
            {
                if (chainLength == chain.Length) System.Array.Resize(ref chain, chain.Length * 2);
                chain[chainLength++] = new Link { t = t, p = t.localPosition, r = t.localRotation, s = t.localScale };
            }
        }

        /// <summary>A local point in world space, as Transform.TransformPoint places it.</summary>
        internal Vector2 Place(Vector2 local) => position + rotation * Vector3.Scale(scale, local);

        internal void SetPolygon(int n)
        {
            circle = false;
            count = n;
            if (verts.Length < n) verts = new Vector2[n];
        }

        internal void SetCircle(Vector2 c, float r)
        {
            circle = true;
            count = 0;
            center = c;
            radius = r;
        }

        internal void UpdateBounds()
        {
            if (circle)
            {
                min = center - new Vector2(radius, radius);
                max = center + new Vector2(radius, radius);
            }
            else
            {
                min = max = count > 0 ? verts[0] : Vector2.zero;
                float area = 0;
                for (int i = 0, j = count - 1; i < count; j = i++)
                {
                    min = new Vector2(Mathf.Min(min.x, verts[i].x), Mathf.Min(min.y, verts[i].y));
                    max = new Vector2(Mathf.Max(max.x, verts[i].x), Mathf.Max(max.y, verts[i].y));
                    area += Cross(verts[j], verts[i]);
                }
                counterClockwise = area >= 0;
            }
            // A little slack, so rounding never rejects a contact that the exact tests below accept.
            min -= new Vector2(1e-4f, 1e-4f);
            max += new Vector2(1e-4f, 1e-4f);
        }

        internal bool Contains(Vector2 p)
        {
            if (p.x < min.x || p.x > max.x || p.y < min.y || p.y > max.y) return false;
            if (circle) return (p - center).sqrMagnitude <= radius * radius;
            bool inside = false;
            for (int i = 0, j = count - 1; i < count; j = i++)
            {
                Vector2 a = verts[i], b = verts[j];
                if ((a.y > p.y) != (b.y > p.y) && p.x < (b.x - a.x) * (p.y - a.y) / (b.y - a.y) + a.x) inside = !inside;
            }
            return inside;
        }

        /// <summary>The nearest point of the shape: p itself when inside, else on the outline.</summary>
        internal Vector2 Closest(Vector2 p)
        {
            if (Contains(p)) return p;
            if (circle) return center + (p - center).normalized * radius;
            Vector2 best = p;
            float bestSqr = float.PositiveInfinity;
            for (int i = 0, j = count - 1; i < count; j = i++)
            {
                Vector2 c = OnSegment(verts[j], verts[i], p);
                float sqr = (c - p).sqrMagnitude;
                if (sqr < bestSqr) { bestSqr = sqr; best = c; }
            }
            return best;
        }

        static Vector2 OnSegment(Vector2 a, Vector2 b, Vector2 p)
        {
            Vector2 e = b - a;
            float len = e.sqrMagnitude;
            return len <= 0 ? a : a + e * Mathf.Clamp01(Vector2.Dot(p - a, e) / len);
        }

        /// <summary>Distance from p to the shape, 0 when p is inside.</summary>
        internal float Distance(Vector2 p)
        {
            if (circle) return Mathf.Max(0, (p - center).magnitude - radius);
            return (Closest(p) - p).magnitude;
        }

        internal bool NearBounds(Vector2 p, float r)
        {
            float dx = Mathf.Max(0, Mathf.Max(min.x - p.x, p.x - max.x));
            float dy = Mathf.Max(0, Mathf.Max(min.y - p.y, p.y - max.y));
            return dx * dx + dy * dy <= r * r;
        }

        /// <summary>
        /// First contact of the ray o + d·t (d unit length) for t in [0, maxDistance]. A ray that
        /// starts inside hits at 0 with normal −d; otherwise the normal is the outward surface normal.
        /// </summary>
        internal bool Cast(Vector2 o, Vector2 d, float maxDistance, out float t, out Vector2 normal)
        {
            t = 0;
            normal = -d;
            if (!RayBox(o, d, maxDistance)) return false;
            if (Contains(o)) return true;
            if (circle)
            {
                Vector2 m = o - center;
                float b = Vector2.Dot(m, d), disc = b * b - (m.sqrMagnitude - radius * radius);
                if (disc < 0) return false;
                t = -b - (float)System.Math.Sqrt(disc);
                if (t < 0 || t > maxDistance) return false;
                normal = (o + d * t - center).normalized;
                return true;
            }
            bool hit = false;
            t = float.PositiveInfinity;
            for (int i = 0, j = count - 1; i < count; j = i++)
            {
                // Only an edge the ray enters through (its outward normal faces the ray) can be hit.
                Vector2 a = verts[j], e = verts[i] - a, w = a - o;
                Vector2 outward = counterClockwise ? new Vector2(e.y, -e.x) : new Vector2(-e.y, e.x);
                if (Vector2.Dot(outward, d) >= 0) continue;
                float denom = Cross(d, e), along = Cross(w, e) / denom, s = Cross(w, d) / denom;
                if (s < 0 || s > 1 || along < 0 || along > maxDistance || along >= t) continue;
                hit = true;
                t = along;
                normal = outward.normalized;
            }
            if (!hit) t = 0;
            return hit;
        }

        static float Cross(Vector2 a, Vector2 b) => a.x * b.y - a.y * b.x;

        bool RayBox(Vector2 o, Vector2 d, float maxDistance)
        {
            float t0 = 0, t1 = maxDistance;
            return Slab(o.x, d.x, min.x, max.x, ref t0, ref t1) && Slab(o.y, d.y, min.y, max.y, ref t0, ref t1);
        }

        static bool Slab(float o, float d, float lo, float hi, ref float t0, ref float t1)
        {
            if (d == 0) return o >= lo && o <= hi;
            float a = (lo - o) / d, b = (hi - o) / d;
            if (a > b) { float tmp = a; a = b; b = tmp; }
            t0 = Mathf.Max(t0, a);
            t1 = Mathf.Min(t1, b);
            return t0 <= t1;
        }
    }
}
