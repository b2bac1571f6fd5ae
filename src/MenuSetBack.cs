using UnityEngine;

public class MenuSetBack : MonoBehaviour
{
    public MenuPrevNextElement _backButton;

    public MenuElement _nextElement;

    // Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// Gives the back button a forward target to open after its back step.
    /// </summary>
    public void SetBackButton()
    {
        _backButton.nextElement = _nextElement;
    }
}
