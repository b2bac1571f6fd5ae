/*
 * Drives one shop item button, either an upgrade with levels or a coin pack. Start and Prepare
 * read the saved level from UserData, and SetItemlevel shows its price and level markers. A touch
 * that ends within half a second calls Buy, which charges coins, raises the level, and then either
 * hands coin packs to PurchasesManager or applies the item. While the static diamondlvl flag is
 * set, Update repeats this refresh every frame, and coin pack buttons show the store price.
 */
using System.Collections;
using UnityEngine;


public class ItemController : MenuButton
{
    private int itemLevel = 1;
	
	public int ItemMaxLevel;
	public int Count;
	public Renderer[] Markers;
	public TextMesh CounterText;
	public GameObject marker;
	
	public EItemType itemType;
	
	public bool IsLocked;
	public int Cost;
	TextMesh PriceText;

	bool TouchBegin = false;
	
	EItemType eit;
	
	public MenuElement CoinElement;
    /// <summary>
    /// Static, so one assignment makes every ItemController refresh itself in Update.
    /// </summary>
    public static bool diamondlvl = false;
	
	void Start () {
        Transform infoPrice = transform.FindChild("InfoPrice");
		if(infoPrice != null) 
		{
			PriceText = infoPrice.GetComponent < TextMesh >();
		}
		Prepare();
		SetItemlevel(itemLevel);
    }

    /// <summary>
    /// Clears both this class's lock and the base lock, and unlocks all items in
    /// TalvemexInputManager.
    /// </summary>
    void PurchaseEnded(GooglePurchase obj)
    {
        Debug.Log("Unlock");
        IsLocked = false;
		base.Locked = false;
        TalvemexInputManager.UnlockAllItems();
    }

    public void SetItemlevel(int level)
    {
        Debug.Log("Set item level: " + level + " ID:" + itemType);
		if(ItemMaxLevel > 0) 
		{
			// Upgrades are clamped to 0..ItemMaxLevel; at the top level the item locks, which
			// makes OnTouch and Buy refuse it, and its price is blanked.
			itemLevel = Mathf.Clamp( level, 0, ItemMaxLevel);
			if(itemLevel == ItemMaxLevel) 
			{
				IsLocked = true;
				if(PriceText != null) 
				{
					PriceText.text = string.Empty;
				}
			}
			else 
			{
				// Example: Cost 100 at level 2 shows 400.
				if(PriceText != null) PriceText.text = string.Empty + Cost * Mathf.Pow(2, itemLevel);
			}
		}
		else 
		{
			if(PriceText != null) PriceText.text = string.Empty + Cost;
			itemLevel = level;
		}
		
		for (var i = 0; i < Markers.Length; i++) 
		{
			// Markers below the passed level light up, so level 2 lights the first two.
			if(i < level) Markers[i].enabled = true;
			else Markers[i].enabled = false;
		}
	}	

	
	public override void OnTouch()
	{
		Debug.Log("Islocked? " + IsLocked);
		if(IsLocked) return;
		
		Debug.Log("Not locked");
		TouchBegin = true;
		
		// OnTouchEnd buys only if it arrives before this coroutine clears TouchBegin after 0.5
		// seconds.
		StartCoroutine(WaitToCancel());
	}
	
	public override void OnTouchEnd()
	{
		Debug.Log("IsTouchBegin? " + TouchBegin);
		if(TouchBegin)
		{
			base.OnTouchEnd();
			TouchBegin = false;
			Buy();
		}
	}
	
	IEnumerator WaitToCancel()
	{
		yield return new WaitForSeconds(0.5f);
		TouchBegin = false;
	}
	
	void Buy()
	{
		Debug.Log("buy Enter");
		// The price shown: Cost doubled per level for an upgrade, Cost for a pack.
		int price = ItemMaxLevel > 0 ? Cost * (int)Mathf.Pow(2, itemLevel) : Cost;
		if(price > UserData.coins || IsLocked) {
			if(price > UserData.coins) {
                GoToCoinPacks();
            }
			return;
		}
		
		Debug.Log("buy process");
		
		// The level rises before the achievement check, so reaching ItemMaxLevel here also reports
		// a full upgrade; price was already fixed from the old level.
		SetItemlevel(itemLevel + 1);
		if(itemType == EItemType.EIT_ENERGY || itemType == EItemType.EIT_MULTIPLIER || itemType == EItemType.EIT_BONUSLEVEL)
		{
			Debug.Log("Buying1: " + itemType.ToString());
            ScoreScript.Instance.OnAchivment(Achievement.EAchivmentType.Upgrade,false);
			if(itemLevel == ItemMaxLevel) {
                ScoreScript.Instance.OnAchivment(Achievement.EAchivmentType.FullUpgrade,false);
            }
		}
		UserData.coins -= price;
		if(itemType == EItemType.EIT_COINPACK_1 || itemType == EItemType.EIT_COINPACK_2 || itemType == EItemType.EIT_COINPACK_3 || itemType == EItemType.EIT_COINPACK_4 || itemType == EItemType.EIT_DIAMONDS)
		{
			Debug.Log("Buying2: " + ((int)itemType - 2000));
			PurchasesManager.Buy1(itemType);
		}
		else
		{
			UserData.UseItem(itemType, itemLevel);
			UserData.Save();
			Prepare();
		}
		UserData.OwnItem(itemType, itemLevel);
		
		MenuManager.playSound (ESoundType.EST_NEXT);
    }
		
	public void Prepare()
	{
		// Reloads saved data first, so the level shown follows what was last saved.
		UserData.Load();
		
		itemLevel = UserData.GetItemLevel(itemType);
		if(CounterText != null) {
			CounterText.text = itemLevel.ToString();
		}
    }

    void Update()
    {
        if (diamondlvl)
        {
            Transform infoPrice = transform.FindChild("InfoPrice");
            if (infoPrice != null) { PriceText = infoPrice.GetComponent<TextMesh>(); }
            Prepare();
            SetItemlevel(itemLevel);
        }
	    Transform tr;
	    switch (itemType) 
		{
			case EItemType.EIT_DIAMONDS:
				case EItemType.EIT_COINPACK_1:
				case EItemType.EIT_COINPACK_2:
				case EItemType.EIT_COINPACK_3:
				case EItemType.EIT_COINPACK_4:
				tr = transform.parent.FindChild("InfoText");
				if(tr != null) 
				{
					tr.GetComponentInChildren < TextMesh >().text = PurchasesManager.GetPrice( itemType );
				}
			break;
		}
	}
	
	public void Switch()
	{
        MenuManager.SwitchElement(CoinElement, ESoundType.EST_NEXT);
	}

    public void GoToCoinPacks()
    {
        if (CoinElement != null)
        {
            // Goes back to the previous element first, then Switch opens CoinElement one second
            // later.
            MenuManager.SwitchElement(MenuManager.ActiveElement.previous, ESoundType.EST_BACK);
            Invoke("Switch", 1f);
        }
        else
        {
            MenuManager.SetText("Not Enough Coins");
        }
    }
}
