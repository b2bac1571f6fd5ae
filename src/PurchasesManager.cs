/*
 * Runs in-app purchases for four coin packs and a diamond item through a billing plugin. Awake
 * keeps one instance alive across scenes and initializes billing. Start requests product data,
 * which fills _prices, and attaches the success and failure handlers once per process through the
 * static eventSet flag. Buy1 maps an item type to a product ID and starts the purchase, and the
 * success handler grants the item through UserData, saves, and refreshes the achievements page
 * when one exists.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class PurchasesManager : MonoBehaviour
{
	#region Private Member Data
	private readonly string _key="YOUR_GOOGLE_PLAY_LICENSE_KEY";
	public const string _purchaseID1 = "com.sparrow.skater.coinpack0"; //coin
	public const string _purchaseID2 = "com.sparrow.skater.coinpack1"; //coin
	public const string _purchaseID3 = "com.sparrow.skater.coinpack2"; //coin
	public const string _purchaseID4 = "com.sparrow.skater.coinpack3"; //coin
	public const string _purchaseID5 = "com.sparrow.skater.diamond"; //diamond
	static int diam;
	#endregion
	
	#region Property _prices
	private static string[] _prices = null;
	
	
	#endregion
	
	

    private static Dictionary<string, int> ca;
	
	#region Event Handlers
	public static PurchasesManager _this = null;
	static bool eventSet=false;
	/// <summary>
	/// Index order is shared with _prices and the EItemType switches: indices 0 to 3 are coin packs
	/// 1 to 4, and index 4 is diamonds.
	/// </summary>
	static string[] products = { _purchaseID1,_purchaseID2,_purchaseID3,_purchaseID4,_purchaseID5 };
	#endregion
	
	void OnDestroy()
	{
		
		Debug.Log("Bye bye cruel world");
	}
	/// <summary>
	/// The first instance becomes _this and survives scene loads; any later copy destroys its own
	/// GameObject, so billing is initialized once.
	/// </summary>
	void Awake()
	{
		
		if (_this != null)
		{
			GameObject.Destroy(gameObject);
		}
		else
		{
			_this = this;
			GoogleIAB.init(_key);
            DontDestroyOnLoad(this);
		}
	}
	
	/// <summary>
	/// Stores the price at the index where productID sits in products, so an unknown ID changes
	/// nothing; _prices must already be allocated by completionHandler.
	/// </summary>
	void SetPrice(string productID, string price)
	{
		bool foundIt=false;
		for (int i=0;i<products.Length && !foundIt;++i)
		{
			if (products[i].Equals(productID))
			{
				_prices[i]=price;
				foundIt=true;
			}
		}
	}
	
	/// <summary>
	/// Returns an empty string until product data has arrived and _prices is set, and also for item
	/// types outside the five handled ones.
	/// </summary>
	public static string GetPrice(EItemType itemType)
	{
        bool foundIt = false;
        string productID = null;
		string price=string.Empty;
		if (products!=null && _prices!=null)
		{
		switch (itemType)
		{
		case EItemType.EIT_COINPACK_1:{ productID = products[0]; break;}
		case EItemType.EIT_COINPACK_2:{ productID = products[1]; break;}
		case EItemType.EIT_COINPACK_3:{ productID = products[2]; break;}
		case EItemType.EIT_COINPACK_4:{ productID = products[3]; break;}
		case EItemType.EIT_DIAMONDS:{ productID = products[4]; break;}
		}
		
		if (productID!=null)
		{
		for (int i=0;i<products.Length && !foundIt;++i)
		{
			if (products[i].Equals(productID))
			{
				price=_prices[i];
				foundIt=true;
			}
		}
		}
	}
        return price;
	}
	
	
	/// <summary>
	/// Receives the product list from requestProductData; each stored price is the currency string
	/// followed by the amount.
	/// </summary>
	void completionHandler(List<IAPProduct> productsData)
    {
		//Liczba produktów powinna być zgodna z liczbą produktów w Google Store
		_prices=new string[productsData.Count];
			
		foreach (IAPProduct p in productsData)
		{
			SetPrice(p.productId,p.currency+p.price);
		}	
	}	
	
	void Start ()
	{
		IAP.requestProductData ( products, products, completionHandler );
        // The flag is static, so the handlers belong to the first instance that reaches Start, and
        // later Start calls add no second copy.
        if (!eventSet)
		{
        GoogleIABManager.consumePurchaseSucceededEvent += GoogleIABManager_purchaseSucceededEvent; 
        GoogleIABManager.purchaseFailedEvent += new Action<string>(GoogleIABManager_PurchaseFailedEvent);
		eventSet=true;
		}

        Debug.Log("Buying event add");

    }

	
	void PurchaseFail (string obj)
	{
        Debug.Log("|"+obj+"|");
	}

    void GoogleIABManager_PurchaseFailedEvent(string obj)
    {
        Debug.Log("|" + obj + "|");
        // After a failed purchase, any scene other than index 0 is left for the menu.
        if (Application.loadedLevel != 0)
        {
            GameManager.LoadMenu();
        }
    }

    /// <summary>
    /// Item types outside the five in the switch start no purchase.
    /// </summary>
    public static void Buy1(EItemType i)
    {
            Debug.Log("Buying2" + i.ToString());
            switch (i)
            {
                case EItemType.EIT_COINPACK_1:
                    {
                        GoogleIAB.purchaseProduct(products[0]);
                        break;
                    }
                case EItemType.EIT_COINPACK_2:
                    {
                        GoogleIAB.purchaseProduct(products[1]);
                        break;
                    }
                case EItemType.EIT_COINPACK_3:
                    {
                        GoogleIAB.purchaseProduct(products[2]);
                        break;
                    }
                case EItemType.EIT_COINPACK_4:
                    {
                        GoogleIAB.purchaseProduct(products[3]);
                        break;
                    }
                case EItemType.EIT_DIAMONDS:
                    {
                        GoogleIAB.purchaseProduct(products[4]);
                        break;
                    }
            }
    }
		
    /// <summary>
    /// Runs on consumePurchaseSucceededEvent and picks the item to grant by matching the product ID
    /// against the constants.
    /// </summary>
    void GoogleIABManager_purchaseSucceededEvent(GooglePurchase trans)
	{
        Debug.Log("Bought: " + trans.productId);
		switch(trans.productId)
		{
		case _purchaseID1:
		{
            UserData.UseItem(EItemType.EIT_COINPACK_1, 0);
			GoogleIAB.consumeProduct(trans.productId);
            Debug.Log("1 paczka");
			break;
			
		}
		case _purchaseID2:
		{
            UserData.UseItem(EItemType.EIT_COINPACK_2, 0);
			GoogleIAB.consumeProduct(trans.productId);
            Debug.Log("2 paczka");
			break;
			
		}
		case _purchaseID3:
		{
            UserData.UseItem(EItemType.EIT_COINPACK_3, 0);
			GoogleIAB.consumeProduct(trans.productId);
            Debug.Log("3 paczka");
			break;
			
		}
		case _purchaseID4:
		{
            UserData.UseItem(EItemType.EIT_COINPACK_4, 0);
			GoogleIAB.consumeProduct(trans.productId);
			break;
			
		}
		case _purchaseID5:
		{
                // In the scene named menu_new2, the diamond raises upgradeLevel_diamonds by one
                // after reloading saved data. During play, it raises the level in memory and calls
                // Hud.Revive instead.
                if (Application.loadedLevelName == "menu_new2")
                {
                    UserData.Load();
                    diam = UserData.upgradeLevel_diamonds;
                    diam += 1;
                    UserData.UseItem(EItemType.EIT_DIAMONDS, diam);
                    ItemController.diamondlvl = true;
                    UserData.Save();
                    Debug.Log("buy diamonds");
                }
                else
                {
                    UserData.upgradeLevel_diamonds++;
                    Hud.Revive();
                }
                Debug.Log("IMMO");
			break;
			
		}
		}
        // Saves after every handled product, including the in-game diamond branch, which has no
        // save of its own.
        UserData.Save();
        // The achievements page is in the menu only; a diamond bought in the game has none.
        if (MenuAchivments.Instance != null)
            MenuAchivments.Instance.setAchivments();
	}
}
