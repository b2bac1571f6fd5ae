// Stand-in for the Unity engine: BoxCollider, a box in the object's local space (raycasts hit it exactly).
namespace UnityEngine
{
    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        internal override void LocalBox(out Vector3 center, out Vector3 extents)
        {
            center = this.center;
            extents = size * 0.5f;
        }
    }
}
