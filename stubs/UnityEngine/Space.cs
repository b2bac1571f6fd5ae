// Stand-in for the Unity engine: Space, world or self (local) axes.
namespace UnityEngine
{
    public enum Space
    {
        World = 0,
        Self = 1
    }
}
