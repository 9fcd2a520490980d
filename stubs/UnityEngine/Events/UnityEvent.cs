// Stand-in for Unity's UnityEvent family (engine not available here).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        // Persistent calls are the ones the scene wires in the inspector; RemoveAllListeners keeps them, as in Unity.
        private readonly List<Delegate> persistent = new List<Delegate>();
        private readonly List<Delegate> runtime = new List<Delegate>();

        protected void AddCall(Delegate call, bool isPersistent)
        {
            if (call != null)
            {
                (isPersistent ? persistent : runtime).Add(call);
            }
        }

        protected void RemoveCall(Delegate call)
        {
            runtime.Remove(call);
        }

        public void RemoveAllListeners()
        {
            runtime.Clear();
        }

        protected List<Delegate> Calls()
        {
            // A snapshot, persistent calls first; calls on destroyed objects are skipped as Unity does.
            List<Delegate> calls = new List<Delegate>(persistent);
            calls.AddRange(runtime);
            calls.RemoveAll(d => d.Target is Object o && o == null);
            return calls;
        }

        public override string ToString()
        {
            List<string> names = new List<string>();
            foreach (Delegate d in Calls())
            {
                names.Add((d.Target is Object o ? o.name + "." : "") + d.Method.Name);
            }
            return "[" + string.Join(", ", names) + "]";
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call)
        {
            AddCall(call, false);
        }

        public void RemoveListener(UnityAction call)
        {
            RemoveCall(call);
        }

        /// <summary>
        /// Public here so the host can wire scene calls, whereas Unity adds persistent listeners
        /// only through its editor tools, not through the event itself.
        /// </summary>
        public void AddPersistentListener(UnityAction call)
        {
            AddCall(call, true);
        }

        public void Invoke()
        {
            foreach (Delegate d in Calls())
            {
                ((UnityAction)d)();
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call)
        {
            AddCall(call, false);
        }

        public void RemoveListener(UnityAction<T0> call)
        {
            RemoveCall(call);
        }

        public void AddPersistentListener(UnityAction<T0> call)
        {
            AddCall(call, true);
        }

        public void Invoke(T0 arg0)
        {
            foreach (Delegate d in Calls())
            {
                ((UnityAction<T0>)d)(arg0);
            }
        }
    }
}
