// Stand-in for UnityEngine's Physics2D (Unity isn't available here): exact ray and overlap queries
// over the enabled 2D colliders whose GameObject layer is in the mask; there is no simulation.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Physics2D
    {
        struct Found
        {
            public Collider2D collider;
            public float distance, tie;
            public int order;
            public RaycastHit2D hit;
        }

        static readonly List<Found> found = new List<Found>();
        static readonly Comparison<Found> nearest = (a, b) =>
            a.distance != b.distance ? a.distance.CompareTo(b.distance)
            : a.tie != b.tie ? a.tie.CompareTo(b.tie) : a.order.CompareTo(b.order);

        /// <summary>The nearest hit; a ray that starts inside a collider hits it at distance 0.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            Vector2 d = direction.normalized;
            float max = Mathf.Max(0, distance);
            RaycastHit2D best = default;
            foreach (Collider2D c in Gather(origin, origin + d * max))
            {
                if (Cast(c, origin, d, max, layerMask, out RaycastHit2D hit) && (!best || hit.distance < best.distance
                    || (hit.distance == best.distance && c.GetInstanceID() < best.collider.GetInstanceID())))
                    best = hit;
            }
            return best;
        }

        /// <summary>Every collider the ray meets, nearest first, up to the length of results.</summary>
        public static int RaycastNonAlloc(Vector2 origin, Vector2 direction, RaycastHit2D[] results, float distance, int layerMask)
        {
            Vector2 d = direction.normalized;
            float max = Mathf.Max(0, distance);
            found.Clear();
            foreach (Collider2D c in Gather(origin, origin + d * max))
            {
                if (Cast(c, origin, d, max, layerMask, out RaycastHit2D hit))
                    found.Add(new Found { collider = c, distance = hit.distance, order = c.GetInstanceID(), hit = hit });
            }
            found.Sort(nearest);
            int n = Mathf.Min(found.Count, results.Length);
            for (int i = 0; i < n; i++) results[i] = found[i].hit;
            return n;
        }

        static bool Cast(Collider2D c, Vector2 origin, Vector2 d, float max, int layerMask, out RaycastHit2D hit)
        {
            hit = default;
            if (!c.Usable(layerMask) || !c.World().Cast(origin, d, max, out float t, out Vector2 normal)) return false;
            hit = new RaycastHit2D(c, origin + d * t, normal, t, max > 0 && !float.IsInfinity(max) ? t / max : 0);
            return true;
        }

        /// <summary>The collider that contains the point (the oldest, if several do), or null.</summary>
        public static Collider2D OverlapPoint(Vector2 point, int layerMask)
        {
            Collider2D best = null;
            foreach (Collider2D c in Gather(point, point))
            {
                if ((best is null || c.GetInstanceID() < best.GetInstanceID()) && c.Usable(layerMask) && c.World().Contains(point))
                    best = c;
            }
            return best;
        }

        /// <summary>Every collider touching the circle, nearest first.</summary>
        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask)
        {
            Circle(point, radius, layerMask);
            var result = new Collider2D[found.Count];
            for (int i = 0; i < result.Length; i++) result[i] = found[i].collider;
            return result;
        }

        /// <summary>Colliders touching the circle, nearest first, up to the length of results.</summary>
        public static int OverlapCircleNonAlloc(Vector2 point, float radius, Collider2D[] results, int layerMask)
        {
            Circle(point, radius, layerMask);
            int n = Mathf.Min(found.Count, results.Length);
            for (int i = 0; i < n; i++) results[i] = found[i].collider;
            return n;
        }

        /// <summary>Fills found with the colliders within radius of point, sorted by distance to their surface, then to their pivot.</summary>
        static void Circle(Vector2 point, float radius, int layerMask)
        {
            found.Clear();
            var r = new Vector2(radius, radius);
            foreach (Collider2D c in Gather(point - r, point + r))
            {
                if (!c.Usable(layerMask)) continue;
                WorldShape s = c.World();
                if (!s.NearBounds(point, radius)) continue;
                float distance = s.Distance(point);
                if (distance > radius) continue;
                float tie = ((Vector2)s.position - point).sqrMagnitude;
                found.Add(new Found { collider = c, distance = distance, tie = tie, order = c.GetInstanceID() });
            }
            found.Sort(nearest);
        }

        // Broadphase. Colliders that kept still over two syncs sit in a grid of 4-unit cells (with a
        // margin); the others are "loose" and tried by every query. A sync runs at the first query of
        // each frame and of each fixed step, and on SyncTransforms. A query checks each candidate's
        // transforms exactly, so a gridded collider that moves is still found at its new place unless
        // it left its cells since the last sync.
        const float Cell = 4f, Margin = 1f;
        const int MaxCellsPerCollider = 64, MaxQueryCells = 256;
        static readonly List<Collider2D> all = new List<Collider2D>();
        static readonly List<Collider2D> loose = new List<Collider2D>();
        static readonly List<Collider2D> candidates = new List<Collider2D>();
        static readonly Dictionary<long, List<Collider2D>> grid = new Dictionary<long, List<Collider2D>>();
        static (int, float) syncedAt = (-1, 0);
        static int stamp;

        internal static void Add(Collider2D c)
        {
            all.Add(c);
            loose.Add(c);
        }

        internal static void Remove(Collider2D c)
        {
            all.Remove(c);
            loose.Remove(c);
            if (c.shape.inGrid) Ungrid(c);
        }

        /// <summary>Takes a collider whose shape changed out of the grid.</summary>
        internal static void Loosen(Collider2D c)
        {
            if (!c.shape.inGrid) return;
            Ungrid(c);
            loose.Add(c);
        }

        /// <summary>Brings the broadphase up to date with every transform now, as Unity's call does.</summary>
        public static void SyncTransforms()
        {
            syncedAt = (Time.frameCount, Time.inFixedStep ? Time.fixedTime : -1f);
            loose.Clear();
            foreach (Collider2D c in all)
            {
                WorldShape s = c.World();
                if (s.version != s.syncedVersion)
                {
                    s.syncedVersion = s.version;
                    s.still = 0;
                    if (s.inGrid) Ungrid(c);
                }
                else if (!s.inGrid && ++s.still >= 2)
                {
                    Grid(c);
                }
                if (!s.inGrid) loose.Add(c);
            }
        }

        static void Grid(Collider2D c)
        {
            WorldShape s = c.shape;
            int x0 = CellOf(s.min.x - Margin), y0 = CellOf(s.min.y - Margin), x1 = CellOf(s.max.x + Margin), y1 = CellOf(s.max.y + Margin);
            if ((long)(x1 - x0 + 1) * (y1 - y0 + 1) > MaxCellsPerCollider) return;
            (s.cellX0, s.cellY0, s.cellX1, s.cellY1, s.inGrid) = (x0, y0, x1, y1, true);
            for (int x = x0; x <= x1; x++)
            {
                for (int y = y0; y <= y1; y++)
                {
                    if (!grid.TryGetValue(Key(x, y), out List<Collider2D> list)) grid[Key(x, y)] = list = new List<Collider2D>();
                    list.Add(c);
                }
            }
        }

        static void Ungrid(Collider2D c)
        {
            WorldShape s = c.shape;
            s.inGrid = false;
            for (int x = s.cellX0; x <= s.cellX1; x++)
                for (int y = s.cellY0; y <= s.cellY1; y++)
                    grid[Key(x, y)].Remove(c);
        }

        static int CellOf(float v) => (int)Math.Floor(v / Cell);
        static long Key(int x, int y) => ((long)x << 32) | (uint)y;

        /// <summary>The colliders that may touch the box lo..hi: loose ones and those gridded there.</summary>
        static List<Collider2D> Gather(Vector2 lo, Vector2 hi)
        {
            if (syncedAt != (Time.frameCount, Time.inFixedStep ? Time.fixedTime : -1f)) SyncTransforms();
            candidates.Clear();
            float across = Math.Abs(hi.x - lo.x) / Cell + 2, up = Math.Abs(hi.y - lo.y) / Cell + 2;
            if (!(across * up <= MaxQueryCells))
            {
                candidates.AddRange(all);
                return candidates;
            }
            stamp++;
            foreach (Collider2D c in loose) Mark(c);
            int x0 = CellOf(Math.Min(lo.x, hi.x)), x1 = CellOf(Math.Max(lo.x, hi.x));
            int y0 = CellOf(Math.Min(lo.y, hi.y)), y1 = CellOf(Math.Max(lo.y, hi.y));
            for (int x = x0; x <= x1; x++)
            {
                for (int y = y0; y <= y1; y++)
                {
                    if (grid.TryGetValue(Key(x, y), out List<Collider2D> list))
                        foreach (Collider2D c in list) Mark(c);
                }
            }
            return candidates;
        }

        static void Mark(Collider2D c)
        {
            if (c.shape.stamp == stamp) return;
            c.shape.stamp = stamp;
            candidates.Add(c);
        }
    }
}
