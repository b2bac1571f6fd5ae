using UnityEngine;

/// <summary>
/// A menu button. Only one button is marked at a time (MenuManager.MarkedButton); it shows
/// activeMaterial until it is unmarked.
/// </summary>
public class MenuButton : Touchable
{
    public Material activeMaterial;

    /// <summary>
    /// A locked button takes no touch.
    /// </summary>
    public bool Locked;

    private Material ownMaterial;

    public virtual void OnTouchEnd()
    {
    }

    public override void OnTouchEnd(Vector3 position)
    {
        OnTouchEnd();
    }

    public void Mark()
    {
        if (MenuManager.MarkedButton == this)
        {
            return;
        }
        if (MenuManager.MarkedButton != null)
        {
            MenuManager.MarkedButton.Unmark();
        }
        MenuManager.MarkedButton = this;
        if (renderer != null && activeMaterial != null)
        {
            ownMaterial = renderer.sharedMaterial;
            renderer.sharedMaterial = activeMaterial;
        }
    }

    public void Unmark()
    {
        if (MenuManager.MarkedButton == this)
        {
            MenuManager.MarkedButton = null;
        }
        if (ownMaterial != null)
        {
            renderer.sharedMaterial = ownMaterial;
            ownMaterial = null;
        }
    }
}
