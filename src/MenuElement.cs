using UnityEngine;

/// <summary>
/// One menu page; MenuManager finds it by its object name.
/// </summary>
[AddComponentMenu("Menu/Element & m e")]
[RequireComponent(typeof(MenuShowHide))]
public class MenuElement : MonoBehaviour {
	
	/// <summary>
	/// Gets or sets the element which was previous current.
	/// </summary>
	/// <value>
	/// Element which was previous current.
	/// </value>
	public MenuElement previous { get; set; }
	
	/// <summary>
	/// Gets or sets the MenuShowHide component.
	/// </summary>
	/// <value>
	/// MenuShowHide component attached to the GameObject.
	/// </value>
	public MenuShowHide menuShowHide { get; set; }
	
	/// <summary>
	/// Start this instance. This method is called by Unity Engine before the first frame update.
	/// </summary>
	void Start() {
		// previous is set by MenuManager.SwitchElement and tells the back buttons where to go.
		previous = null;
		menuShowHide = gameObject.GetComponent<MenuShowHide>(); 
	}
	
}
