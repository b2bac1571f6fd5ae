// Stand-in for the Unity engine: Transform, position, rotation and scale in a parent tree.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        Vector3 m_LocalPosition = Vector3.zero;
        Quaternion m_LocalRotation = Quaternion.identity;
        Vector3 m_LocalScale = Vector3.one;
        Transform m_Parent;
        internal readonly List<Transform> children = new List<Transform>();
        Matrix4x4 m_LocalToWorld;
        Matrix4x4 m_WorldToLocal;
        bool m_Dirty = true;
        bool m_InverseDirty = true;

        // A dirty transform's whole subtree is dirty, so marking can stop at one already dirty.
        void MarkDirty()
        {
            if (m_Dirty)
            {
                return;
            }
            m_Dirty = true;
            m_InverseDirty = true;
            foreach (Transform c in children)
            {
                c.MarkDirty();
            }
        }

        public Vector3 localPosition
        {
            get { return m_LocalPosition; }
            set
            {
                m_LocalPosition = value;
                MarkDirty();
            }
        }

        public Quaternion localRotation
        {
            get { return m_LocalRotation; }
            set
            {
                m_LocalRotation = Quaternion.Normalize(value);
                MarkDirty();
            }
        }

        public Vector3 localScale
        {
            get { return m_LocalScale; }
            set
            {
                m_LocalScale = value;
                MarkDirty();
            }
        }

        public Vector3 position
        {
            get { return ReferenceEquals(m_Parent, null) ? m_LocalPosition : m_Parent.localToWorldMatrix.MultiplyPoint3x4(m_LocalPosition); }
            set { localPosition = ReferenceEquals(m_Parent, null) ? value : m_Parent.worldToLocalMatrix.MultiplyPoint3x4(value); }
        }

        public Quaternion rotation
        {
            get { return ReferenceEquals(m_Parent, null) ? m_LocalRotation : Quaternion.Normalize(m_Parent.rotation * m_LocalRotation); }
            set { localRotation = ReferenceEquals(m_Parent, null) ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
        }

        /// <summary>
        /// Multiplies the local scales up the tree and ignores rotation. Unity derives lossyScale
        /// from the world matrix, so the two differ for a rotated child of a non-uniformly scaled
        /// parent.
        /// </summary>
        public Vector3 lossyScale
        {
            get { return ReferenceEquals(m_Parent, null) ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale); }
        }

        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
            set { rotation = Quaternion.LookRotation(value, Vector3.up); }
        }

        public Vector3 right { get { return rotation * Vector3.right; } }
        public Vector3 up { get { return rotation * Vector3.up; } }

        public Matrix4x4 localToWorldMatrix
        {
            get
            {
                if (m_Dirty)
                {
                    Matrix4x4 local = Matrix4x4.TRS(m_LocalPosition, m_LocalRotation, m_LocalScale);
                    m_LocalToWorld = ReferenceEquals(m_Parent, null) ? local : m_Parent.localToWorldMatrix * local;
                    m_Dirty = false;
                }
                return m_LocalToWorld;
            }
        }

        public Matrix4x4 worldToLocalMatrix
        {
            get
            {
                if (m_InverseDirty || m_Dirty)
                {
                    m_WorldToLocal = localToWorldMatrix.inverse;
                    m_InverseDirty = false;
                }
                return m_WorldToLocal;
            }
        }

        public Transform parent
        {
            get { return m_Parent; }
            set { SetParent(value, true); }
        }

        public Transform root
        {
            get
            {
                Transform t = this;
                while (!ReferenceEquals(t.m_Parent, null))
                {
                    t = t.m_Parent;
                }
                return t;
            }
        }

        // With worldPositionStays the world position, rotation and scale are kept, as Unity does.
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (ReferenceEquals(parent, m_Parent))
            {
                return;
            }
            for (Transform p = parent; !ReferenceEquals(p, null); p = p.m_Parent)
            {
                if (ReferenceEquals(p, this))
                {
                    Debug.LogError("Cannot make a transform a child of itself.");
                    return;
                }
            }
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            Vector3 worldScale = lossyScale;
            if (!ReferenceEquals(m_Parent, null))
            {
                m_Parent.children.Remove(this);
            }
            m_Parent = parent;
            if (!ReferenceEquals(parent, null))
            {
                parent.children.Add(this);
            }
            m_Dirty = false;
            MarkDirty();
            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
                if (ReferenceEquals(parent, null))
                {
                    localScale = worldScale;
                }
                else
                {
                    Vector3 ps = parent.lossyScale;
                    localScale = new Vector3(Div(worldScale.x, ps.x), Div(worldScale.y, ps.y), Div(worldScale.z, ps.z));
                }
            }
        }

        static float Div(float a, float b)
        {
            return b == 0f ? a : a / b;
        }

        // Sets the parent link only (building copies): local values are kept.
        internal void SetParentRaw(Transform parent)
        {
            m_Parent = parent;
            parent.children.Add(this);
            m_Dirty = false;
            MarkDirty();
        }

        internal void Detach()
        {
            if (!ReferenceEquals(m_Parent, null))
            {
                m_Parent.children.Remove(this);
                m_Parent = null;
                m_Dirty = false;
                MarkDirty();
            }
        }

        /// <summary>
        /// An index outside the children throws the List's ArgumentOutOfRangeException here; Unity
        /// throws a UnityException for a child out of bounds.
        /// </summary>
        public Transform GetChild(int index)
        {
            return children[index];
        }

        public Transform FindChild(string name)
        {
            Transform t = this;
            foreach (string part in name.Split('/'))
            {
                if (part.Length == 0)
                {
                    continue;
                }
                Transform next = null;
                foreach (Transform c in t.children)
                {
                    if (c.gameObject.name == part && !c.destroyed)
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

        public Vector3 TransformPoint(Vector3 position)
        {
            return localToWorldMatrix.MultiplyPoint3x4(position);
        }

        public Vector3 InverseTransformPoint(Vector3 position)
        {
            return worldToLocalMatrix.MultiplyPoint3x4(position);
        }

        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            localRotation = m_LocalRotation * Quaternion.Euler(xAngle, yAngle, zAngle);
        }

        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            Vector3 d = worldPosition - position;
            if (d.sqrMagnitude > 1E-12f)
            {
                rotation = Quaternion.LookRotation(d, worldUp);
            }
        }
    }
}
