using UnityEngine;

/// <summary>
/// Base of the behaviours the scene holds one of. Instance finds the scene's object the first time it
/// is asked for, and again once that object is destroyed (a new scene), so derived classes keep their
/// own Awake.
/// </summary>
public class SingletonBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
    public static T instance;

    public static T Instance
    {
        get
        {
            // Unity's == is true for a destroyed object as well as for an unset one.
            if (instance == null)
            {
                instance = FindObjectOfType(typeof(T)) as T;
            }
            return instance;
        }
    }
}
