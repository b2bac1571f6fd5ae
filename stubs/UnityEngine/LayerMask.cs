// Stand-in for the Unity engine: LayerMask, layer bits and the project's layer names.
namespace UnityEngine
{
    public struct LayerMask
    {
        /// <summary>
        /// A fixed table of layer names, where Unity reads them from the project's layer settings,
        /// which hold 32 layers.
        /// </summary>
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null, "Character", "Swiatlo", "Ground" };

        int m_Mask;

        public int value
        {
            get { return m_Mask; }
            set { m_Mask = value; }
        }

        public static implicit operator int(LayerMask mask) { return mask.m_Mask; }

        public static implicit operator LayerMask(int intVal)
        {
            LayerMask m = new LayerMask();
            m.m_Mask = intVal;
            return m;
        }

        public static int NameToLayer(string layerName)
        {
            for (int i = 0; i < names.Length; i++)
            {
                if (names[i] != null && names[i] == layerName)
                {
                    return i;
                }
            }
            return -1;
        }
    }
}
