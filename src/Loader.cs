using UnityEngine;

/// <summary>
/// Lives in the "loading" scene and goes on to the level chosen before it was loaded.
/// </summary>
public class Loader : MonoBehaviour
{
    /// <summary>
    /// Build index of the level to load; 1, the menu, at first start.
    /// </summary>
    public static int levelToLoad = 1;

    void Start()
    {
        Application.LoadLevel(levelToLoad);
    }
}
