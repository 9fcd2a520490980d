// Stand-in for Unity's Transform and RectTransform (engine not available here).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space
    {
        World = 0,
        Self = 1
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();
        internal Vector3 lp = Vector3.zero;
        internal Quaternion lr = Quaternion.identity;
        internal Vector3 ls = Vector3.one;

        internal Transform()
        {
        }

        // Puts another Transform (a RectTransform) in this one's place, keeping values, parent and children.
        internal Transform ReplaceWith(Transform t)
        {
            t.lp = lp;
            t.lr = lr;
            t.ls = ls;
            t.parentT = parentT;
            if (parentT != null)
            {
                parentT.children[parentT.children.IndexOf(this)] = t;
            }
            foreach (Transform c in children)
            {
                c.parentT = t;
                t.children.Add(c);
            }
            children.Clear();
            parentT = null;
            t.go = go;
            go.components[go.components.IndexOf(this)] = t;
            Host.components[Host.components.IndexOf(this)] = t;
            go.tr = t;
            destroyed = true;
            return t;
        }

        public Transform parent
        {
            get { return parentT; }
            set { SetParent(value, true); }
        }

        public void SetParent(Transform p)
        {
            SetParent(p, true);
        }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (Object.IsNull(p))
            {
                p = null;
            }
            if (p == parentT)
            {
                return;
            }
            for (Transform a = p; a != null; a = a.parentT)
            {
                if (a == this)
                {
                    Debug.LogError("Cannot make a Transform a child of itself or of its own children.");
                    return;
                }
            }
            Vector3 wp = position;
            Quaternion wr = rotation;
            Vector3 ws = lossyScale;
            bool wasActive = go.activeInHierarchy;
            if (parentT != null)
            {
                parentT.children.Remove(this);
            }
            parentT = p;
            if (p != null)
            {
                p.children.Add(this);
            }
            if (worldPositionStays)
            {
                rotation = wr;
                position = wp;
                Vector3 ps = p != null ? p.lossyScale : Vector3.one;
                ls = new Vector3(ps.x != 0f ? ws.x / ps.x : ls.x, ps.y != 0f ? ws.y / ps.y : ls.y, ps.z != 0f ? ws.z / ps.z : ls.z);
            }
            if (wasActive != go.activeInHierarchy)
            {
                Host.RefreshTree(this);
            }
        }

        public Transform root
        {
            get
            {
                Transform t = this;
                while (t.parentT != null)
                {
                    t = t.parentT;
                }
                return t;
            }
        }

        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index)
        {
            if (index < 0 || index >= children.Count)
            {
                throw new IndexOutOfRangeException("Transform child out of bounds");
            }
            return children[index];
        }

        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                Transform next = null;
                foreach (Transform c in t.children)
                {
                    if (c.go.name == part)
                    {
                        next = c;
                        break;
                    }
                }
                if (next == null)
                {
                    return null;
                }
                t = next;
            }
            return t;
        }

        public int GetSiblingIndex()
        {
            return parentT != null ? parentT.children.IndexOf(this) : Host.Roots().IndexOf(go);
        }

        public void SetSiblingIndex(int index)
        {
            // A root Transform is left where it is in this stub, and no error is logged, unlike
            // Unity, which also reorders root objects among the scene's roots; GetSiblingIndex
            // above still reports a root's place in the list that Host.Roots() returns.
            if (parentT == null)
            {
                return;
            }
            List<Transform> list = parentT.children;
            list.Remove(this);
            list.Insert(Math.Max(0, Math.Min(index, list.Count)), this);
        }

        public void SetAsFirstSibling()
        {
            SetSiblingIndex(0);
        }

        public void SetAsLastSibling()
        {
            SetSiblingIndex(int.MaxValue);
        }

        public IEnumerator GetEnumerator()
        {
            // The children are copied when enumeration starts, so reparenting or reordering
            // children inside a foreach does not change which ones the loop visits, unlike Unity,
            // whose enumerator reads the live child list by index on each step.
            return children.ToArray().GetEnumerator();
        }

        public Vector3 localPosition
        {
            get { return lp; }
            set { lp = value; }
        }

        public Quaternion localRotation
        {
            get { return lr; }
            set { lr = value.normalized; }
        }

        public Vector3 localScale
        {
            get { return ls; }
            set { ls = value; }
        }

        public Vector3 localEulerAngles
        {
            get { return lr.eulerAngles; }
            set { lr = Quaternion.Euler(value); }
        }

        public Vector3 position
        {
            get { return parentT != null ? parentT.TransformPoint(lp) : lp; }
            set { lp = parentT != null ? parentT.InverseTransformPoint(value) : value; }
        }

        public Quaternion rotation
        {
            get { return parentT != null ? parentT.rotation * lr : lr; }
            set { lr = (parentT != null ? Quaternion.Inverse(parentT.rotation) * value : value).normalized; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 lossyScale
        {
            get { return parentT != null ? Vector3.Scale(parentT.lossyScale, ls) : ls; }
        }

        public Vector3 forward { get { return rotation * Vector3.forward; } }
        public Vector3 right { get { return rotation * Vector3.right; } }
        public Vector3 up { get { return rotation * Vector3.up; } }

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 q = lp + lr * Vector3.Scale(ls, p);
            return parentT != null ? parentT.TransformPoint(q) : q;
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 q = parentT != null ? parentT.InverseTransformPoint(p) : p;
            q = Quaternion.Inverse(lr) * (q - lp);
            return new Vector3(ls.x != 0f ? q.x / ls.x : 0f, ls.y != 0f ? q.y / ls.y : 0f, ls.z != 0f ? q.z / ls.z : 0f);
        }

        public void Rotate(Vector3 eulers, Space relativeTo)
        {
            Quaternion q = Quaternion.Euler(eulers);
            if (relativeTo == Space.Self)
            {
                localRotation = lr * q;
            }
            else
            {
                rotation = q * rotation;
            }
        }

        public void Rotate(Vector3 eulers)
        {
            Rotate(eulers, Space.Self);
        }

        public void Rotate(float x, float y, float z, Space relativeTo)
        {
            Rotate(new Vector3(x, y, z), relativeTo);
        }

        public void Rotate(float x, float y, float z)
        {
            Rotate(new Vector3(x, y, z), Space.Self);
        }
    }

    public sealed class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100f, 100f);

        // Anchors are taken to sit at the parent's pivot, so the anchored position is the local position's x and y.
        public Vector2 anchoredPosition
        {
            get { return new Vector2(lp.x, lp.y); }
            set { lp = new Vector3(value.x, value.y, lp.z); }
        }
    }
}
