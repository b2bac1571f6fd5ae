// Stand-in for the Unity engine: Mesh, vertex data (an asset).
namespace UnityEngine
{
    public sealed class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];

    }
}
