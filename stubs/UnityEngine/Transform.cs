// Stand-in for the Unity engine (UnityEngine): position, rotation and scale in a hierarchy of objects.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform parent_;
        internal readonly List<Transform> children_ = new List<Transform>();
        Vector3 localPosition_ = Vector3.zero;
        Quaternion localRotation_ = Quaternion.identity;
        Vector3 localScale_ = Vector3.one;

        public Vector3 localPosition
        {
            get { return localPosition_; }
            set { localPosition_ = value; }
        }

        public Quaternion localRotation
        {
            get { return localRotation_; }
            set { localRotation_ = value; }
        }

        public Vector3 localScale
        {
            get { return localScale_; }
            set { localScale_ = value; }
        }

        public Vector3 localEulerAngles
        {
            get { return localRotation_.eulerAngles; }
            set { localRotation_ = Quaternion.Euler(value); }
        }

        public Vector3 position
        {
            get { return parent_ == null ? localPosition_ : parent_.TransformPoint(localPosition_); }
            set { localPosition_ = parent_ == null ? value : parent_.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parent_ == null ? localRotation_ : parent_.rotation * localRotation_; }
            set { localRotation_ = parent_ == null ? value : Quaternion.Inverse(parent_.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 lossyScale
        {
            // Multiplies scales per axis and ignores parent rotation. Unity's lossyScale also
            // accounts for rotated parents with uneven scale.
            get { return parent_ == null ? localScale_ : Vector3.Scale(parent_.lossyScale, localScale_); }
        }

        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
            set { rotation = Quaternion.LookRotation(value); }
        }

        public Vector3 up
        {
            get { return rotation * Vector3.up; }
        }

        public Vector3 right
        {
            get { return rotation * Vector3.right; }
        }

        public Matrix4x4 localToWorldMatrix
        {
            get { return Matrix4x4.TRS(position, rotation, lossyScale); }
        }

        public Matrix4x4 worldToLocalMatrix
        {
            get { return localToWorldMatrix.inverse; }
        }

        public Transform parent
        {
            get { return parent_; }
            set { SetParent(value, true); }
        }

        public Transform root
        {
            get { return parent_ == null ? this : parent_.root; }
        }

        /// <summary>
        /// Internal here, while Unity's SetParent is public.
        /// </summary>
        internal void SetParent(Transform value, bool worldPositionStays)
        {
            if (value == parent_)
            {
                return;
            }
            Vector3 pos = position;
            Quaternion rot = rotation;
            Vector3 scale = lossyScale;
            bool was = gameObject_.activeInHierarchy;
            if (parent_ != null)
            {
                parent_.children_.Remove(this);
            }
            parent_ = value;
            if (value != null)
            {
                value.children_.Add(this);
            }
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                Vector3 ps = parent_ == null ? Vector3.one : parent_.lossyScale;
                localScale_ = new Vector3(ps.x == 0 ? 0 : scale.x / ps.x, ps.y == 0 ? 0 : scale.y / ps.y, ps.z == 0 ? 0 : scale.z / ps.z);
            }
            if (gameObject_.Live && was != gameObject_.activeInHierarchy)
            {
                Engine.ActivationChanged(gameObject_, !was);
            }
        }

        public int childCount
        {
            get { return children_.Count; }
        }

        public int GetChildCount()
        {
            return children_.Count;
        }

        public Transform GetChild(int index)
        {
            // An index out of range throws the list's ArgumentOutOfRangeException, not Unity's
            // "Transform child out of bounds" exception.
            return children_[index];
        }

        public IEnumerator GetEnumerator()
        {
            return children_.ToArray().GetEnumerator();
        }

        public Transform Find(string name)
        {
            Transform t = this;
            foreach (string part in name.Split('/'))
            {
                Transform next = null;
                foreach (Transform c in t.children_)
                {
                    if (c.gameObject_.name == part && !c.destroyed_)
                    {
                        next = c;
                        break;
                    }
                }
                // Under a blank object, a missing child is made on demand. Unity's Find returns
                // null instead.
                if (next == null && t.gameObject_.blank_)
                {
                    next = Engine.BlankChild(t.gameObject_, part).transform;
                }
                if (next == null)
                {
                    return null;
                }
                t = next;
            }
            return t;
        }

        public Transform FindChild(string name)
        {
            return Find(name);
        }

        public Vector3 TransformPoint(Vector3 p)
        {
            return position + rotation * Vector3.Scale(lossyScale, p);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 s = lossyScale;
            Vector3 v = Quaternion.Inverse(rotation) * (p - position);
            return new Vector3(s.x == 0 ? 0 : v.x / s.x, s.y == 0 ? 0 : v.y / s.y, s.z == 0 ? 0 : v.z / s.z);
        }

        public Vector3 InverseTransformPoint(float x, float y, float z)
        {
            return InverseTransformPoint(new Vector3(x, y, z));
        }

        public Vector3 InverseTransformDirection(Vector3 d)
        {
            return Quaternion.Inverse(rotation) * d;
        }

        public void Translate(Vector3 translation)
        {
            position += rotation * translation;
        }

        public void Rotate(Vector3 eulerAngles)
        {
            localRotation_ = localRotation_ * Quaternion.Euler(eulerAngles);
        }

        public void RotateAround(Vector3 axis, float angle)
        {
            rotation = Quaternion.AngleAxis(angle, axis) * rotation;
        }

        public void LookAt(Transform target)
        {
            LookAt(target.position);
        }

        public void LookAt(Vector3 worldPosition)
        {
            Vector3 dir = worldPosition - position;
            if (dir != Vector3.zero)
            {
                rotation = Quaternion.LookRotation(dir);
            }
        }
    }
}
