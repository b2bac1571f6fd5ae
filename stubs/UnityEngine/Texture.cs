// Stand-in for the Unity engine: Texture, an image asset (no pixels).
namespace UnityEngine
{
    public class Texture : Object
    {
        public int width;
        public int height;
    }
}
