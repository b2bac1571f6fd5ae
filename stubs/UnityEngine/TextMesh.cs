// Stand-in for the Unity engine: TextMesh, a 3D text (text and colour kept).
namespace UnityEngine
{
    public class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
    }
}
