// Stand-in for the Unity engine's player loop and object registry (engine not available here).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        public const float FrameTime = 1f / 60f;

        public static TextWriter Output = Console.Out;
        public static List<string> Lines = new List<string>();
        public static bool Portrait;

        internal static readonly List<GameObject> gameObjects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        internal static bool loading;
        internal static double now;
        internal static double levelLoadTime;
        internal static int frame;

        private class Invocation
        {
            public MonoBehaviour target;
            public string method;
            public double due;
            public long order;
        }

        private static readonly List<Invocation> invokes = new List<Invocation>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<KeyValuePair<Object, double>> toDestroy = new List<KeyValuePair<Object, double>>();
        private static long invokeOrder;

        public static void Print(string line)
        {
            Lines.Add(line);
            if (Output != null)
            {
                Output.WriteLine(line);
            }
        }

        public static void Exception(System.Exception e)
        {
            while (e is TargetInvocationException && e.InnerException != null)
            {
                e = e.InnerException;
            }
            Print("[exception] " + e.GetType().Name + ": " + e.Message);
        }

        // Every live component of T (active or not), in creation order.
        public static List<T> AllComponents<T>()
        {
            List<T> found = new List<T>();
            foreach (Component c in components)
            {
                if (!c.destroyed && c is T)
                {
                    found.Add((T)(object)c);
                }
            }
            return found;
        }

        // Root objects (no parent), active or not, in creation order.
        public static List<GameObject> Roots()
        {
            List<GameObject> roots = new List<GameObject>();
            foreach (GameObject g in gameObjects)
            {
                if (!g.destroyed && g.tr.parentT == null)
                {
                    roots.Add(g);
                }
            }
            return roots;
        }

        public static void Reset()
        {
            foreach (GameObject g in gameObjects)
            {
                g.destroyed = true;
            }
            foreach (Component c in components)
            {
                c.destroyed = true;
            }
            gameObjects.Clear();
            components.Clear();
            invokes.Clear();
            coroutines.Clear();
            toDestroy.Clear();
            loading = false;
            now = 0;
            levelLoadTime = 0;
            frame = 0;
            Random.InitState(Environment.TickCount);
            PlayerPrefs.Reload();
            Lines.Clear();
            Call(Physics.ResetState);
            Call(Input.ResetState);
            Call(DG.Tweening.DOTween.Clear);
            Call(RenderSettings.ResetState);
        }

        private static void Call(Action a)
        {
            try
            {
                a();
            }
            catch (System.Exception e)
            {
                Exception(e);
            }
        }

        public static void BeginScene()
        {
            loading = true;
            levelLoadTime = now;
        }

        public static void EndScene()
        {
            loading = false;
            Component[] all = components.ToArray();
            foreach (Component c in all)
            {
                Behaviour b = c as Behaviour;
                if (b != null && !b.destroyed && !b.awoken && b.go.activeInHierarchy && !b.go.destroying)
                {
                    b.awoken = true;
                    Messages.Send(b, "Awake");
                }
            }
            foreach (Component c in all)
            {
                Refresh(c);
            }
        }

        private static void Refresh(Component c)
        {
            Behaviour b = c as Behaviour;
            if (b != null)
            {
                b.Refresh();
            }
            else if (c is ParticleSystem p && !c.destroyed)
            {
                p.Refresh();
            }
        }

        public static void Run(float seconds)
        {
            // Time moves only in whole 1/60-second frames, unlike Unity's real clock: Run(0.5f)
            // gives ceil(30 - 0.0001) = 30 steps, and the small subtraction keeps float error,
            // such as 0.1f * 60 landing slightly above 6, from adding a seventh step.
            int steps = (int)Math.Ceiling(seconds * 60.0 - 1e-4);
            for (int i = 0; i < steps; i++)
            {
                Step();
            }
        }

        /// <summary>
        /// A frame sends only Start and Update to behaviours and steps physics exactly once, while
        /// Unity's player loop also sends FixedUpdate and LateUpdate and runs physics on its own
        /// fixed step.
        /// </summary>
        public static void Step()
        {
            frame++;
            now = frame / 60.0;
            Component[] all = components.ToArray();
            foreach (Component c in all)
            {
                Behaviour b = c as Behaviour;
                if (b != null && b.live && !b.started && !b.destroyed)
                {
                    b.started = true;
                    IEnumerator routine = Messages.Send(b, "Start") as IEnumerator;
                    MonoBehaviour mb = b as MonoBehaviour;
                    if (routine != null && mb != null && !mb.destroyed && mb.go.activeInHierarchy)
                    {
                        StartCoroutine(mb, routine);
                    }
                }
            }
            Call(() => Physics.Simulate(FrameTime));
            Call(Input.Step);
            foreach (Component c in all)
            {
                MonoBehaviour b = c as MonoBehaviour;
                if (b != null && b.live && b.started && !b.destroyed)
                {
                    MethodInfo m = Messages.Find(b.GetType(), "Update");
                    if (m != null)
                    {
                        Messages.Call(b, m, null, false);
                    }
                }
            }
            RunInvokes();
            RunCoroutines();
            Call(() => DG.Tweening.DOTween.ManualUpdate(FrameTime, FrameTime));
            RunDestroys();
        }

        // ---- Invoke ----

        internal static void AddInvoke(MonoBehaviour target, string method, float time)
        {
            if (target.destroyed)
            {
                return;
            }
            invokes.Add(new Invocation { target = target, method = method, due = now + Math.Max(0f, time), order = invokeOrder++ });
        }

        internal static void CancelInvokes(MonoBehaviour target, string method)
        {
            invokes.RemoveAll(i => i.target == (object)target && (method == null || i.method == method));
        }

        internal static bool IsInvoking(MonoBehaviour target, string method)
        {
            return invokes.Exists(i => i.target == (object)target && (method == null || i.method == method));
        }

        private static void RunInvokes()
        {
            List<Invocation> due = invokes.FindAll(i => i.due <= now + 1e-6);
            due.Sort((a, b) => a.due != b.due ? a.due.CompareTo(b.due) : a.order.CompareTo(b.order));
            foreach (Invocation i in due)
            {
                if (!invokes.Contains(i))
                {
                    continue;
                }
                invokes.Remove(i);
                if (i.target.destroyed)
                {
                    continue;
                }
                MethodInfo m = Messages.Find(i.target.GetType(), i.method);
                if (m == null || m.GetParameters().Length != 0)
                {
                    Debug.LogError("Trying to Invoke method: " + i.target.GetType().Name + "." + i.method + " couldn't be called.");
                    continue;
                }
                Messages.Call(i.target, m, null, false);
            }
        }

        // ---- Coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine co = new Coroutine { owner = owner, root = routine, lastFrame = frame };
            co.stack.Push(routine);
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, IEnumerator root)
        {
            foreach (Coroutine co in coroutines)
            {
                if (co.owner == (object)owner && (root == null || co.root == root))
                {
                    co.done = true;
                }
            }
        }

        internal static void StopCoroutines(Behaviour owner, IEnumerator root)
        {
            MonoBehaviour mb = owner as MonoBehaviour;
            if (mb != null)
            {
                StopCoroutines(mb, root);
            }
        }

        private static void Advance(Coroutine co)
        {
            while (!co.done)
            {
                IEnumerator top = co.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (System.Exception e)
                {
                    Exception(e);
                    co.done = true;
                    return;
                }
                if (co.done)
                {
                    return;
                }
                if (!moved)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0)
                    {
                        co.done = true;
                        foreach (Coroutine waiting in coroutines.ToArray())
                        {
                            if (waiting.waitingFor == co && !waiting.done)
                            {
                                waiting.waitingFor = null;
                                waiting.lastFrame = frame;
                                Advance(waiting);
                            }
                        }
                    }
                    continue;
                }
                object current = top.Current;
                if (current is WaitForSeconds)
                {
                    co.resumeAt = now + ((WaitForSeconds)current).seconds;
                    return;
                }
                if (current is Coroutine)
                {
                    Coroutine other = (Coroutine)current;
                    if (!other.done)
                    {
                        co.waitingFor = other;
                        return;
                    }
                    continue;
                }
                if (current is IEnumerator)
                {
                    co.stack.Push((IEnumerator)current);
                    continue;
                }
                return;
            }
        }

        private static void RunCoroutines()
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done || co.lastFrame == frame)
                {
                    continue;
                }
                if (co.owner.destroyed || !co.owner.go.activeInHierarchy)
                {
                    co.done = true;
                    continue;
                }
                if (co.waitingFor != null && !co.waitingFor.done)
                {
                    continue;
                }
                if (now < co.resumeAt - 1e-6)
                {
                    continue;
                }
                co.waitingFor = null;
                co.resumeAt = 0;
                co.lastFrame = frame;
                Advance(co);
            }
            coroutines.RemoveAll(c => c.done);
        }

        // ---- Activation and destruction ----

        // Sends Awake/OnEnable/OnDisable to every behaviour of the subtree whose state changed.
        internal static void RefreshTree(Transform t)
        {
            if (loading)
            {
                return;
            }
            foreach (Component c in t.go.components.ToArray())
            {
                Refresh(c);
            }
            foreach (Transform child in t.children.ToArray())
            {
                if (child.parentT == t)
                {
                    RefreshTree(child);
                }
            }
        }

        internal static void ScheduleDestroy(Object obj, float t)
        {
            toDestroy.Add(new KeyValuePair<Object, double>(obj, t > 0f ? now + t : double.MinValue));
        }

        private static void RunDestroys()
        {
            while (true)
            {
                int i = toDestroy.FindIndex(p => p.Value <= now + 1e-6);
                if (i < 0)
                {
                    return;
                }
                Object obj = toDestroy[i].Key;
                toDestroy.RemoveAt(i);
                DestroyNow(obj);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
            {
                return;
            }
            GameObject g = obj as GameObject;
            if (g != null)
            {
                DestroyGameObject(g);
                return;
            }
            Component c = obj as Component;
            if (c == null)
            {
                obj.destroyed = true;
                return;
            }
            if (c is Transform)
            {
                Debug.LogError("Can't destroy Transform component of '" + c.name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead.");
                return;
            }
            Behaviour b = c as Behaviour;
            if (b != null)
            {
                EndBehaviour(b);
                if (b.awoken)
                {
                    Messages.Send(b, "OnDestroy");
                }
            }
            c.destroyed = true;
            c.go.components.Remove(c);
            components.Remove(c);
        }

        private static void EndBehaviour(Behaviour b)
        {
            if (b.live)
            {
                b.live = false;
                Messages.Send(b, "OnDisable");
            }
            MonoBehaviour mb = b as MonoBehaviour;
            if (mb != null)
            {
                StopCoroutines(mb, null);
                CancelInvokes(mb, null);
            }
        }

        private static void DestroyGameObject(GameObject g)
        {
            List<GameObject> tree = new List<GameObject>();
            Collect(g.tr, tree);
            foreach (GameObject x in tree)
            {
                x.destroying = true;
            }
            foreach (GameObject x in tree)
            {
                foreach (Component c in x.components.ToArray())
                {
                    Behaviour b = c as Behaviour;
                    if (b != null && !b.destroyed)
                    {
                        EndBehaviour(b);
                    }
                }
            }
            foreach (GameObject x in tree)
            {
                foreach (Component c in x.components.ToArray())
                {
                    Behaviour b = c as Behaviour;
                    if (b != null && !b.destroyed && b.awoken)
                    {
                        Messages.Send(b, "OnDestroy");
                    }
                }
            }
            if (g.tr.parentT != null)
            {
                g.tr.parentT.children.Remove(g.tr);
                g.tr.parentT = null;
            }
            foreach (GameObject x in tree)
            {
                x.destroyed = true;
                foreach (Component c in x.components)
                {
                    c.destroyed = true;
                    components.Remove(c);
                }
                gameObjects.Remove(x);
            }
        }

        private static void Collect(Transform t, List<GameObject> into)
        {
            into.Add(t.go);
            foreach (Transform c in t.children)
            {
                Collect(c, into);
            }
        }

        internal static void SendToAll(string message)
        {
            foreach (Component c in components.ToArray())
            {
                if (c is MonoBehaviour && !c.destroyed && c.go.activeInHierarchy)
                {
                    Messages.Send(c, message);
                }
            }
        }
    }
}
