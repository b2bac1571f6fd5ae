using UnityEngine;

/// <summary>
/// The touch input, one per scene. A touch goes to the object under the mouse or finger when it
/// starts (Camera.main's ray), and that object keeps it until the button is released: its Touchable
/// gets OnTouch, OnHold and OnTouchEnd, and the object gets OnMouseDownO, OnMouseLeaveO, OnMouseUpO and
/// OnClick by name.
/// </summary>
public class TalvemexInputManager : MonoBehaviour
{
    /// <summary>
    /// Game time until which no touch is taken. Static, so the menu's helpers can lock without a
    /// reference; each new manager clears it, so a lock never outlives its scene.
    /// </summary>
    private static float lockedUntil = 0;

    private GameObject target;
    private bool left;

    void Awake()
    {
        lockedUntil = 0;
    }

    public static void LockAllItemForTime(float seconds)
    {
        lockedUntil = Mathf.Max(lockedUntil, Time.time + seconds);
    }

    public static void UnlockAllItems()
    {
        lockedUntil = 0;
    }

    void Update()
    {
        Vector3 position = Input.mousePosition;
        if (Input.GetMouseButtonDown(0))
        {
            TouchStart(position);
        }
        else if (target == null)
        {
            return;
        }
        else if (Input.GetMouseButton(0))
        {
            if (!left && ObjectAt(position) != target)
            {
                left = true;
                target.SendMessage("OnMouseLeaveO", SendMessageOptions.DontRequireReceiver);
            }
            Touchable touchable = target.GetComponent<Touchable>();
            if (touchable != null)
            {
                touchable.OnHold(position);
            }
        }
        else
        {
            GameObject ended = target;
            target = null;
            Touchable touchable = ended.GetComponent<Touchable>();
            if (touchable != null)
            {
                touchable.OnTouchEnd(position);
            }
            ended.SendMessage("OnMouseUpO", SendMessageOptions.DontRequireReceiver);
            if (!left && ObjectAt(position) == ended)
            {
                ended.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    private void TouchStart(Vector3 position)
    {
        target = null;
        left = false;
        if (Time.time < lockedUntil)
        {
            return;
        }
        GameObject touched = ObjectAt(position);
        if (touched == null)
        {
            return;
        }
        Touchable touchable = touched.GetComponent<Touchable>();
        MenuButton button = touchable as MenuButton;
        if (button != null && button.Locked)
        {
            return;
        }
        target = touched;
        if (touchable != null)
        {
            touchable.OnTouch(position);
        }
        touched.SendMessage("OnMouseDownO", SendMessageOptions.DontRequireReceiver);
    }

    private GameObject ObjectAt(Vector3 position)
    {
        Camera camera = Camera.main;
        if (camera == null)
        {
            return null;
        }
        RaycastHit hit;
        if (Physics.Raycast(camera.ScreenPointToRay(position), out hit, camera.farClipPlane))
        {
            return hit.collider.gameObject;
        }
        return null;
    }
}
