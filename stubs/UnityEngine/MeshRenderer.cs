// Stand-in for the Unity engine: MeshRenderer, a Renderer for a MeshFilter's mesh.
namespace UnityEngine
{
    public class MeshRenderer : Renderer
    {
    }
}
