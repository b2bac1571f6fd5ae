/*
 * Tests drive the shop screens with scripted taps and waits through Play, setting UserData.coins
 * directly beforehand. They then check coins, upgrade levels, owned jetpack tiers, achievement
 * sets, button materials and the screen text that Play.Do returns. Store answers are faked:
 * IAP.SetStoreProducts supplies the product list and prices, and GoogleIAB.SetAnswerPaid decides
 * whether a purchase is paid. Several tests depend on earlier steps in the same test, such as
 * buying a tier before toggling it.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// The shop's jobs: upgrades, jetpack tiers, coin and diamond packs.
/// </summary>
public class ShopTests
{
    /// <summary>
    /// Goes to the menu, then sets the balance, then opens the shop and waits two seconds before
    /// any tap.
    /// </summary>
    static void ShopWithCoins(int coins)
    {
        Play.Menu();
        UserData.coins = coins;
        Play.Do("tap ShopButton", "wait 2");
    }

    /// <summary>
    /// The enum value, cast to int, is the dictionary key for that achievement set.
    /// </summary>
    static AchievementSet Set(Achievement.EAchivmentType type)
    {
        return AchievementLibrary.dict[(int)type];
    }

    [Fact]
    public void UpgradeTapBuysLevelsUpToTheTopThenLocks()
    {
        // 7750 covers exactly five levels: 250 for the first tap, then 500, 1000, 2000 and 4000,
        // so the balance reaches 0 at level 5.
        ShopWithCoins(7750);
        string screen = Play.Do("tap Upgrade_Energy");
        Assert.Equal(7500, UserData.coins);
        Assert.Equal(1, UserData.upgradeLevel_energy);
        Assert.Contains("EnergyLevel: 1", screen);
        // After buying level 1, the info line shows the price of the next level, not the price
        // just paid.
        Assert.Contains("InfoPrice: 500", screen);
        // Only the first marker is lit, one for each level bought.
        Assert.True(Play.Find<MeshRenderer>("EnergyMarker0").enabled && !Play.Find<MeshRenderer>("EnergyMarker1").enabled);
        Assert.Equal(1, Set(Achievement.EAchivmentType.Upgrade).GlobalValue);
        // Each level costs the price shown: 500 at level 1, then 1000, 2000, 4000.
        Play.Do("tap Upgrade_Energy");
        Assert.Equal(7000, UserData.coins);
        Play.Do("tap Upgrade_Energy", "tap Upgrade_Energy", "tap Upgrade_Energy");
        Assert.Equal(5, UserData.upgradeLevel_energy);
        Assert.True(Set(Achievement.EAchivmentType.FullUpgrade).Elements[0].Done);
        Assert.True(Play.Find<ItemController>("Upgrade_Energy").IsLocked);
        // Once the item is locked at level 5, a further tap changes neither coins nor level.
        Play.Do("tap Upgrade_Energy");
        Assert.Equal(0, UserData.coins);
        Assert.Equal(5, UserData.upgradeLevel_energy);
    }

    [Fact]
    public void UpgradeHeldLongerThanHalfASecondBuysNothing()
    {
        ShopWithCoins(5000);
        // Presses and releases the mouse directly at the item's screen point, bypassing Play's tap
        // helper, so the hold time can be controlled.
        Vector3 point = MenuTests.Point("Upgrade_Energy");
        Input.SetMouse(true, point);
        // A 0.7 s hold is past the half-second limit, so the release must not count as a purchase.
        Engine.Run(0.7f);
        Input.SetMouse(false, point);
        Engine.Run(0.1f);
        Assert.Equal(5000, UserData.coins);
        Assert.Equal(0, UserData.upgradeLevel_energy);
    }

    [Fact]
    public void UpgradeWithTooFewCoinsGoesToCoinPacksAndBackToTheShop()
    {
        // 100 coins is less than the 250 the first level costs.
        ShopWithCoins(100);
        Play.Do("tap Upgrade_Energy");
        Assert.Contains("Title_coinpacks", Play.Do("wait 2"));
        Assert.Equal(0, UserData.upgradeLevel_energy);
        Play.Do("tap BackButton_coinpacks");
        Assert.Contains("Title_shop", Play.Do("wait 2"));
        // With CoinElement cleared, there is no coin-pack screen to send the player to, so a popup
        // appears instead.
        Play.Find<ItemController>("Upgrade_Multiplier").CoinElement = null;
        Assert.Contains("PopupText(Clone): Not Enough Coins", Play.Do("tap Upgrade_Multiplier"));
    }

    [Fact]
    public void TierIsBoughtOnceThenItsUseButtonTogglesAndGreysTheOthers()
    {
        Play.Menu();
        UserData.coins = 5000;
        // Tier 2 costs 1000 (5000 to 4000), and buying it also makes it the selected jetpack
        // level.
        Play.Do("tap UpgradesButton", "wait 2", "tap JetpackBuy2");
        Assert.Equal(4000, UserData.coins);
        Assert.True(UserData.IsItemOwned(EItemType.EIT_JETPACK, 2));
        Assert.Equal(2, UserData.GetItemLevel(EItemType.EIT_JETPACK));
        Assert.Null(GameObject.Find("JetpackBuy2"));
        UpgradeUse use2 = Play.Find<UpgradeUse>("JetpackUse2");
        Assert.Same(use2.activeMaterial, use2.renderer.sharedMaterial);
        // Tapping the use button of the tier already in use turns the jetpack off, setting the
        // level to 0.
        Play.Do("tap JetpackUse2");
        Assert.Equal(0, UserData.GetItemLevel(EItemType.EIT_JETPACK));
        Assert.Same(use2.UnactiveMaterial, use2.renderer.sharedMaterial);
        // Tier 1 costs 500 (4000 to 3500); selecting tier 2 again greys out tier 1's use button.
        Play.Do("tap JetpackBuy1", "tap JetpackUse2");
        Assert.Equal(3500, UserData.coins);
        Assert.Equal(2, UserData.GetItemLevel(EItemType.EIT_JETPACK));
        UpgradeUse use1 = Play.Find<UpgradeUse>("JetpackUse1");
        Assert.Same(use1.UnactiveMaterial, use1.renderer.sharedMaterial);
    }

    [Fact]
    public void TierWithTooFewCoinsOrUnownedDoesNothing()
    {
        Play.Menu();
        UserData.coins = 1000;
        // 1000 coins is not enough for tier 3, so coins and ownership stay unchanged.
        Play.Do("tap UpgradesButton", "wait 2", "tap JetpackBuy3");
        Assert.Equal(1000, UserData.coins);
        Assert.False(UserData.IsItemOwned(EItemType.EIT_JETPACK, 3));
        // Touching the use button of a tier that is not owned leaves the selected level at 0.
        Play.Find<UpgradeBuy>("JetpackBuy3").useButton.GetComponent<UpgradeUse>().OnTouch();
        Assert.Equal(0, UserData.GetItemLevel(EItemType.EIT_JETPACK));
    }

    [Fact]
    public void UnpaidPackAddsNothingAndTheFailureReturnsToTheMenu()
    {
        Play.Menu();
        Play.Do("tap CoinsButton", "wait 2");
        string screen = Play.Do("tap CoinPack1");
        // The unpaid result shows up in the screen text together with the product id.
        Assert.Contains("|unpaid: " + PurchasesManager._purchaseID1 + "|", screen);
        Assert.Contains("Title_summary_screen", Play.Do("wait 2"));
        Assert.Equal(0, UserData.coins);
    }

    [Fact]
    public void PaidPacksAddCoinsAndADiamondAndShowTheirPrices()
    {
        Play.Menu();
        List<IAPProduct> store = new List<IAPProduct>();
        string[] ids = { PurchasesManager._purchaseID1, PurchasesManager._purchaseID2, PurchasesManager._purchaseID3, PurchasesManager._purchaseID4, PurchasesManager._purchaseID5 };
        for (int i = 0; i < ids.Length; i++)
        {
            // Prices run 1.99 to 5.99 by index, so pack 2 shows $2.99 and pack 5 shows $5.99.
            store.Add(new IAPProduct { productId = ids[i], currency = "$", price = (i + 1) + ".99" });
        }
        IAP.SetStoreProducts(store);
        GoogleIAB.SetAnswerPaid(true);
        Host.Start(null); // the prices are asked for when the program starts
        // The 1.5 s wait gives the price requests made at start time a chance to finish before the
        // coin screen opens.
        Play.Do("wait 1.5", "tap CoinsButton", "wait 2");
        string screen = Play.Do("tap CoinPack2", "wait 0.1");
        // Starting from 0 coins, paid pack 2 leaves exactly 5000.
        Assert.Equal(5000, UserData.coins);
        Assert.Contains("InfoText: $2.99", screen);
        Assert.Contains("InfoText: $5.99", screen);
        screen = Play.Do("tap DiamondPack", "wait 0.1");
        ItemController.diamondlvl = false;
        Assert.Equal(1, UserData.upgradeLevel_diamonds);
        Assert.Contains("Diamonds: 1", screen);
    }

    [Fact]
    public void PaidDiamondInTheGameRevivesTheCrashedPlayer()
    {
        Play.Game();
        // Steps at most 3000 frames, stopping early as soon as the player crashes.
        for (int i = 0; i < 3000 && !PlayerMove.Instance.IsDead; i++)
        {
            Engine.Step();
        }
        Assert.True(PlayerMove.Instance.IsDead);
        GoogleIAB.SetAnswerPaid(true);
        // A paid diamond bought while dead revives the player and is used up, so the diamond level
        // ends at 0 rather than 1.
        PurchasesManager.Buy1(EItemType.EIT_DIAMONDS);
        Assert.False(PlayerMove.Instance.IsDead);
        Assert.Contains("scene: game", Play.Do("wait 2"));
        Assert.True(PlayerMove.Instance.speed > 0);
        Assert.Equal(0, UserData.upgradeLevel_diamonds);
    }
}
