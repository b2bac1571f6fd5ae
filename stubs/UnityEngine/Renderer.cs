// Stand-in for the Unity engine: Renderer, materials and the enabled flag (nothing is drawn).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;
        Material[] m_Materials = new Material[0];
        [NonSerialized] Material[] m_Owned;

        public Material sharedMaterial
        {
            get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
            set
            {
                if (m_Materials.Length == 0)
                {
                    m_Materials = new Material[1];
                }
                m_Materials[0] = value;
            }
        }

        // The first get makes a copy of the shared material for this renderer only, as Unity does.
        public Material material
        {
            get { return Instance(0); }
            set { sharedMaterial = value; }
        }

        public Material[] materials
        {
            get
            {
                Material[] result = new Material[m_Materials.Length];
                for (int i = 0; i < result.Length; i++)
                {
                    result[i] = Instance(i);
                }
                return result;
            }
            set { m_Materials = value == null ? new Material[0] : (Material[])value.Clone(); }
        }

        Material Instance(int index)
        {
            if (index >= m_Materials.Length)
            {
                return null;
            }
            Material shared = m_Materials[index];
            if (shared == null)
            {
                return null;
            }
            if (m_Owned == null || m_Owned.Length != m_Materials.Length)
            {
                Material[] owned = new Material[m_Materials.Length];
                if (m_Owned != null)
                {
                    Array.Copy(m_Owned, owned, Math.Min(m_Owned.Length, owned.Length));
                }
                m_Owned = owned;
            }
            if (!ReferenceEquals(m_Owned[index], shared))
            {
                Material copy = new Material(shared);
                copy.name = shared.name + " (Instance)";
                m_Owned[index] = copy;
                m_Materials[index] = copy;
            }
            return m_Owned[index];
        }

        internal override void CopyState(Component source, Dictionary<Object, Object> map)
        {
            m_Owned = null;
        }
    }
}
