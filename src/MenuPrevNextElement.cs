/*
 * A back-then-forward menu button: a touch returns to the active element's previous one and, one
 * second later, opens nextElement if it is set.
 */
using UnityEngine;

[AddComponentMenu("Menu/Basics/PreNext Element")]
public class MenuPrevNextElement : MenuButton {
	
	public MenuElement nextElement;

	public override void OnTouch()
	{
        Mark();
        Onstart();
        if (gameObject.GetComponent<MenuSetBack>() != null)
        {
            // This runs after Onstart yet still takes effect, because ChangeNextElement reads
            // nextElement only after its delay.
            gameObject.GetComponent<MenuSetBack>().SetBackButton();
        }
	}

    private void ChangeNextElement()
    {
        if (nextElement != null)
        {
            MenuManager.SwitchElement(nextElement);
        }
    }

    public void Onstart()
    {
        MenuManager.SwitchElement(MenuManager.ActiveElement.previous, ESoundType.EST_BACK);
        Invoke("ChangeNextElement", 1f);
    }

}
