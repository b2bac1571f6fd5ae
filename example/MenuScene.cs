/*
 * Builds the menu scene in code: a camera, three manager objects, eight pages from Page (each a
 * MenuElement at z = 10 with a title text) and their controls from Button (a box of ButtonSize
 * carrying the requested component). Each control's fields are filled right after it is made,
 * linking it to the pages, prices, texts and markers it works with. Opener adds a MenuSetBack only
 * when given a back button. Character models come from CharacterPrefab and become assets through
 * Engine.MakeAsset. The MenuManager object is made last and receives the main page as its root.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Scene 1 "menu_new2": the menu pages in front of the camera (all at z = 10, one shown at a time),
/// their buttons, the character chooser, the shop, the coin packs, the jetpack tiers, the
/// achievements list and the settings, as Unity's editor would hold them.
/// </summary>
public static class MenuScene
{
    /// <summary>
    /// Every control made by Button gets this same box size, so all buttons share one footprint and
    /// collider shape.
    /// </summary>
    static readonly Vector3 ButtonSize = new Vector3(1.6f, 0.8f, 0.2f);

    public static void Build()
    {
        GameObject camera = SceneKit.Make("Main Camera", null, Vector3.zero);
        camera.AddComponent<Camera>();
        camera.tag = "MainCamera";
        SceneKit.Make("InputManager", null, Vector3.zero).AddComponent<TalvemexInputManager>();
        SceneKit.Make("ScoreScript", null, Vector3.zero).AddComponent<ScoreScript>();
        SceneKit.Make("PurchasesManager", null, Vector3.zero).AddComponent<PurchasesManager>();

        // Pages, each with a back button: back a page, then on to the root page (MenuSetBack on the openers changes that).
        MenuElement main = Page("main", "Main Menu");
        MenuElement summary = Page("summary_screen", "Last run");
        MenuElement characters = Page("characters", "Characters");
        MenuElement shop = Page("shop", "Upgrades");
        MenuElement coinpacks = Page("coinpacks", "Coin packs");
        MenuElement upgrades = Page("upgrades", "Jetpack");
        MenuElement achievements = Page("achievements", "Achievements");
        MenuElement settings = Page("settings", "Settings");
        // Back buttons keyed by page, so openers and the buy button can reach the coin packs' back
        // button as back[coinpacks]; main gets no entry, and looking it up would throw.
        Dictionary<MenuElement, MenuPrevNextElement> back = new Dictionary<MenuElement, MenuPrevNextElement>();
        foreach (MenuElement page in new[] { summary, characters, shop, coinpacks, upgrades, achievements, settings })
        {
            // Each back button sits at the page's lower left (-7.5, -4.5) and leads to main until
            // a MenuSetBack points it elsewhere.
            back[page] = Button<MenuPrevNextElement>("BackButton_" + page.name, page.transform, -7.5f, -4.5f);
            back[page].nextElement = main;
        }

        // Root page.
        Button<PlayButton>("PlayButton", main.transform, 0, 2.5f);
        // The shop, characters and coins openers pass the coin packs' back button with a page
        // (shop here, main for the next two), so their MenuSetBack is handed that pair.
        Opener("ShopButton", main, -6, 0, shop, back[coinpacks], shop);
        Opener("CharactersButton", main, -3, 0, characters, back[coinpacks], main);
        Opener("CoinsButton", main, 0, 0, coinpacks, back[coinpacks], main);
        // A null back button skips MenuSetBack, so these three pages keep their back buttons
        // leading to main.
        Opener("UpgradesButton", main, 3, 0, upgrades, null, null);
        Opener("AchievementsButton", main, 6, 0, achievements, null, null);
        Opener("SettingsButton", main, -6, -2.5f, settings, null, null);
        Button<UiTestDialog>("TestDialogButton", main.transform, 0, -2.5f);
        // The ad control carries both ButtonScript and SfAd on one object.
        Button<ButtonScript>("AdButton", main.transform, 6, -2.5f).gameObject.AddComponent<SfAd>();

        // Summary of the last run.
        TextMesh raceCoins = SceneKit.Text("RaceCoins", summary.transform, new Vector3(-2, 1, 0));
        // Both summary texts are kept in locals because MenuAchivments receives them further down.
        TextMesh racePoints = SceneKit.Text("RacePoints", summary.transform, new Vector3(2, 1, 0));
        Button<PlayButton>("PlayButton_summary", summary.transform, 0, -2);

        // Character chooser: MenuCharacters with its prefabs, dots, name, and the two change buttons as children.
        MenuCharacters chooser = SceneKit.Make("Characters", characters.transform, Vector3.zero).AddComponent<MenuCharacters>();
        // Characters and Dots are sized from the chooser's own CharacterNames array; the price
        // list below is a fixed six entries, one per character index.
        int count = chooser.CharacterNames.Length;
        chooser.Characters = new GameObject[count];
        chooser.Dots = new MeshRenderer[count];
        for (int i = 0; i < count; i++)
        {
            // The prefab is named after the character with spaces removed, e.g. "Robo One" becomes
            // "RoboOne".
            chooser.Characters[i] = CharacterPrefab(chooser.CharacterNames[i].Replace(" ", string.Empty));
            // Dots are centred on the chooser: x = i - (count - 1) / 2, so six characters give x =
            // -2.5, -1.5, ... 2.5, all at y = -2.2.
            chooser.Dots[i] = Marker("Dot" + i, chooser.transform, new Vector3(i - (count - 1) / 2f, -2.2f, 0));
        }
        chooser.CharactersPrice = new[] { 0, 500, 1000, 2000, -1, 5000 };
        chooser.RoboNameText = SceneKit.Text("RoboName", chooser.transform, new Vector3(0, 3.5f, 0));
        chooser.CharacterParent = SceneKit.Make("CharacterParent", chooser.transform, Vector3.zero).transform;
        chooser.PuffEffect = SceneKit.Particles("PuffEffect", chooser.transform, Vector3.zero);
        // Makes the two change buttons: forward is NextCharacter at x = 6, backward is
        // PrevCharacter at x = -6, each with a glow marker 0.2 in front of it.
        foreach (ChangeDirection direction in new[] { ChangeDirection.EAT_FORWARD, ChangeDirection.EAT_BACKWARD })
        {
            bool forward = direction == ChangeDirection.EAT_FORWARD;
            CharacterChangeButton change = Button<CharacterChangeButton>(forward ? "NextCharacter" : "PrevCharacter", chooser.transform, forward ? 6 : -6, 0);
            change.type = direction;
            change.Glow = Marker(forward ? "Glow_next" : "Glow_prev", change.transform, new Vector3(0, 0, -0.2f)).gameObject;
        }
        SceneKit.Text("InfoBoard", characters.transform, new Vector3(0, -3.3f, 0)).gameObject.AddComponent<InfoBoard>();
        BuyRoboButton buy = Button<BuyRoboButton>("BuyButton", characters.transform, 4, -4.5f);
        // The buy button leads to the coin packs and is handed the coin packs' back button, as the
        // first three openers are.
        buy._backButton = back[coinpacks];
        buy.nextElement = coinpacks;

        // Shop: upgrades on pages scrolled by the two scroll buttons.
        GameObject items = SceneKit.Make("ShopItems", shop.transform, Vector3.zero);
        // These names serve twice: as the clip names on ShopItems and as the list the scroll
        // buttons step through; page1 is the starting clip.
        string[] pageNames = { "page1", "page2", "page3" };
        Animation pageClips = SceneKit.Clips(items, 0.5f, false, pageNames);
        ScrollAnimTarget scroll = items.AddComponent<ScrollAnimTarget>();
        scroll.currentAnimationName = pageNames[0];
        foreach (EAnimsType type in new[] { EAnimsType.EAT_FORWARD, EAnimsType.EAT_BACKWARD })
        {
            bool forward = type == EAnimsType.EAT_FORWARD;
            // Both scroll buttons, at x = 7.5 and -7.5, share one ScrollAnimTarget and one
            // Animation, so they step the same page state.
            ItemShopScrollButton scrollButton = Button<ItemShopScrollButton>(forward ? "ShopNext" : "ShopPrev", shop.transform, forward ? 7.5f : -7.5f, 0);
            scrollButton.animDataHolder = scroll;
            scrollButton.target = pageClips;
            scrollButton.animNames = pageNames;
            scrollButton.type = type;
        }
        // The four arrays are parallel by index; e.g. index 2 makes Upgrade_Immortal with
        // EIT_IMMORTAL, cost 500 and three level markers.
        EItemType[] upgradeTypes = { EItemType.EIT_ENERGY, EItemType.EIT_MULTIPLIER, EItemType.EIT_IMMORTAL, EItemType.EIT_BONUSLEVEL };
        string[] upgradeNames = { "Energy", "Multiplier", "Immortal", "BonusLevel" };
        int[] upgradeCosts = { 250, 300, 500, 400 };
        int[] upgradeMax = { 5, 5, 3, 5 };
        for (int i = 0; i < upgradeTypes.Length; i++)
        {
            // Items are spaced 3 apart from x = -4.5: -4.5, -1.5, 1.5, 4.5.
            ItemController item = Button<ItemController>("Upgrade_" + upgradeNames[i], items.transform, -4.5f + 3 * i, 0.5f);
            item.itemType = upgradeTypes[i];
            item.Cost = upgradeCosts[i];
            item.ItemMaxLevel = upgradeMax[i];
            item.CoinElement = coinpacks;
            item.CounterText = SceneKit.Text(upgradeNames[i] + "Level", item.transform, new Vector3(0, 1, 0));
            SceneKit.Text("InfoPrice", item.transform, new Vector3(0, -1, 0));
            item.Markers = new Renderer[upgradeMax[i]];
            for (int m = 0; m < upgradeMax[i]; m++)
            {
                // Markers step 0.4 from x = -0.8, so a five-level item spans -0.8 to 0.8 and a
                // three-level one -0.8 to 0.
                item.Markers[m] = Marker(upgradeNames[i] + "Marker" + m, item.transform, new Vector3(-0.8f + 0.4f * m, -1.6f, 0));
            }
        }

        // Coin and diamond packs, each under a holder with its store price text.
        EItemType[] packTypes = { EItemType.EIT_COINPACK_1, EItemType.EIT_COINPACK_2, EItemType.EIT_COINPACK_3, EItemType.EIT_COINPACK_4, EItemType.EIT_DIAMONDS };
        // Packs are spaced 3 apart from x = -6; the four coin packs are named by position
        // (Pack1..Pack4) and the diamond pack gets its own names and the only counter text.
        for (int i = 0; i < packTypes.Length; i++)
        {
            bool diamonds = packTypes[i] == EItemType.EIT_DIAMONDS;
            Transform holder = SceneKit.Make(diamonds ? "PackDiamond" : "Pack" + (i + 1), coinpacks.transform, new Vector3(-6 + 3 * i, 0.5f, 0)).transform;
            SceneKit.Text("InfoText", holder, new Vector3(0, -1, 0));
            ItemController pack = Button<ItemController>(diamonds ? "DiamondPack" : "CoinPack" + (i + 1), holder, 0, 0);
            pack.itemType = packTypes[i];
            // An empty array rather than null, since packs show no level markers.
            pack.Markers = new Renderer[0];
            if (diamonds)
            {
                pack.CounterText = SceneKit.Text("Diamonds", holder, new Vector3(0, 1, 0));
            }
        }

        // Jetpack tiers: a buy button each, with its use button in its place (shown once owned).
        Material used = SceneKit.Mat();
        // Both materials are shared by all three use buttons; the unused one is tinted a flat half
        // grey.
        Material unused = SceneKit.Mat();
        unused.color = new Color(0.5f, 0.5f, 0.5f, 1);
        UpgradeUse[] uses = new UpgradeUse[3];
        for (int t = 0; t < uses.Length; t++)
        {
            // The tier value is t + 1, so the loop yields tiers 1, 2 and 3.
            EItemUpgrade tier = (EItemUpgrade)(t + 1);
            uses[t] = Button<UpgradeUse>("JetpackUse" + (t + 1), upgrades.transform, -3 + 3 * t, 0);
            uses[t].itemType = EItemType.EIT_JETPACK;
            uses[t].itemLevel = tier;
            uses[t].activeMaterial = used;
            uses[t].UnactiveMaterial = unused;
            // The use button starts hidden in the same spot as its buy button, and the buy button
            // keeps a reference to it as useButton.
            uses[t].gameObject.SetActive(false);
            UpgradeBuy tierBuy = Button<UpgradeBuy>("JetpackBuy" + (t + 1), upgrades.transform, -3 + 3 * t, 0);
            tierBuy.itemType = EItemType.EIT_JETPACK;
            tierBuy.itemLevel = tier;
            // Tier prices grow linearly: 500, 1000, 1500, also written as the price text under
            // each buy button.
            tierBuy.cost = 500 * (t + 1);
            tierBuy.useButton = uses[t].gameObject;
            SceneKit.Text("JetpackPrice" + (t + 1), tierBuy.transform, new Vector3(0, -1, 0), tierBuy.cost.ToString());
        }
        // Runs only after all three use buttons exist, so each gets the other two, found by
        // reference comparison; FindAll runs inside the iteration, so the captured t is the
        // current one.
        for (int t = 0; t < uses.Length; t++)
        {
            uses[t].otherTierButton = System.Array.FindAll(uses, u => u != uses[t]);
        }

        // Achievements: the mission rows on a swiped list with its bar; MenuAchivments also fills the summary.
        MenuSwipeContent swipe = SceneKit.Box("SwipeArea", achievements.transform, new Vector3(-5, 0, 0), new Vector3(3, 6, 0.2f)).AddComponent<MenuSwipeContent>();
        // The swipe area is a box on the left side of the page; the list and its bar live under a
        // separate frame.
        Transform frame = SceneKit.Make("SwipeFrame", achievements.transform, Vector3.zero).transform;
        swipe.SwipeTransform = SceneKit.Make("AchievementsList", frame, new Vector3(1, 0, 0)).transform;
        swipe.minOffset = 0;
        swipe.barMinOffset = -1;
        swipe.barMaxOffset = 1;
        // The bar starts at barMaxOffset along the frame's local z.
        swipe.BarTransform = Marker("ScrollBar", frame, new Vector3(7.5f, 0, swipe.barMaxOffset)).transform;
        MenuAchivments missions = SceneKit.Make("Missions", achievements.transform, Vector3.zero).AddComponent<MenuAchivments>();
        missions.NameTexts = new TextMesh[3];
        missions.DescriptionTexts = new TextMesh[3];
        missions.DoneTexts = new TextMesh[3];
        for (int i = 0; i < 3; i++)
        {
            // Rows step 2 along local z: names at z = 2, 0, -2, descriptions 0.6 below each, and
            // done texts at x = 4 on the name's row.
            missions.NameTexts[i] = SceneKit.Text("Mission" + (i + 1), swipe.SwipeTransform, new Vector3(-1, 0, 2 - 2 * i));
            missions.DescriptionTexts[i] = SceneKit.Text("Mission" + (i + 1) + "Text", swipe.SwipeTransform, new Vector3(-1, 0, 1.4f - 2 * i));
            missions.DoneTexts[i] = SceneKit.Text("Mission" + (i + 1) + "Done", swipe.SwipeTransform, new Vector3(4, 0, 2 - 2 * i));
        }
        // The list and the bar move along local z: their frame, built with them, is turned to point its z up the screen.
        frame.localRotation = Quaternion.Euler(-90, 0, 0);
        // The summary page's two texts are handed to MenuAchivments, which writes the last run
        // there.
        missions.RaceCoinsText = raceCoins;
        missions.RacePointsText = racePoints;

        // Settings: the reset button.
        Button<reset>("ResetButton", settings.transform, 0, 0).returnElement = main;

        // MenuManager last, so its Start (showing the first page) comes after the pages' Starts.
        GameObject managerObject = SceneKit.Make("MenuManager", null, new Vector3(0, 0, 9));
        MenuManager manager = managerObject.AddComponent<MenuManager>();
        // The four sounds are children of the manager's object; only the background one loops and
        // plays on awake.
        manager.initClick = SceneKit.Sound("Click", managerObject.transform);
        manager.initBack = SceneKit.Sound("Back", managerObject.transform);
        manager.initBlock = SceneKit.Sound("Block", managerObject.transform);
        manager.initBackGround = SceneKit.Sound("BackGround", managerObject.transform, 60);
        manager.initBackGround.loop = true;
        manager.initBackGround.playOnAwake = true;
        manager.rootElement = main;
        // The popup text starts with its renderer off, so it is not drawn until something enables
        // it.
        TextMesh popup = SceneKit.Text("PopupText", managerObject.transform, Vector3.zero);
        popup.gameObject.AddComponent<Points>();
        popup.renderer.enabled = false;
        manager.DynamiTexts = popup.gameObject;
    }

    static MenuElement Page(string name, string title)
    {
        // Every page sits at the same point, z = 10, with its title at y = 4.8, so showing one
        // page at a time is left to the menu components.
        GameObject page = SceneKit.Make(name, null, new Vector3(0, 0, 10));
        SceneKit.Text("Title_" + name, page.transform, new Vector3(0, 4.8f, 0), title);
        return page.AddComponent<MenuElement>();
    }

    static T Button<T>(string name, Transform parent, float x, float y) where T : Component
    {
        // The box gives the control its size and collider; the requested component is added to
        // that same object and returned for wiring.
        return SceneKit.Box(name, parent, new Vector3(x, y, 0), ButtonSize).AddComponent<T>();
    }

    static void Opener(string name, MenuElement page, float x, float y, MenuElement next, MenuPrevNextElement backButton, MenuElement backNext)
    {
        // The opener leads to next; the optional MenuSetBack stores the back button and the page
        // it should lead to.
        MenuPrevNextElement opener = Button<MenuPrevNextElement>(name, page.transform, x, y);
        opener.nextElement = next;
        if (backButton != null)
        {
            MenuSetBack setBack = opener.gameObject.AddComponent<MenuSetBack>();
            setBack._backButton = backButton;
            setBack._nextElement = backNext;
        }
    }

    static MeshRenderer Marker(string name, Transform parent, Vector3 localPosition)
    {
        // An empty mesh with a fresh default material; the renderer is returned so callers keep it
        // as a dot, marker, glow or bar.
        GameObject go = SceneKit.Make(name, parent, localPosition);
        go.AddComponent<MeshFilter>().mesh = new Mesh();
        MeshRenderer renderer = go.AddComponent<MeshRenderer>();
        renderer.sharedMaterial = SceneKit.Mat();
        return renderer;
    }

    // A character prefab: the clips of MenuCharacters and CharacterAnimations, a skinned mesh, the bones CharacterManager looks for.
    static GameObject CharacterPrefab(string name)
    {
        GameObject root = SceneKit.Make(name, null, Vector3.zero);
        // Looping clips first at speed 1, then the one-shot clips at 0.8; the bones use the Bip01
        // naming.
        SceneKit.Clips(root, 1f, true, "run", "fly", "railride", "jetpack");
        SceneKit.Clips(root, 0.8f, false, "jump", "salto", "boost", "left", "right", "roll", "frontcollision", "leftcollision", "halfcollision", "diveonce", "startrail", "stoprail");
        SceneKit.Make("Body", root.transform, Vector3.zero).AddComponent<SkinnedMeshRenderer>().sharedMaterial = SceneKit.Mat();
        Transform hips = SceneKit.Make("Bip01", root.transform, new Vector3(0, 1, 0)).transform;
        SceneKit.Make("Bip01 Spine2", hips, new Vector3(0, 0.5f, 0));
        SceneKit.Make("Bip01 LLegAnkle", hips, new Vector3(-0.2f, -0.9f, 0));
        SceneKit.Make("Bip01 RLegAnkle", hips, new Vector3(0.2f, -0.9f, 0));
        // Once the whole hierarchy is built, the root is turned into an asset.
        Engine.MakeAsset(root);
        return root;
    }
}
