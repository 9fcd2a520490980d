// Stand-in for Unity's GameObject (engine not available here).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum SendMessageOptions
    {
        RequireReceiver = 0,
        DontRequireReceiver = 1
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Transform tr;
        internal bool selfActive = true;
        internal bool destroying;
        private string objectTag = "Untagged";

        public int layer;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, new Type[0])
        {
        }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            Host.gameObjects.Add(this);
            bool rect = false;
            foreach (Type t in components)
            {
                rect |= typeof(RectTransform).IsAssignableFrom(t);
            }
            tr = rect ? new RectTransform() : new Transform();
            Attach(tr);
            foreach (Type t in components)
            {
                if (!typeof(Transform).IsAssignableFrom(t))
                {
                    AddComponent(t);
                }
            }
        }

        public GameObject gameObject { get { return this; } }
        public Transform transform { get { return tr; } }

        public string tag
        {
            get { return objectTag; }
            // Any string is accepted and null becomes Untagged, where Unity throws when the tag is
            // not defined in its tag list.
            set { objectTag = value ?? "Untagged"; }
        }

        public bool CompareTag(string t)
        {
            // A plain string comparison, so an undefined tag simply gives false, where Unity
            // reports an error for it.
            return objectTag == t;
        }

        public bool activeSelf { get { return selfActive; } }

        public bool activeInHierarchy
        {
            get
            {
                if (destroyed || !selfActive)
                {
                    return false;
                }
                Transform p = tr.parentT;
                return p == null || p.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (destroyed || selfActive == value)
            {
                return;
            }
            selfActive = value;
            Host.RefreshTree(tr);
        }

        internal void Attach(Component c)
        {
            c.go = this;
            components.Add(c);
            Host.components.Add(c);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            if (destroyed)
            {
                return null;
            }
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type.IsInstanceOfType(tr))
                {
                    return tr;
                }
                return tr.ReplaceWith((Transform)Activator.CreateInstance(type, true));
            }
            Component c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            Behaviour b = c as Behaviour;
            if (b != null)
            {
                b.Refresh();
            }
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T)
                {
                    return (T)(object)c;
                }
            }
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> found = new List<T>();
            foreach (Component c in components)
            {
                if (c is T)
                {
                    found.Add((T)(object)c);
                }
            }
            return found.ToArray();
        }

        public Component[] GetComponents(Type type)
        {
            List<Component> found = new List<Component>();
            foreach (Component c in components)
            {
                if (type.IsInstanceOfType(c))
                {
                    found.Add(c);
                }
            }
            return found.ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default(T);
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        public Component GetComponentInChildren(Type type, bool includeInactive = false)
        {
            List<Component> found = new List<Component>();
            CollectInChildren(tr, includeInactive, found);
            foreach (Component c in found)
            {
                if (type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<Component> all = new List<Component>();
            CollectInChildren(tr, includeInactive, all);
            List<T> found = new List<T>();
            foreach (Component c in all)
            {
                if (c is T)
                {
                    found.Add((T)(object)c);
                }
            }
            return found.ToArray();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        private static void CollectInChildren(Transform t, bool includeInactive, List<Component> into)
        {
            if (!includeInactive && !t.gameObject.activeInHierarchy)
            {
                return;
            }
            into.AddRange(t.gameObject.components);
            foreach (Transform child in t.children)
            {
                CollectInChildren(child, includeInactive, into);
            }
        }

        public T GetComponentInParent<T>(bool includeInactive)
        {
            for (Transform t = tr; t != null; t = t.parentT)
            {
                if (includeInactive || t.gameObject.activeInHierarchy)
                {
                    T c = t.gameObject.GetComponent<T>();
                    if (c != null)
                    {
                        return c;
                    }
                }
            }
            return default(T);
        }

        public T GetComponentInParent<T>()
        {
            return GetComponentInParent<T>(false);
        }

        public Component GetComponentInParent(Type type)
        {
            for (Transform t = tr; t != null; t = t.parentT)
            {
                if (t.gameObject.activeInHierarchy)
                {
                    Component c = t.gameObject.GetComponent(type);
                    if (c != null)
                    {
                        return c;
                    }
                }
            }
            return null;
        }

        public void SendMessage(string methodName)
        {
            SendMessage(methodName, null, SendMessageOptions.RequireReceiver, false);
        }

        public void SendMessage(string methodName, object value)
        {
            SendMessage(methodName, value, SendMessageOptions.RequireReceiver, true);
        }

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            SendMessage(methodName, null, options, false);
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            SendMessage(methodName, value, options, true);
        }

        private void SendMessage(string methodName, object value, SendMessageOptions options, bool hasValue)
        {
            if (!activeInHierarchy)
            {
                return;
            }
            bool received = false;
            foreach (Component c in components.ToArray())
            {
                if (c.destroyed || !(c is MonoBehaviour))
                {
                    continue;
                }
                System.Reflection.MethodInfo m = Messages.Find(c.GetType(), methodName);
                if (m != null)
                {
                    received = true;
                    Messages.Call(c, m, value, hasValue);
                }
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Host.Print("[exception] SendMessage " + methodName + " has no receiver!");
            }
        }
    }
}
