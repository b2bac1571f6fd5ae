// Stand-in for the Unity engine: Time, simulated and advanced by the frame loop.
namespace UnityEngine
{
    public static class Time
    {
        public static float fixedDeltaTime = 0.02f;
        public static float timeScale = 1f;

        public static float deltaTime { get { return Engine.deltaTime; } }
        public static float time { get { return (float)Engine.time; } }
        public static float timeSinceLevelLoad { get { return (float)Engine.timeSinceLevelLoad; } }
        public static float realtimeSinceStartup { get { return (float)Engine.realtime; } }
    }
}
