// Stand-in for the Unity engine: Debug, log lines kept in Debug.Lines (nothing printed).
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Debug
    {
        public static List<string> Lines = new List<string>();

        static string Text(object message)
        {
            return message == null ? "Null" : message.ToString();
        }

        public static void Log(object message)
        {
            Lines.Add(Text(message));
        }

        public static void LogError(object message)
        {
            Lines.Add("Error: " + Text(message));
        }
    }
}
