// Stand-in for Unity's Transform and RectTransform (UnityEngine.CoreModule): hierarchy and real local/world math.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform parentT;
        internal List<Transform> children = new List<Transform>();
        private Vector3 lp, ls = Vector3.one;
        private Quaternion lr = Quaternion.identity;

        internal virtual Vector3 Local
        {
            get => lp;
            set => lp = value;
        }

        public Vector3 localPosition
        {
            get => Local;
            set => Local = value;
        }

        public Quaternion localRotation
        {
            get => lr;
            set => lr = value.normalized;
        }

        public Vector3 localScale
        {
            get => ls;
            set => ls = value;
        }

        public Transform parent
        {
            get => parentT;
            set => SetParent(value);
        }

        public Matrix4x4 localToWorldMatrix => parentT == null ? Matrix4x4.TRS(Local, lr, ls) : parentT.localToWorldMatrix * Matrix4x4.TRS(Local, lr, ls);

        public Vector3 position
        {
            get => parentT == null ? Local : parentT.localToWorldMatrix.MultiplyPoint3x4(Local);
            set => Local = parentT == null ? value : parentT.localToWorldMatrix.inverse.MultiplyPoint3x4(value);
        }

        public Quaternion rotation
        {
            get => parentT == null ? lr : parentT.rotation * lr;
            set => localRotation = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value;
        }

        public Vector3 eulerAngles
        {
            get => rotation.eulerAngles;
            set => rotation = Quaternion.Euler(value);
        }

        public Vector3 localEulerAngles
        {
            get => lr.eulerAngles;
            set => lr = Quaternion.Euler(value);
        }

        /// <summary>
        /// Multiplies the scales axis by axis and ignores rotation. Unity derives lossyScale from
        /// the whole world matrix, so the results differ for a rotated child under a parent with
        /// non-uniform scale.
        /// </summary>
        public Vector3 lossyScale => parentT == null ? ls : Vector3.Scale(parentT.lossyScale, ls);

        public Vector3 forward
        {
            get => rotation * Vector3.forward;
            set => rotation = Quaternion.LookRotation(value);
        }

        public Vector3 right
        {
            get => rotation * Vector3.right;
            set => rotation = Quaternion.FromToRotation(Vector3.right, value);
        }

        public Vector3 up
        {
            get => rotation * Vector3.up;
            set => rotation = Quaternion.FromToRotation(Vector3.up, value);
        }

        public Transform root
        {
            get
            {
                Transform t = this;
                while (t.parentT != null) t = t.parentT;
                return t;
            }
        }

        public int childCount => children.Count;

        /// <summary>
        /// An index out of range throws ArgumentOutOfRangeException from the list here, where Unity
        /// throws a UnityException.
        /// </summary>
        public Transform GetChild(int index) => children[index];

        /// <summary>
        /// Iterates a snapshot of the children, so reparenting or removing children during a
        /// foreach still visits each original child. Unity's enumerator reads the live child list
        /// by index, so the same loop there skips children.
        /// </summary>
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                t = t.children.Find(c => c.name == part);
                if (t == null) return null;
            }
            return t;
        }

        public bool IsChildOf(Transform parent)
        {
            for (Transform t = this; t != null; t = t.parentT)
            {
                if (ReferenceEquals(t, parent)) return true;
            }
            return false;
        }

        public void SetAsLastSibling()
        {
            // A root transform is left unchanged here, while Unity moves it to the end of its
            // scene's root objects.
            if (parentT == null) return;
            parentT.children.Remove(this);
            parentT.children.Add(this);
        }

        public void SetParent(Transform p) => SetParent(p, true);

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (!p) p = null;
            if (ReferenceEquals(p, parentT)) return;
            if (p != null && p.IsChildOf(this))
            {
                Debug.LogError("Cannot make a transform a child of itself or its own children.");
                return;
            }
            Vector3 wp = position, wsc = lossyScale;
            Quaternion wr = rotation;
            bool was = go.activeInHierarchy;
            parentT?.children.Remove(this);
            parentT = p;
            if (p != null)
            {
                p.children.Add(this);
                go.SetScene(p.go.sceneData);
            }
            if (worldPositionStays)
            {
                position = wp;
                rotation = wr;
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                ls = new Vector3(ps.x == 0f ? wsc.x : wsc.x / ps.x, ps.y == 0f ? wsc.y : wsc.y / ps.y, ps.z == 0f ? wsc.z : wsc.z / ps.z);
            }
            if (was != go.activeInHierarchy) EngineLoop.ActiveChanged(go);
        }

        public Vector3 TransformPoint(Vector3 p) => localToWorldMatrix.MultiplyPoint3x4(p);

        public Vector3 InverseTransformPoint(Vector3 p) => localToWorldMatrix.inverse.MultiplyPoint3x4(p);

        public Vector3 TransformDirection(Vector3 d) => rotation * d;

        public void Translate(Vector3 translation) => position += rotation * translation;

        public void Rotate(Vector3 eulers, Space relativeTo = Space.Self)
        {
            Quaternion q = Quaternion.Euler(eulers);
            if (relativeTo == Space.Self) localRotation = lr * q;
            else rotation = q * rotation;
        }

        public void Rotate(float xAngle, float yAngle, float zAngle) => Rotate(new Vector3(xAngle, yAngle, zAngle));

        public void Rotate(Vector3 axis, float angle, Space relativeTo = Space.Self)
        {
            if (relativeTo == Space.Self) rotation = rotation * Quaternion.AngleAxis(angle, axis);
            else rotation = Quaternion.AngleAxis(angle, axis) * rotation;
        }

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }

        public void LookAt(Transform target) => LookAt(target.position, Vector3.up);

        public void LookAt(Vector3 worldPosition) => LookAt(worldPosition, Vector3.up);

        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            Vector3 d = worldPosition - position;
            if (d != Vector3.zero) rotation = Quaternion.LookRotation(d, worldUp);
        }

        internal void MoveTo(Transform t)
        {
            t.parentT = parentT;
            t.Local = lp;
            t.lr = lr;
            t.ls = ls;
            if (parentT != null) parentT.children[parentT.children.IndexOf(this)] = t;
            t.children = children;
            foreach (Transform c in children) c.parentT = t;
            children = new List<Transform>();
            parentT = null;
            destroyed = true;
        }

        internal virtual void CopyLocal(Transform s)
        {
            lp = s.lp;
            lr = s.lr;
            ls = s.ls;
        }
    }

    public sealed class RectTransform : Transform
    {
        private Vector2 min = new Vector2(0.5f, 0.5f), max = new Vector2(0.5f, 0.5f), piv = new Vector2(0.5f, 0.5f), size = new Vector2(100f, 100f), anchored;
        private float z;

        private Vector2 Reference
        {
            get
            {
                if (!(parentT is RectTransform p)) return Vector2.zero;
                Rect r = p.rect;
                return new Vector2(r.x + r.width * (min.x + (max.x - min.x) * piv.x), r.y + r.height * (min.y + (max.y - min.y) * piv.y));
            }
        }

        internal override Vector3 Local
        {
            get
            {
                Vector2 r = Reference;
                return new Vector3(r.x + anchored.x, r.y + anchored.y, z);
            }
            set
            {
                Vector2 r = Reference;
                anchored = new Vector2(value.x - r.x, value.y - r.y);
                z = value.z;
            }
        }

        internal override void CopyLocal(Transform s)
        {
            base.CopyLocal(s);
            if (!(s is RectTransform r)) return;
            min = r.min;
            max = r.max;
            piv = r.piv;
            size = r.size;
            anchored = r.anchored;
            z = r.z;
        }

        public Vector2 anchoredPosition
        {
            get => anchored;
            set => anchored = value;
        }

        public Vector3 anchoredPosition3D
        {
            get => new Vector3(anchored.x, anchored.y, z);
            set
            {
                anchored = value;
                z = value.z;
            }
        }

        public Vector2 anchorMin
        {
            get => min;
            set => min = value;
        }

        public Vector2 anchorMax
        {
            get => max;
            set => max = value;
        }

        public Vector2 pivot
        {
            get => piv;
            set => piv = value;
        }

        public Vector2 sizeDelta
        {
            get => size;
            set => size = value;
        }

        public Rect rect
        {
            get
            {
                Vector2 s = size;
                if (parentT is RectTransform p)
                {
                    Rect r = p.rect;
                    s += new Vector2(r.width * (max.x - min.x), r.height * (max.y - min.y));
                }
                return new Rect(-piv.x * s.x, -piv.y * s.y, s.x, s.y);
            }
        }

        public Vector2 offsetMin
        {
            get => anchored - new Vector2(size.x * piv.x, size.y * piv.y);
            set
            {
                Vector2 d = value - offsetMin;
                size -= d;
                anchored += new Vector2(d.x * (1f - piv.x), d.y * (1f - piv.y));
            }
        }

        public Vector2 offsetMax
        {
            get => anchored + new Vector2(size.x * (1f - piv.x), size.y * (1f - piv.y));
            set
            {
                Vector2 d = value - offsetMax;
                size += d;
                anchored += new Vector2(d.x * piv.x, d.y * piv.y);
            }
        }
    }
}
