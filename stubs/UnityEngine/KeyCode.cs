// Stand-in for the Unity engine: KeyCode, the keys the game reads, with Unity's values.
namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276
    }
}
