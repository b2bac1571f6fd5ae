// Stand-in for the Unity engine: Application, levels (scenes) by name or build index.
namespace UnityEngine
{
    public static class Application
    {
        public static bool isPlaying { get { return true; } }
        public static int loadedLevel { get { return Engine.loadedLevel; } }
        public static string loadedLevelName { get { return Engine.loadedLevelName; } }

        // Carried out at the end of the current frame (or at the start of the next Step when called outside one).
        public static void LoadLevel(int index)
        {
            Engine.LoadLevel(index);
        }

        public static void LoadLevel(string name)
        {
            Engine.LoadLevel(name);
        }
    }
}
