using UnityEngine;

/// <summary>
/// Holds references to the shop items.
/// </summary>
public class ShopManager : SingletonBehaviour<ShopManager> 
{
	public ItemController AquaGear, JetPack, Immortal, BonusLevel, Multiplier, Energy;
    public ItemController Coinpack1, CoinPack2, CoinPack3, CoinPack4;

	// Use this for initialization
	void Start () 
	{
		
	}
	
	
	// Update is called once per frame
	void Update () 
	{

	}
	
	public void UpdateManager()
	{
	
	}
}
