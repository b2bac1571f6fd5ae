/*
 * Buys one tier of an item; once that tier is owned, the button hides itself and shows useButton.
 */
using UnityEngine;

public class UpgradeBuy : MenuButton {

	public GameObject useButton;
	
	public EItemUpgrade itemLevel;
	
	public EItemType itemType;
	
	public int cost;
	
	public void Awake()
	{
	    UserData.Load();
		
	    if(!UserData.IsItemOwned(itemType, (int)itemLevel))
			return;
		
		if(!useButton)
			return;
		
	    useButton.active = true;
	    gameObject.active = false;
	}
	
	public override void OnTouch()
	{	
		// Coins equal to the cost are enough.
		if(cost > UserData.coins) return;
		
		if(UserData.IsItemOwned(itemType, (int)itemLevel)) return;
		
		UserData.coins -= cost;
		UserData.OwnItem(itemType, (int)itemLevel);
		UserData.UseItem(itemType, (int)itemLevel);
		UserData.Save();
		
	
	    // Rerunning Awake after saving swaps this button for useButton now that the tier is owned.
	    Awake();
	    MenuManager.playSound (ESoundType.EST_NEXT);
	}	
}
