// Stand-in for the Unity engine: MeshFilter, the holder of a mesh (shared, as an asset).
namespace UnityEngine
{
    public class MeshFilter : Component
    {
        public Mesh mesh;
    }
}
