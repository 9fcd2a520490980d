// Stand-in for Unity's Physics (engine not available here): steps bodies against world boxes, sends collision and trigger messages, casts rays.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

        private const float Eps = 1e-4f;
        private const float Cell = 1f;
        private const int MaxCells = 64;
        private const float BounceThreshold = 2f;
        private const float MaxDepenetration = 10f;

        private struct Box
        {
            public Collider col;
            public Rigidbody body;
            public Vector3 min, max;
            public bool trigger;
        }

        private struct Pair : IEquatable<Pair>
        {
            public Collider a, b;

            public Pair(Collider a, Collider b)
            {
                this.a = a;
                this.b = b;
            }

            public bool Equals(Pair o)
            {
                return (ReferenceEquals(a, o.a) && ReferenceEquals(b, o.b)) || (ReferenceEquals(a, o.b) && ReferenceEquals(b, o.a));
            }

            public override bool Equals(object o) { return o is Pair && Equals((Pair)o); }

            public override int GetHashCode() { return RuntimeHelpers.GetHashCode(a) ^ RuntimeHelpers.GetHashCode(b); }
        }

        private static Box[] boxes = new Box[256];
        private static int count;
        private static int step;
        private static int query;
        private static int[] seen = new int[256];
        private static readonly Dictionary<int, List<int>> grid = new Dictionary<int, List<int>>();
        private static readonly List<int> big = new List<int>();
        private static readonly List<int> found = new List<int>();
        private static readonly List<int> hitsA = new List<int>();
        private static readonly List<int> hitsB = new List<int>();
        private static HashSet<Pair> contacts = new HashSet<Pair>();
        private static HashSet<Pair> lastContacts = new HashSet<Pair>();
        private static HashSet<Pair> triggers = new HashSet<Pair>();
        private static HashSet<Pair> lastTriggers = new HashSet<Pair>();
        private static readonly List<Pair> enters = new List<Pair>();
        private static readonly List<Pair> exits = new List<Pair>();

        public static void ResetState()
        {
            count = 0;
            Array.Clear(boxes, 0, boxes.Length);
            grid.Clear();
            big.Clear();
            contacts.Clear();
            lastContacts.Clear();
            triggers.Clear();
            lastTriggers.Clear();
            gravity = new Vector3(0f, -9.81f, 0f);
        }

        /// <summary>
        /// Unlike Unity, only enabled BoxColliders take part. Bodies are moved one after another,
        /// each one axis at a time (y, then x, then z), and they never turn. A body stops at others
        /// without pushing them. The only messages sent are OnCollisionEnter, OnTriggerEnter and
        /// OnTriggerExit, never a Stay message or OnCollisionExit.
        /// </summary>
        public static void Simulate(float dt)
        {
            step++;
            Gather();
            var swap = lastContacts;
            lastContacts = contacts;
            contacts = swap;
            contacts.Clear();
            foreach (Rigidbody rb in Host.AllComponents<Rigidbody>())
            {
                if (rb == null || !rb.gameObject.activeInHierarchy)
                {
                    continue;
                }
                if (rb.isKinematic)
                {
                    rb.pendingForce = rb.pendingChange = Vector3.zero;
                    continue;
                }
                Move(rb, dt);
            }
            BuildGrid();
            Triggers();
            Array.Clear(boxes, 0, count);
        }

        // ---- world boxes and the grid over x ----

        private static void Gather()
        {
            count = 0;
            foreach (BoxCollider c in Host.AllComponents<BoxCollider>())
            {
                if (c == null || !c.enabled || !c.gameObject.activeInHierarchy)
                {
                    continue;
                }
                Rigidbody rb = c.attachedRigidbody;
                if (rb != null && !rb.detectCollisions)
                {
                    continue;
                }
                if (count == boxes.Length)
                {
                    Array.Resize(ref boxes, count * 2);
                    seen = new int[count * 2];
                }
                Box b = new Box { col = c, body = rb, trigger = c.isTrigger };
                c.WorldBox(out b.min, out b.max);
                c.stamp = step;
                if (rb != null)
                {
                    if (rb.stamp != step)
                    {
                        rb.stamp = step;
                        rb.boxes.Clear();
                    }
                    rb.boxes.Add(count);
                }
                boxes[count++] = b;
            }
            BuildGrid();
        }

        private static int CellOf(float x)
        {
            return (int)Math.Floor(x / Cell);
        }

        private static void BuildGrid()
        {
            foreach (List<int> l in grid.Values)
            {
                l.Clear();
            }
            big.Clear();
            for (int i = 0; i < count; i++)
            {
                int c0 = CellOf(boxes[i].min.x), c1 = CellOf(boxes[i].max.x);
                if (c1 - c0 > MaxCells)
                {
                    big.Add(i);
                    continue;
                }
                for (int c = c0; c <= c1; c++)
                {
                    List<int> l;
                    if (!grid.TryGetValue(c, out l))
                    {
                        grid[c] = l = new List<int>();
                    }
                    l.Add(i);
                }
            }
        }

        // Boxes whose cells meet [x0, x1], with cells of slack for bodies moved since the grid was built.
        private static List<int> Near(float x0, float x1, int slack)
        {
            found.Clear();
            query++;
            int c0 = CellOf(x0) - slack, c1 = CellOf(x1) + slack;
            if (c1 - c0 > MaxCells * 4)
            {
                for (int i = 0; i < count; i++)
                {
                    found.Add(i);
                }
                return found;
            }
            found.AddRange(big);
            for (int c = c0; c <= c1; c++)
            {
                List<int> l;
                if (grid.TryGetValue(c, out l))
                {
                    foreach (int i in l)
                    {
                        if (seen[i] != query)
                        {
                            seen[i] = query;
                            found.Add(i);
                        }
                    }
                }
            }
            return found;
        }

        private static float Get(Vector3 v, int a)
        {
            return a == 0 ? v.x : a == 1 ? v.y : v.z;
        }

        private static Vector3 Set(Vector3 v, int a, float value)
        {
            if (a == 0) v.x = value; else if (a == 1) v.y = value; else v.z = value;
            return v;
        }

        private static bool Overlap(int i, int j, int a, float eps)
        {
            return Get(boxes[i].min, a) < Get(boxes[j].max, a) - eps && Get(boxes[j].min, a) < Get(boxes[i].max, a) - eps;
        }

        private static bool Overlaps(ref Box p, ref Box q, float eps)
        {
            return p.min.x < q.max.x - eps && q.min.x < p.max.x - eps && p.min.y < q.max.y - eps && q.min.y < p.max.y - eps
                && p.min.z < q.max.z - eps && q.min.z < p.max.z - eps;
        }

        private static bool Solid(int i, int j)
        {
            return !boxes[j].trigger && !ReferenceEquals(boxes[j].body, boxes[i].body);
        }

        // ---- moving one body ----

        private static void Move(Rigidbody rb, float dt)
        {
            Vector3 v = rb.velocity + rb.pendingForce * dt + rb.pendingChange;
            if (rb.useGravity)
            {
                v = v + gravity * dt;
            }
            rb.velocity = v;
            rb.pendingForce = rb.pendingChange = Vector3.zero;
            List<int> own = rb.stamp == step ? rb.boxes : null;
            if (own != null && !Depenetrate(rb, own, dt))
            {
                return;
            }
            for (int k = 0; k < 3; k++)
            {
                int a = k == 0 ? 1 : k == 1 ? 0 : 2;
                float d = Get(rb.velocity, a) * dt;
                if (d == 0f)
                {
                    continue;
                }
                float allowed = Math.Abs(d);
                hitsA.Clear();
                hitsB.Clear();
                if (own != null)
                {
                    Sweep(own, a, d, ref allowed);
                }
                if (hitsA.Count == 0)
                {
                    Shift(rb, own, a, d);
                    continue;
                }
                float bounce = 0f, friction = 0f;
                for (int h = 0; h < hitsA.Count; h++)
                {
                    Box mine = boxes[hitsA[h]], other = boxes[hitsB[h]];
                    // Bounciness combines as the larger of the two colliders' values, where
                    // Unity's default combine mode averages them; friction is averaged, as Unity's
                    // default does.
                    bounce = Math.Max(bounce, Math.Max(Bounciness(mine.col), Bounciness(other.col)));
                    friction = Math.Max(friction, (Friction(mine.col) + Friction(other.col)) * 0.5f);
                    Touch(mine, other);
                    if (rb == null || !rb.gameObject.activeInHierarchy)
                    {
                        return;
                    }
                }
                float nv = Get(rb.velocity, a);
                if (nv * d <= 0f)
                {
                    continue;   // a script turned it away: it stays this step and leaves on the next
                }
                Shift(rb, own, a, Math.Sign(d) * allowed);
                float back = -nv * bounce;
                rb.velocity = Set(rb.velocity, a, Math.Abs(back) >= BounceThreshold ? back : 0f);
                if (a == 1 && d < 0f && rb.useGravity)
                {
                    // Resting on something: sliding slows by friction times the weight.
                    Vector3 w = rb.velocity;
                    float speed = (float)Math.Sqrt(w.x * w.x + w.z * w.z), left = speed - friction * gravity.magnitude * dt;
                    float keep = left > 0.01f ? left / speed : 0f;
                    rb.velocity = new Vector3(w.x * keep, w.y, w.z * keep);
                }
            }
        }

        // Finds the nearest solid boxes in the way of moving the body's boxes by d along axis a.
        private static void Sweep(List<int> own, int a, float d, ref float allowed)
        {
            foreach (int i in own)
            {
                if (boxes[i].trigger)
                {
                    continue;
                }
                float x0 = boxes[i].min.x, x1 = boxes[i].max.x;
                if (a == 0)
                {
                    if (d > 0) x1 += d; else x0 += d;
                }
                foreach (int j in Near(x0, x1, 1))
                {
                    if (!Solid(i, j) || !Overlap(i, j, (a + 1) % 3, Eps) || !Overlap(i, j, (a + 2) % 3, Eps))
                    {
                        continue;
                    }
                    float gap = d > 0 ? Get(boxes[j].min, a) - Get(boxes[i].max, a) : Get(boxes[i].min, a) - Get(boxes[j].max, a);
                    if (gap < -Eps || gap > allowed + Eps)
                    {
                        continue;   // inside it already (depenetration's part), behind, or out of reach
                    }
                    if (gap < Eps)
                    {
                        gap = 0f;
                    }
                    if (gap < allowed - Eps)
                    {
                        allowed = gap;
                        hitsA.Clear();
                        hitsB.Clear();
                    }
                    hitsA.Add(i);
                    hitsB.Add(j);
                }
            }
        }

        // Pushes the body out of solid boxes it already sits inside, along the shallowest way out.
        private static bool Depenetrate(Rigidbody rb, List<int> own, float dt)
        {
            for (int n = 0; n < own.Count; n++)
            {
                int i = own[n];
                if (boxes[i].trigger)
                {
                    continue;
                }
                foreach (int j in Near(boxes[i].min.x, boxes[i].max.x, 1))
                {
                    if (!Overlaps(ref boxes[i], ref boxes[j], Eps) || !Solid(i, j))
                    {
                        continue;
                    }
                    int axis = 0;
                    float best = float.MaxValue, dir = 1f;
                    for (int a = 0; a < 3; a++)
                    {
                        float up = Get(boxes[j].max, a) - Get(boxes[i].min, a), down = Get(boxes[i].max, a) - Get(boxes[j].min, a);
                        if (up < best) { best = up; axis = a; dir = 1f; }
                        if (down < best) { best = down; axis = a; dir = -1f; }
                    }
                    Touch(boxes[i], boxes[j]);
                    if (rb == null || !rb.gameObject.activeInHierarchy)
                    {
                        return false;
                    }
                    Shift(rb, own, axis, dir * Math.Min(best, MaxDepenetration * dt));
                    if (Get(rb.velocity, axis) * dir < 0f)
                    {
                        rb.velocity = Set(rb.velocity, axis, 0f);
                    }
                }
            }
            return true;
        }

        private static void Shift(Rigidbody rb, List<int> own, int a, float d)
        {
            if (d == 0f)
            {
                return;
            }
            Transform t = rb.transform;
            Vector3 p = t.position;
            t.position = Set(p, a, Get(p, a) + d);
            if (own == null)
            {
                return;
            }
            foreach (int i in own)
            {
                boxes[i].min = Set(boxes[i].min, a, Get(boxes[i].min, a) + d);
                boxes[i].max = Set(boxes[i].max, a, Get(boxes[i].max, a) + d);
            }
        }

        private static float Friction(Collider c)
        {
            return c.material != null ? c.material.dynamicFriction : 0.6f;
        }

        private static float Bounciness(Collider c)
        {
            return c.material != null ? c.material.bounciness : 0f;
        }

        // A contact this step; OnCollisionEnter to both sides when it was not touching on the step before.
        private static void Touch(Box mine, Box other)
        {
            Pair p = new Pair(mine.col, other.col);
            if (!contacts.Add(p) || lastContacts.Contains(p))
            {
                return;
            }
            mine.body.gameObject.SendMessage("OnCollisionEnter", new Collision(other.col, other.body), SendMessageOptions.DontRequireReceiver);
            GameObject to = other.body != null ? other.body.gameObject : other.col.gameObject;
            if (to != null)
            {
                to.SendMessage("OnCollisionEnter", new Collision(mine.col, mine.body), SendMessageOptions.DontRequireReceiver);
            }
        }

        // ---- triggers ----

        private static void Triggers()
        {
            var swap = lastTriggers;
            lastTriggers = triggers;
            triggers = swap;
            triggers.Clear();
            enters.Clear();
            exits.Clear();
            for (int i = 0; i < count; i++)
            {
                if (boxes[i].body == null)
                {
                    continue;
                }
                foreach (int j in Near(boxes[i].min.x, boxes[i].max.x, 0))
                {
                    if (!Overlaps(ref boxes[i], ref boxes[j], 0f) || !(boxes[i].trigger || boxes[j].trigger) || ReferenceEquals(boxes[i].body, boxes[j].body))
                    {
                        continue;
                    }
                    Pair p = new Pair(boxes[i].col, boxes[j].col);
                    if (triggers.Add(p) && !lastTriggers.Contains(p))
                    {
                        enters.Add(p);
                    }
                }
            }
            foreach (Pair p in lastTriggers)
            {
                // A pair whose collider was switched off, deactivated or destroyed is dropped without a message.
                if (!triggers.Contains(p) && Live(p.a) && Live(p.b) && (p.a.isTrigger || p.b.isTrigger))
                {
                    exits.Add(p);
                }
            }
            foreach (Pair p in exits)
            {
                SendTrigger("OnTriggerExit", p);
            }
            foreach (Pair p in enters)
            {
                SendTrigger("OnTriggerEnter", p);
            }
        }

        private static bool Live(Collider c)
        {
            return c != null && c.stamp == step && c.enabled && c.gameObject.activeInHierarchy;
        }

        private static void SendTrigger(string message, Pair p)
        {
            SendTrigger(message, p.a, p.b);
            SendTrigger(message, p.b, p.a);
        }

        private static void SendTrigger(string message, Collider to, Collider other)
        {
            if (to == null || other == null)
            {
                return;
            }
            GameObject go = to.gameObject;
            go.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
            Rigidbody rb = to.attachedRigidbody;
            if (rb != null && rb.gameObject != go)
            {
                rb.gameObject.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
            }
        }

        // ---- rays ----

        public static int RaycastNonAlloc(Ray ray, RaycastHit[] results, float maxDistance = float.PositiveInfinity, int layerMask = -5)
        {
            Vector3 o = ray.origin, dir = ray.direction.normalized;
            var hits = new List<RaycastHit>();
            foreach (BoxCollider c in Host.AllComponents<BoxCollider>())
            {
                if (c == null || !c.enabled || !c.gameObject.activeInHierarchy || (layerMask & (1 << c.gameObject.layer)) == 0)
                {
                    continue;
                }
                Vector3 min, max;
                c.WorldBox(out min, out max);
                float enter = float.NegativeInfinity, leave = float.PositiveInfinity;
                int axis = -1;
                bool miss = false;
                for (int a = 0; a < 3 && !miss; a++)
                {
                    float oa = Get(o, a), da = Get(dir, a), lo = Get(min, a), hi = Get(max, a);
                    if (Math.Abs(da) < 1e-9f)
                    {
                        miss = oa < lo || oa > hi;
                        continue;
                    }
                    float t0 = (lo - oa) / da, t1 = (hi - oa) / da;
                    if (t0 > t1)
                    {
                        float s = t0; t0 = t1; t1 = s;
                    }
                    if (t0 > enter)
                    {
                        enter = t0;
                        axis = a;
                    }
                    leave = Math.Min(leave, t1);
                }
                // As in Unity, a ray that starts inside a box does not hit it.
                if (miss || axis < 0 || enter < 0f || enter > leave || enter > maxDistance)
                {
                    continue;
                }
                hits.Add(new RaycastHit
                {
                    collider = c,
                    distance = enter,
                    point = o + dir * enter,
                    normal = Set(Vector3.zero, axis, Get(dir, axis) > 0f ? -1f : 1f)
                });
            }
            hits.Sort((h1, h2) => h1.distance.CompareTo(h2.distance));
            int n = Math.Min(hits.Count, results.Length);
            for (int i = 0; i < n; i++)
            {
                results[i] = hits[i];
            }
            return n;
        }
    }
}
