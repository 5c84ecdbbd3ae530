// Stand-in for the Unity engine (no registry serves it): Transform (hierarchy, local and world
// position/rotation/scale), RectTransform and Rect.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Vector3 lp = Vector3.zero;
        internal Quaternion lr = Quaternion.identity;
        internal Vector3 ls = Vector3.one;
        internal Transform parentTr;
        internal readonly List<Transform> children = new List<Transform>();

        internal Transform()
        {
        }

        public Vector3 localPosition
        {
            get { return lp; }
            set { lp = value; }
        }

        public Quaternion localRotation
        {
            get { return lr; }
            set { lr = value; }
        }

        public Vector3 position
        {
            get { return parentTr == null ? lp : parentTr.TransformPoint(lp); }
            set { lp = parentTr == null ? value : parentTr.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parentTr == null ? lr : parentTr.rotation * lr; }
            set { lr = parentTr == null ? value : Quaternion.Inverse(parentTr.rotation) * value; }
        }

        /// <summary>
        /// This stub multiplies parent and local scale per axis and ignores rotation; Unity's
        /// lossyScale also accounts for rotated parents, where the result is skewed.
        /// </summary>
        public Vector3 lossyScale => parentTr == null ? ls : Vector3.Scale(parentTr.lossyScale, ls);

        public Vector3 eulerAngles => rotation.eulerAngles;

        public Vector3 forward => rotation * Vector3.forward;

        public Vector3 right => rotation * Vector3.right;

        public Vector3 up => rotation * Vector3.up;

        public Transform root => parentTr == null ? this : parentTr.root;

        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        // A child by name, or a path of names "a/b"; inactive children are found too.
        public Transform Find(string name)
        {
            var t = this;
            foreach (var part in name.Split('/'))
            {
                t = t.children.Find(c => c.go.name == part);
                if (t == null)
                {
                    return null;
                }
            }
            return t;
        }

        public void SetParent(Transform parent, bool worldPositionStays = true)
        {
            if (ReferenceEquals(parent, parentTr))
            {
                return;
            }
            for (var p = parent; p != null; p = p.parentTr)
            {
                if (p == this)
                {
                    return;
                }
            }
            var sub = go.Subtree();
            var before = Host.ActiveStates(sub);
            var wp = position;
            var wr = rotation;
            var ws = lossyScale;
            Attach(parent);
            if (worldPositionStays)
            {
                position = wp;
                rotation = wr;
                var ps = parent == null ? Vector3.one : parent.lossyScale;
                ls = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
            }
            if (parent != null && parent.go.isAsset && !go.isAsset)
            {
                Host.MakeAsset(sub);
            }
            Host.ApplyActivation(sub, before);
        }

        public void LookAt(Transform target)
        {
            LookAt(target.position);
        }

        public void LookAt(Vector3 worldPosition)
        {
            var dir = worldPosition - position;
            if (dir.sqrMagnitude > 0f)
            {
                rotation = Quaternion.LookRotation(dir, Vector3.up);
            }
        }

        // Rotates in local space.
        public void Rotate(Vector3 eulers)
        {
            lr = lr * Quaternion.Euler(eulers);
        }

        public Vector3 TransformPoint(Vector3 point)
        {
            var v = lp + lr * Vector3.Scale(ls, point);
            return parentTr == null ? v : parentTr.TransformPoint(v);
        }

        internal Vector3 InverseTransformPoint(Vector3 point)
        {
            var v = parentTr == null ? point : parentTr.InverseTransformPoint(point);
            v = Quaternion.Inverse(lr) * (v - lp);
            return new Vector3(Div(v.x, ls.x), Div(v.y, ls.y), Div(v.z, ls.z));
        }

        // Moves this transform under parent without any other effect.
        internal void Attach(Transform parent)
        {
            parentTr?.children.Remove(this);
            parentTr = parent;
            parent?.children.Add(this);
        }

        internal virtual void CopyLocal(Transform from)
        {
            lp = from.lp;
            lr = from.lr;
            ls = from.ls;
        }

        // Takes the place of old in the hierarchy (used when a RectTransform replaces a Transform).
        internal void ReplaceTransform(Transform old)
        {
            CopyLocal(old);
            parentTr = old.parentTr;
            if (parentTr != null)
            {
                parentTr.children[parentTr.children.IndexOf(old)] = this;
            }
            children.AddRange(old.children);
            foreach (var c in children)
            {
                c.parentTr = this;
            }
        }

        static float Div(float a, float b) => b == 0f ? 0f : a / b;
    }

    // Anchors are taken to sit at the parent's pivot, so anchoredPosition is the local x, y.
    public class RectTransform : Transform
    {
        internal Vector2 size;

        internal RectTransform()
        {
        }

        public Vector2 anchoredPosition
        {
            get { return new Vector2(lp.x, lp.y); }
            set { lp = new Vector3(value.x, value.y, lp.z); }
        }

        public Vector2 sizeDelta
        {
            get { return size; }
            set { size = value; }
        }

        /// <summary>
        /// Here rect is always centred, as for a pivot of 0.5, and sized by sizeDelta alone; Unity
        /// places it by the pivot and adds the anchors' span to sizeDelta.
        /// </summary>
        public Rect rect => new Rect(-size.x / 2f, -size.y / 2f, size.x, size.y);

        internal override void CopyLocal(Transform from)
        {
            base.CopyLocal(from);
            if (from is RectTransform r)
            {
                size = r.size;
            }
        }
    }

    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }

        public float xMin => x;
        public float yMin => y;
        public float xMax => x + width;
        public float yMax => y + height;
    }
}
