// Stand-in for the Unity engine: Gizmos, editor drawing (no-op).
namespace UnityEngine
{
    public static class Gizmos
    {
        public static Color color = Color.white;

        public static void DrawLine(Vector3 from, Vector3 to)
        {
        }

        public static void DrawSphere(Vector3 center, float radius)
        {
        }
    }
}
