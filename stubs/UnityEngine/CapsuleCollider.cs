// Stand-in for the Unity engine: CapsuleCollider (its box is used for trigger overlaps).
namespace UnityEngine
{
    public class CapsuleCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;
        public float height = 2f;
        public int direction = 1;

        internal override void LocalBox(out Vector3 center, out Vector3 extents)
        {
            center = this.center;
            float half = Mathf.Max(height * 0.5f, radius);
            extents = new Vector3(radius, radius, radius);
            extents[direction] = half;
        }
    }
}
