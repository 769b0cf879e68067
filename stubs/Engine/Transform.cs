// Stand-in for the engine's transform hierarchy (UnityEngine.Transform, RectTransform); not the engine's code.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Vector3 lp;
        internal Quaternion lr = Quaternion.identity;
        internal Vector3 ls = Vector3.one;
        internal Transform p;
        internal readonly List<Transform> children = new List<Transform>();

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

        public Vector3 position
        {
            get { return p is null ? lp : p.TransformPoint(lp); }
            set { lp = p is null ? value : p.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return p is null ? lr : p.rotation * lr; }
            set { localRotation = p is null ? value : Quaternion.Inverse(p.rotation) * value; }
        }

        public Vector3 lossyScale => p is null ? ls : Vector3.Scale(p.lossyScale, ls);

        // Engine convention: rotation applied Z, then X, then Y; each angle in [0, 360).
        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 up
        {
            get { return rotation * Vector3.up; }
            set { rotation = Quaternion.FromToRotation(Vector3.up, value); }
        }

        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 right => rotation * Vector3.right;

        public Transform parent
        {
            get { return p; }
            set { SetParent(value, true); }
        }


        public Transform GetChild(int index)
        {
            // An index out of range throws ArgumentOutOfRangeException here, where Unity throws a
            // UnityException.
            return children[index];
        }

        public IEnumerator GetEnumerator()
        {
            return children.ToArray().GetEnumerator();
        }

        public void SetParent(Transform parent)
        {
            SetParent(parent, true);
        }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (ReferenceEquals(parent, p))
            {
                return;
            }
            Vector3 wp = position, ws = lossyScale;
            Quaternion wr = rotation;
            bool was = go.activeInHierarchy;
            p?.children.Remove(this);
            p = parent;
            p?.children.Add(this);
            if (worldPositionStays)
            {
                position = wp;
                rotation = wr;
                if (!(p is null))
                {
                    var ps = p.lossyScale;
                    ls = new Vector3(Div(ws.x, ps.x, ls.x), Div(ws.y, ps.y, ls.y), Div(ws.z, ps.z, ls.z));
                }
                else
                {
                    ls = ws;
                }
            }
            Engine.ActiveChanged(go, was);
        }

        static float Div(float a, float b, float fallback)
        {
            return b == 0f ? fallback : a / b;
        }

        public Vector3 TransformPoint(Vector3 point)
        {
            var q = lp + lr * Vector3.Scale(ls, point);
            return p is null ? q : p.TransformPoint(q);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            if (!(p is null))
            {
                point = p.InverseTransformPoint(point);
            }
            var d = Quaternion.Inverse(lr) * (point - lp);
            return new Vector3(Div(d.x, ls.x, 0f), Div(d.y, ls.y, 0f), Div(d.z, ls.z, 0f));
        }

        public Vector3 TransformDirection(Vector3 direction)
        {
            return rotation * direction;
        }

        // Self space: the translation is along this transform's own axes.
        public void Translate(Vector3 translation)
        {
            position += TransformDirection(translation);
        }

        // Self space: localRotation * Euler(eulers).
        public void Rotate(Vector3 eulers)
        {
            localRotation = lr * Quaternion.Euler(eulers);
        }

        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            Rotate(new Vector3(xAngle, yAngle, zAngle));
        }

        // Self space: angle degrees about this transform's own axis.
        public void Rotate(Vector3 axis, float angle)
        {
            localRotation = lr * Quaternion.AngleAxis(angle, axis);
        }

        // Turns position and rotation by angle degrees about a world axis through point.
        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            var q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }
    }

    public sealed class RectTransform : Transform
    {
        // Anchors are taken to sit at the parent's pivot, so the anchored position is the local x, y.
        public Vector2 anchoredPosition
        {
            get { return new Vector2(lp.x, lp.y); }
            set { lp = new Vector3(value.x, value.y, lp.z); }
        }
    }
}
