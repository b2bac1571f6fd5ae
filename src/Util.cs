using UnityEngine;

public static class Util
{
    /// <summary>
    /// Logs an error when the scene holds more than one object of the given type.
    /// </summary>
    public static void CheckIfUniqueObject(System.Type type)
    {
        if (Object.FindObjectsOfType(type).Length > 1)
        {
            Debug.LogError("More than one " + type.Name + " in the scene");
        }
    }
}
