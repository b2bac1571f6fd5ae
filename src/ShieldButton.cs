using UnityEngine;

/// <summary>
/// On the HUD's shield button (Hud.ImmortalButton): a tap, sent by the input manager as
/// OnClick, uses one stored shield.
/// </summary>
public class ShieldButton : MonoBehaviour
{
    void OnClick()
    {
        CharacterManager.Instance.AddPowerUp(CollectableManager.PowerUpType.Immortality);
    }
}
