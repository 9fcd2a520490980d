// Stand-in for Unity's Component, Behaviour and MonoBehaviour (engine not available here).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go != null ? go.tr : null; } }

        internal override string GetName()
        {
            return go != null ? go.name : "";
        }

        internal override void SetName(string value)
        {
            if (go != null)
            {
                go.name = value;
            }
        }

        public string tag
        {
            get { return go.tag; }
            set { go.tag = value; }
        }

        public bool CompareTag(string t)
        {
            return go.CompareTag(t);
        }

        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public Component GetComponent(Type type) { return go.GetComponent(type); }
        public T[] GetComponents<T>() { return go.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return go.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return go.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return go.GetComponentInParent<T>(false); }

        public void SendMessage(string methodName) { go.SendMessage(methodName); }
        public void SendMessage(string methodName, object value) { go.SendMessage(methodName, value); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { go.SendMessage(methodName, value, options); }
    }

    public class Behaviour : Component
    {
        private bool enabledFlag = true;
        internal bool awoken;
        internal bool live;     // OnEnable sent and OnDisable not yet
        internal bool started;

        public bool enabled
        {
            get { return enabledFlag; }
            set
            {
                if (enabledFlag == value)
                {
                    return;
                }
                enabledFlag = value;
                Refresh();
            }
        }

        public bool isActiveAndEnabled { get { return enabledFlag && go != null && go.activeInHierarchy; } }

        // Brings the messages up to date with the object's state: Awake once active, OnEnable/OnDisable as it turns on or off.
        internal void Refresh()
        {
            if (destroyed || Host.loading)
            {
                return;
            }
            bool active = go.activeInHierarchy && !go.destroying;
            if (active && !awoken)
            {
                awoken = true;
                Messages.Send(this, "Awake");
                active = !destroyed && go.activeInHierarchy && !go.destroying;
            }
            bool want = active && awoken && enabledFlag;
            if (want && !live)
            {
                live = true;
                Messages.Send(this, "OnEnable");
            }
            else if (!want && live)
            {
                live = false;
                Messages.Send(this, "OnDisable");
            }
            if (!go.activeInHierarchy)
            {
                Host.StopCoroutines(this, null);
            }
        }
    }

    public class YieldInstruction
    {
    }

    public class WaitForSeconds : YieldInstruction
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        internal double resumeAt;
        internal Coroutine waitingFor;
        internal int lastFrame;
    }

    public class MonoBehaviour : Behaviour
    {
        public static void print(object message)
        {
            Debug.Log(message);
        }

        public void Invoke(string methodName, float time)
        {
            Host.AddInvoke(this, methodName, time);
        }

        public void CancelInvoke()
        {
            Host.CancelInvokes(this, null);
        }

        public void CancelInvoke(string methodName)
        {
            Host.CancelInvokes(this, methodName);
        }

        public bool IsInvoking()
        {
            return Host.IsInvoking(this, null);
        }

        public bool IsInvoking(string methodName)
        {
            return Host.IsInvoking(this, methodName);
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null)
            {
                throw new NullReferenceException("routine is null");
            }
            if (destroyed || !go.activeInHierarchy)
            {
                Host.Print("[exception] Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            return Host.StartCoroutine(this, routine);
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null && routine.owner == this)
            {
                routine.done = true;
            }
        }

        public void StopCoroutine(IEnumerator routine)
        {
            Host.StopCoroutines(this, routine);
        }

        public void StopAllCoroutines()
        {
            Host.StopCoroutines(this, null);
        }
    }
}
