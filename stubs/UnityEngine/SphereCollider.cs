// Stand-in for the Unity engine: SphereCollider (its box is used for trigger overlaps).
namespace UnityEngine
{
    public class SphereCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;

        internal override void LocalBox(out Vector3 center, out Vector3 extents)
        {
            center = this.center;
            Vector3 s = transform.lossyScale;
            float k = Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
            float r = radius * k;
            extents = new Vector3(Div(r, s.x), Div(r, s.y), Div(r, s.z));
        }

        static float Div(float a, float b)
        {
            return b == 0f ? 0f : Mathf.Abs(a / b);
        }
    }
}
