using UnityEngine;

/// <summary>
/// Sits on each part collider under the player's "Triggers" and hands its trigger contacts to
/// CharacterCollision under its own name.
/// </summary>
public class PartCollider : MonoBehaviour
{
    void OnTriggerEnter(Collider other)
    {
        CharacterCollision.Instance.OnPartCollisionEnter(name, other);
    }

    void OnTriggerStay(Collider other)
    {
        CharacterCollision.Instance.OnPartCollisionStay(name, other);
    }
}
