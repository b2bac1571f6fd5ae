using UnityEngine;

/// <summary>
/// Something the input manager gives touches to; the position is in screen pixels.
/// </summary>
public class Touchable : MonoBehaviour
{
    public virtual void OnTouch()
    {
    }

    public virtual void OnTouch(Vector3 position)
    {
        OnTouch();
    }

    public virtual void OnHold(Vector3 position)
    {
    }

    public virtual void OnTouchEnd(Vector3 position)
    {
    }
}
