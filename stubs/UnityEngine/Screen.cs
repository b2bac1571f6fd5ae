// Stand-in for the Unity engine: Screen, the size of the (absent) screen in pixels, set by the host.
namespace UnityEngine
{
    public static class Screen
    {
        public static int width = 800;
        public static int height = 480;
    }
}
