// Stand-in for the Unity engine: ContactPoint, one contact of a Collision.
namespace UnityEngine
{
    public struct ContactPoint
    {
        public Vector3 point;
        public Vector3 normal;
    }
}
