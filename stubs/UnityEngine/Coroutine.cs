// Stand-in for the Unity engine: Coroutine, a running iterator owned by a MonoBehaviour.
using System.Collections;

namespace UnityEngine
{
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal double resumeTime;
        internal Coroutine waitFor;
        internal int lastFrame;
        internal bool done;

        internal Coroutine()
        {
        }
    }
}
