/*
 * Drives a pressable 3D button through a two-state machine. The mouse handlers only raise the
 * _down, _up and _leave flags, and Update consumes them once per frame. A down tilts and darkens
 * the child meshes, and a release restores them. Only a release with no leave before it counts as
 * a press: it sets _pressed, calls ShowAd on the object's SfAd component and then calls the
 * delegate given to SetPressed. The first stored rotation and color are the reference that every
 * later restore returns to.
 */
using UnityEngine;

public class ButtonScript : MonoBehaviour
{
    /// <summary>
    /// Callback run once per completed press. SetPressed replaces any earlier one rather than
    /// adding to it.
    /// </summary>
    public delegate void PressedDelegate(ButtonScript button);
    PressedDelegate _callback = null;

    private enum enSTATES
    {
        DOWN,
        UP,

    }

    //public variables
    [HideInInspector]
    public bool _pressed = false;

    //rotate and darken the button when pressed 
    public int _rotationAxis = 1;
    public float _rotationDepth = 15.0f;
    /// <summary>
    /// Fraction removed from each RGB channel when pressed: 0.5 turns white (1,1,1) into
    /// (0.5,0.5,0.5). Alpha is left unchanged.
    /// </summary>
    public float _pressedDarkening = 0.5f;

    //colors
    public Color _initialColor = Color.white;
    Quaternion _initialRotation = Quaternion.identity;
    bool _initialColorSet = false;
    bool _initialRotationSet = false;

    //button state
    enSTATES _state = enSTATES.UP;
    bool _down = false;
    bool _up = false;
    bool _leave = false;

    //audio
    AudioClip _soundUp = null;
    
    //variables
    MeshRenderer[] _renderers;
    Vector3 _mouseDown = new Vector3();
    Vector3 _mouseMove = new Vector3();

    void Start()
    {
        _renderers = GetComponentsInChildren<MeshRenderer>();

        _up = false;
        _down = false;
        _leave = false;
        _state = enSTATES.UP;
        _pressed = false;

        StoreInitialRotation();
        StoreInitialColor();

        _soundUp = (AudioClip)Resources.Load("Audio/buttonUp", typeof(AudioClip));
    }

    public void SetPressed(PressedDelegate OnUp)
    {
        _callback = OnUp;
    }

    //_______________________________________
    void Update()
    {
        switch (_state)
        {
            case enSTATES.UP:
                // A press is registered only from UP, and the mouse position at that moment is
                // stored in _mouseDown.
                if (_down)
                {
                    _down = false;

                    _mouseDown = Input.mousePosition;

                    SetDownAppearance();

                    _state = enSTATES.DOWN;
                }
                else
                {
                    // Release or leave flags that arrive while the button is not held are dropped,
                    // so they cannot end a later press early.
                    _up = false;
                    _leave = false;
                }
                break;
            case enSTATES.DOWN:
                if (_up || _leave)
                {
                    SetUpAppearance();

                    // Leaving the button cancels the press: the appearance is restored, but
                    // neither ShowAd nor the callback runs.
                    if (!_leave)
                    {
                        _pressed = true;

                        GetComponent<SfAd>().ShowAd();
                        
                        if (_callback != null)
                        {
                            _callback.Invoke(this);
                        }
                    }

                    _up = false;
                    _leave = false;
                    _state = enSTATES.UP;
                }
                break;
        }
    }

    //_______________________________________
    void SetDownAppearance()
    {
        // The stores only record values on their first call, so repeated presses start from the
        // untouched state and the darkening never compounds.
        StoreInitialRotation();
        StoreInitialColor();

        // Values 0, 1 and 2 tilt around local x, y and z. Any other value darkens without
        // rotating.
        switch (_rotationAxis)
        {
            case 0:
                transform.Rotate(-_rotationDepth, 0.0f, 0.0f);
                break;
            case 1:
                transform.Rotate(0.0f, -_rotationDepth, 0.0f);
                break;
            case 2:
                transform.Rotate(0.0f, 0.0f, -_rotationDepth);
                break;
        }

        Color colorDown = _initialColor;
        colorDown.r *= (1.0f - _pressedDarkening);
        colorDown.g *= (1.0f - _pressedDarkening);
        colorDown.b *= (1.0f - _pressedDarkening);
        SetColor(colorDown);
    }

