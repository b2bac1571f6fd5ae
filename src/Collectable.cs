using UnityEngine;

/// <summary>
/// A pickup on the track. The Life pickup's prefab is the copy that CharacterCollision spawns and
/// hands to the heart bar.
/// </summary>
public class Collectable : MonoBehaviour
{
    public GameObject prefab;
}
