/*
 * Wipes saved user data and switches the menu to returnElement.
 */
using UnityEngine;

public class reset : MenuButton {
	
	public MenuElement returnElement;
	
	public override void OnTouch()
	{
		UserData.Reset();
		Mark();
		MenuManager.SwitchElement(returnElement, ESoundType.EST_NEXT);
	}
}
