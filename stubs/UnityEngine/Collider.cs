// Stand-in for the Unity engine: Collider, the base of the collider shapes.
namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; !ReferenceEquals(t, null); t = t.parent)
                {
                    Rigidbody rb = t.gameObject.GetComponent<Rigidbody>();
                    if (rb != null)
                    {
                        return rb;
                    }
                }
                return null;
            }
        }

        // The world axis-aligned box around the shape.
        public Bounds bounds
        {
            // Computed even for a disabled collider or an inactive object, where Unity gives an
            // empty box.
            get
            {
                LocalBox(out Vector3 center, out Vector3 extents);
                Matrix4x4 m = transform.localToWorldMatrix;
                Vector3 c = m.MultiplyPoint3x4(center);
                Vector3 e = new Vector3(
                    Mathf.Abs(m.m00) * extents.x + Mathf.Abs(m.m01) * extents.y + Mathf.Abs(m.m02) * extents.z,
                    Mathf.Abs(m.m10) * extents.x + Mathf.Abs(m.m11) * extents.y + Mathf.Abs(m.m12) * extents.z,
                    Mathf.Abs(m.m20) * extents.x + Mathf.Abs(m.m21) * extents.y + Mathf.Abs(m.m22) * extents.z);
                Bounds b = new Bounds(c, Vector3.zero);
                b.extents = e;
                return b;
            }
        }

        internal virtual void LocalBox(out Vector3 center, out Vector3 extents)
        {
            center = Vector3.zero;
            extents = Vector3.zero;
        }
    }
}
