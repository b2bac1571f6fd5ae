/*
 * Toggles whether an owned item tier is in use, showing activeMaterial or UnactiveMaterial from
 * UserData when it wakes and when it becomes visible.
 */
using UnityEngine;

public class UpgradeUse : MenuButton {

	public GameObject model;

	public Material UnactiveMaterial;
	
	
	public EItemUpgrade itemLevel;
	
	public EItemType itemType;
	
	public UpgradeUse[] otherTierButton;
	
	
	public void Awake()
	{
		UserData.Load();
		
		if(UserData.IsItemUsed(itemType, (int)itemLevel))
		{
			gameObject.renderer.material = activeMaterial;
		}
		else
		{
			gameObject.renderer.material = UnactiveMaterial;
		}
		
		UpdateModel();
	}
    public void UpdateModel()
    {
    }

    public void OnBecameVisible()
    {
        if (UserData.IsItemUsed(itemType, (int)itemLevel))
        {
            gameObject.renderer.material = activeMaterial;
        }
        else
        {
            gameObject.renderer.material = UnactiveMaterial;
        }
    }
	
	public override void OnTouch()
	{	
		// Touches on unowned tiers are ignored.
		if(!UserData.IsItemOwned(itemType, (int)itemLevel)) return;
		
		if(UserData.IsItemUsed(itemType, (int)itemLevel))
		{
			// Touching the tier in use sets the item's used level to 0.
			UserData.UseItem(itemType, 0);
			gameObject.renderer.material = UnactiveMaterial;
		}
		else
		{
			UserData.UseItem(itemType, (int)itemLevel);
			
			gameObject.renderer.material = activeMaterial;
			
			// Choosing this tier greys out the other tier buttons, since UseItem has just set this
			// tier.
			foreach(UpgradeUse use in otherTierButton)
			{
				use.gameObject.renderer.material = use.UnactiveMaterial;
			}
		}
		UserData.Save();
		UpdateModel();
		MenuManager.playSound (ESoundType.EST_NEXT);
	}
}