    //_______________________________________
    void SetUpAppearance()
    {
        RestoreInitialRotation();
        RestoreInitialColor();
    }
    /// <summary>
    /// The argument means the button is enabled. True restores the stored color; false shows it at
    /// half brightness and leaves the rotation and input state alone.
    /// </summary>
    public void SetDisabledAppearance(bool enabled)
    {
        if(enabled)
        {
            RestoreInitialColor();
        }
        else
        {
            StoreInitialColor();
            
            Color colorDown = _initialColor;
            colorDown.r *= (0.5f);
            colorDown.g *= (0.5f);
            colorDown.b *= (0.5f);
            SetColor(colorDown);
        }
    }
    /// <summary>
    /// Also clears _pressed at once, before Update sees the leave.
    /// </summary>
    void OnMouseLeaveO()
    {
        _leave = true;
        _pressed = false;
    }
    void OnMouseDownO()
    {
        _down = true;
    }
    /// <summary>
    /// The release sound plays here, as soon as the flag is raised, whether or not the release ends
    /// up counting as a press.
    /// </summary>
    void OnMouseUpO()
    {
        if (_soundUp != null)
        {
            AudioSource.PlayClipAtPoint(_soundUp, Vector3.zero);
        }

        _up = true;
    }

    /// <summary>
    /// Returns the button to its idle look and state and drops any pending mouse flags.
    /// </summary>
    public void Reset()
    {
        _down = false;
        _up = false;
        _leave = false;
        _pressed = false;
        SetUpAppearance();
        _state = enSTATES.UP;
    }
    /// <summary>
    /// Every renderer overwrites the result, so the last one in _renderers decides both the color
    /// and the return value. With no renderers the result stays green and false.
    /// </summary>
    bool GetColor(out Color matColor)
    {
        bool succeeded = false;
        matColor = Color.green;

        foreach (Renderer renderer in _renderers)
        {

            if (renderer.material.HasProperty("_Color"))
            {
                matColor = renderer.material.color;
                succeeded = true;
            }
            else if (renderer.material.HasProperty("color"))
            {
                matColor = renderer.material.GetColor("color");
                succeeded = true;
            }
            else
            {
                matColor = Color.green;
                succeeded = false;
            }
        }

        return succeeded;
    }

    //_______________________________________
    void SetColor(Color newColor)
    {
        foreach (Renderer renderer in _renderers)
        {
            if (renderer.material.HasProperty("_Color"))
            {
                renderer.material.color = newColor;
            }
            else if (renderer.material.HasProperty("color"))
            {
                renderer.material.SetColor("color", newColor);
            }
        }
    }

    //_______________________________________
    void StoreInitialColor()
    {
        // The success flag from GetColor is ignored, so a button with no colorable material stores
        // green as its reference.
        if (!_initialColorSet)
        {
            GetColor(out _initialColor);
            _initialColorSet = true;
        }
    }

    //_______________________________________
    void RestoreInitialColor()
    {
        if (_initialColorSet)
        {
            SetColor(_initialColor);
        }
    }

    //_______________________________________
    void StoreInitialRotation()
    {
        if (!_initialRotationSet)
        {
            _initialRotation = transform.localRotation;
            _initialRotationSet = true;
        }
    }

    //_______________________________________
    void RestoreInitialRotation()
    {
        if (_initialRotationSet)
        {
            transform.localRotation = _initialRotation;
        }
    }

    //_______________________________________
    public void Hide(bool hide)
    {
        // Hiding disables child colliders as well as renderers, so the button also drops out of
        // physics and raycast queries.
        Renderer[] renderers = this.GetComponentsInChildren<Renderer>();
        foreach (Renderer r in renderers)
        {
            r.enabled = !hide;
        }

        Collider[] colliders = this.GetComponentsInChildren<Collider>();
        foreach (Collider c in colliders)
        {
            c.enabled = !hide;
        }

    }
}
