/*
 * Drives the menu scene with text commands through Play.Do, which returns the screen text that the
 * asserts search for labels such as "Title_main: Main Menu". Each test starts from the fresh
 * profile that Play.Menu sets up; some tests then set UserData or component fields directly before
 * tapping. Helpers turn a named object into screen coordinates for mouse input and report whether
 * a named AudioSource is playing, which lets the sound checks tell the Click, Back and Block cues
 * apart. Most page changes get a wait of about 2 s after the tap, because a page switch takes time
 * and a tap made during the switch is not taken.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The menu's jobs, and the start on the root page, tapped as a user does.
/// </summary>
public class MenuTests
{
    /// <summary>
    /// Returns the screen point of the centre of the object's collider bounds, with z cleared so it
    /// can be passed to Input.SetMouse as a pixel position. If no object has the name, Find returns
    /// null and reading .collider throws.
    /// </summary>
    internal static Vector3 Point(string name)
    {
        Vector3 point = Camera.main.WorldToScreenPoint(GameObject.Find(name).collider.bounds.center);
        point.z = 0;
        return point;
    }

    /// <summary>
    /// Returns the screen height of the object's transform position rather than its collider, and
    /// is used to compare how far list rows and the scroll bar move on screen.
    /// </summary>
    static float ScreenY(string name)
    {
        return Camera.main.WorldToScreenPoint(GameObject.Find(name).transform.position).y;
    }

    static bool Playing(string sound)
    {
        return Play.Find<AudioSource>(sound).isPlaying;
    }

    [Fact]
    public void StartShowsTheRootPage()
    {
        Play.Menu();
        // After 2 s the root page title shows, the shop page does not, and of the four sources
        // only the background music plays.
        string screen = Play.Do("wait 2");
        Assert.Contains("scene: menu_new2", screen);
        Assert.Contains("Title_main: Main Menu", screen);
        Assert.DoesNotContain("Title_shop", screen);
        Assert.True(Playing("BackGround") && !Playing("Click") && !Playing("Back") && !Playing("Block"));
    }

    [Fact]
    public void AChoiceIsKeptAtQuitForTheNextStart()
    {
        Play.Menu();
        // A random file name in the temp folder, so separate runs do not share a preferences file.
        string prefs = Path.Combine(Path.GetTempPath(), "choice-" + Path.GetRandomFileName());
        // Standard output is saved and restored around Program.Main, so the screens the program
        // prints are discarded without losing the test's own output.
        TextWriter output = System.Console.Out;
        // Program.Main reads its commands from standard input; these commands open the characters
        // page and step once to the next character.
        System.Console.SetIn(new StringReader("tap CharactersButton\nwait 2\ntap NextCharacter\n"));
        System.Console.SetOut(TextWriter.Null);
        // The program runs to the end of its input with preferences at the temp path, so the
        // choice is written when it quits.
        Program.Main(new[] { "--prefs", prefs });
        System.Console.SetOut(output);
        // A new host is started on the same file, and the file is deleted once the host has loaded
        // it.
        Host.Start(prefs);
        File.Delete(prefs);
        // Robo Pop is the default character and Girl Robo the one after it, so seeing this name
        // shows that the step made in the first run was kept.
        Assert.Contains("RoboName: Girl Robo", Play.Do("wait 1.5", "tap CharactersButton", "wait 2"));
    }

    [Fact]
    public void OpenerGoesBackThenOnToItsPageAndBackButtonReturns()
    {
        Play.Menu();
        // Right after the tap, the Back sound plays; one second later the Click sound plays, and
        // after that the shop title appears.
        Play.Do("tap ShopButton", "wait 0.1");
        Assert.True(Playing("Back") && !Playing("Click"));
        Play.Do("wait 1");
        Assert.True(Playing("Click") && !Playing("Back"));
        Assert.Contains("Title_shop: Upgrades", Play.Do("wait 1"));
        // The shop's own back button returns to the root page within 2 s.
        Play.Do("tap BackButton_shop");
        string screen = Play.Do("wait 2");
        Assert.Contains("Title_main: Main Menu", screen);
        Assert.DoesNotContain("Title_shop", screen);
    }

    [Fact]
    public void TapDuringThePageSwitchIsNotTaken()
    {
        Play.Menu();
        // Both taps arrive together. Only the first is taken, so the settings page opens and the
        // shop never does.
        Play.Do("tap SettingsButton", "tap ShopButton");
        string screen = Play.Do("wait 3");
        Assert.Contains("Title_settings: Settings", screen);
        Assert.DoesNotContain("Title_shop", screen);
        // Once the menu is back on the root page and has settled, the same shop tap opens the
        // shop.
        Assert.Contains("Title_shop", Play.Do("tap BackButton_settings", "wait 2", "tap ShopButton", "wait 2"));
    }

    [Fact]
    public void CharacterButtonsStepAndWrapWithNamePriceDotsAndGlow()
    {
        Play.Menu();
        Play.Do("tap CharactersButton", "wait 2");
        // Previous from the first character wraps round to the last: Football Robo, priced 5000,
        // with the sixth dot (Dot5) lit and Dot0 dark.
        string screen = Play.Do("tap PrevCharacter");
        Assert.Contains("RoboName: Football Robo", screen);
        Assert.Contains("InfoBoard: 5000", screen);
        Assert.True(Play.Find<MeshRenderer>("Dot5").enabled && !Play.Find<MeshRenderer>("Dot0").enabled);
        // The button's glow turns on with the tap and is off again after 1.1 s.
        GameObject glow = Play.Find<CharacterChangeButton>("PrevCharacter").Glow;
        Assert.True(glow.activeSelf);
        Play.Do("wait 1.1");
        Assert.False(glow.activeSelf);
        // Next from the last character wraps back to the first, which is the owned default.
        screen = Play.Do("tap NextCharacter");
        Assert.Contains("RoboName: Robo Pop", screen);
        Assert.Contains("InfoBoard: Owned", screen);
        Animation character = MenuCharacters.Instance.chosenCharater.animation;
        Assert.True(character.IsPlaying("run"));
        // Steps up to 400 frames, until the menu character leaves its run loop for a jump or a
        // salto.
        bool jumped = false;
        for (int i = 0; i < 400 && !jumped; i++)
        {
            Engine.Step();
            jumped = character.IsPlaying("jump") || character.IsPlaying("salto");
        }
        Assert.True(jumped);
    }

    [Fact]
    public void BuyButtonBuysTheChosenCharacterOnce()
    {
        Play.Menu();
        // With 5000 coins, buying Girl Robo for 500 leaves 4500 and marks the first CharacterBuy
        // achievement element as done.
        UserData.coins = 5000;
        Play.Do("tap CharactersButton", "wait 2", "tap NextCharacter");
        Assert.Contains("InfoBoard: Owned", Play.Do("tap BuyButton"));
        Assert.Equal(4500, UserData.coins);
        Assert.True(UserData.IsCharacterOwned());
        Assert.True(AchievementLibrary.dict[(int)Achievement.EAchivmentType.CharacterBuy].Elements[0].Done);
        // A second tap on a character already owned charges nothing.
        Play.Do("tap BuyButton");
        Assert.Equal(4500, UserData.coins);
    }

    [Fact]
    public void BuyButtonShowsLockedCharactersAndSendsThePoorToCoinPacks()
    {
        Play.Menu();
        // Two Previous steps reach a character that needs achievements; tapping buy shows a popup
        // and does not buy.
        Play.Do("tap CharactersButton", "wait 2", "tap PrevCharacter", "tap PrevCharacter");
        Assert.Contains("PopupText(Clone): Complete Achievements", Play.Do("tap BuyButton"));
        // One Next step lands on Football Robo (5000). With the fresh profile's 0 coins, buy opens
        // the coin packs page and ownership is unchanged.
        string screen = Play.Do("tap NextCharacter", "tap BuyButton", "wait 2");
        Assert.Contains("Title_coinpacks", screen);
        Assert.Equal(0, UserData.coins);
        Assert.False(UserData.IsCharacterOwned());
    }

    [Fact]
    public void ResetWipesProfileAndAchievementsAndReturnsAndTheShownCharacterIsNoLongerOwned()
    {
        Play.Menu();
        // 3000 coins buy Girl Robo for 500, and then the settings page is opened for the reset.
        UserData.coins = 3000;
        Play.Do("tap CharactersButton", "wait 2", "tap NextCharacter", "tap BuyButton", "tap BackButton_characters", "wait 2");
        Play.Do("tap SettingsButton", "wait 2");
        // The reset returns to the root page and sets coins, the CharacterBuy global value and its
        // first element back to zero.
        Play.Do("tap ResetButton");
        string screen = Play.Do("wait 2");
        Assert.Contains("Title_main: Main Menu", screen);
        Assert.DoesNotContain("Title_settings", screen);
        Assert.Equal(0, UserData.coins);
        AchievementSet buys = AchievementLibrary.dict[(int)Achievement.EAchivmentType.CharacterBuy];
        Assert.Equal(0, buys.GlobalValue);
        Assert.False(buys.Elements[0].Done);
        // The shown character stays Girl Robo but now displays its price of 500, and buying with
        // no coins leads to the coin packs page.
        screen = Play.Do("tap CharactersButton", "wait 2");
        Assert.Contains("RoboName: Girl Robo", screen);
        Assert.Contains("InfoBoard: 500", screen);
        Assert.Contains("Title_coinpacks", Play.Do("tap BuyButton", "wait 2"));
        Assert.False(UserData.IsCharacterOwned());
    }

    [Fact]
    public void SwipeMovesTheListWithItsBarCoastsAndSlidesToAPlace()
    {
        Play.Menu();
        Play.Do("tap AchievementsButton", "wait 2");
        MenuSwipeContent swipe = Play.Find<MenuSwipeContent>("SwipeArea");
        Transform list = swipe.SwipeTransform, bar = swipe.BarTransform;
        // After moveToPosition(-1) and 2 s, the list rests at local z 1.
        swipe.moveToPosition(-1);
        Play.Do("wait 2");
        Assert.Equal(1, list.localPosition.z, 3);
        // Screen heights of two rows and of the bar, taken before the drag for comparison
        // afterwards.
        float[] rows = new[] { "Mission1", "Mission3Done" }.Select(ScreenY).ToArray();
        float barY = ScreenY("ScrollBar");
        // A drag of 2 takes the list past z 1. Both rows rise by the same screen distance while
        // the bar moves down.
        Play.Do("drag SwipeArea 2");
        float released = list.localPosition.z;
        Assert.True(released > 1);
        float up = ScreenY("Mission1") - rows[0];
        Assert.True(up > 0);
        Assert.Equal(up, ScreenY("Mission3Done") - rows[1], 2);
        Assert.True(ScreenY("ScrollBar") < barY);
        // After release the list coasts further and then stops at maxOffset, with the bar at
        // barMinOffset, so the list's ends pair with the bar's opposite ends.
        Play.Do("wait 2");
        Assert.True(list.localPosition.z > released);
        Assert.Equal(swipe.maxOffset, list.localPosition.z, 3);
        Assert.Equal(swipe.barMinOffset, bar.localPosition.z, 3);
        // A drag of -5 overshoots the other way and settles at minOffset, with the bar at
        // barMaxOffset.
        Play.Do("drag SwipeArea -5", "wait 3");
        Assert.Equal(swipe.minOffset, list.localPosition.z, 3);
        Assert.Equal(swipe.barMaxOffset, bar.localPosition.z, 3);
        // On the default range -2..2 the bar keeps to its track at both ends.
        swipe.minOffset = -2;
        // Moving to each end of the range in turn puts the bar at the matching end of its track,
        // checked to two decimals.
        swipe.moveToPosition(2);
        Play.Do("wait 3");
        Assert.Equal(swipe.barMaxOffset, bar.localPosition.z, 2);
        swipe.moveToPosition(-2);
        Play.Do("wait 3");
        Assert.Equal(swipe.barMinOffset, bar.localPosition.z, 2);
    }

    [Fact]
    public void ShopScrollButtonsPageThroughWithBlockAtTheEnds()
    {
        Play.Menu();
        Play.Do("tap ShopButton", "wait 2");
        ScrollAnimTarget pages = Play.Find<ScrollAnimTarget>("ShopItems");
        Animation clips = pages.animation;
        // Previous on the first page plays the Block sound and does not change the page.
        Play.Do("tap ShopPrev");
        Assert.True(Playing("Block"));
        // After Next, the page1 clip plays while currentAnimationName already reads page2.
        Play.Do("tap ShopNext");
        Assert.True(clips.IsPlaying("page1") && Playing("Click"));
        Assert.Equal("page2", pages.currentAnimationName);
        // Two more Next taps, each after a 1 s wait: the first reaches page3 and the second is
        // blocked there.
        Play.Do("wait 1", "tap ShopNext", "wait 1", "tap ShopNext");
        Assert.Equal("page3", pages.currentAnimationName);
        Assert.True(Playing("Block"));
        // Previous from page3 plays the page2 clip with the Back sound, and the name reads page2.
        Play.Do("tap ShopPrev");
        Assert.True(clips.IsPlaying("page2") && Playing("Back"));
        Assert.Equal("page2", pages.currentAnimationName);
    }

    [Fact]
    public void PlayStartsARunAndTheMenuComesBackOnTheSummary()
    {
        Play.Game();
        string screen = string.Empty;
        // Waits up to 40 s of game time, in 1 s steps, until the run ends on its own and the menu
        // scene loads; the second after that shows the summary.
        for (int i = 0; i < 40 && !screen.Contains("scene: menu_new2"); i++)
        {
            screen = Play.Do("wait 1");
        }
        screen = Play.Do("wait 1");
        Assert.Contains("Title_summary_screen", screen);
        // The summary labels match the run's coin and point totals, and startElement is cleared by
        // then.
        Assert.Contains("RaceCoins: " + UserData.raceCoins, screen);
        Assert.Contains("RacePoints: " + UserData.racePoints, screen);
        Assert.True(UserData.racePoints > 0);
        Assert.Null(MenuManager.startElement);
        // The summary's play button starts a new run.
        Assert.Contains("scene: game", Play.Do("tap PlayButton_summary", "wait 2"));
    }

    [Fact]
    public void SoundsTakeTheirVolumesAndOnlyOnePlays()
    {
        Play.Menu();
        // The SFX setter reaches Click, Back and Block, and the other setter reaches the
        // background source.
        MenuManager.setSFXVolume(0.3f);
        MenuManager.setGBSVolume(0.6f);
        Assert.All(new[] { "Click", "Back", "Block" }, s => Assert.Equal(0.3f, Play.Find<AudioSource>(s).volume));
        Assert.Equal(0.6f, Play.Find<AudioSource>("BackGround").volume);
        // Each call to playSound stops the previous cue: after NEXT and then BLOCK only Block
        // plays, and BACK then replaces Block.
        MenuManager.playSound(ESoundType.EST_NEXT);
        MenuManager.playSound(ESoundType.EST_BLOCK);
        Assert.True(Playing("Block") && !Playing("Click") && !Playing("Back"));
        MenuManager.playSound(ESoundType.EST_BACK);
        Assert.True(Playing("Back") && !Playing("Block"));
    }

    [Fact]
    public void AdButtonDarkensTurnsAndOnReleaseCallsBackAndAsksForAnAd()
    {
        Play.Menu();
        ButtonScript button = Play.Find<ButtonScript>("AdButton");
        // Counts the calls made to the callback given to SetPressed.
        int pressed = 0;
        button.SetPressed(b => pressed++);
        Vector3 point = Point("AdButton");
        // Holding the mouse on the button for 0.1 s halves the material's red channel to 0.5 and
        // rotates the button.
        Input.SetMouse(true, point);
        Engine.Run(0.1f);
        Assert.Equal(0.5f, button.renderer.sharedMaterial.color.r, 3);
        Assert.NotEqual(Quaternion.identity, button.transform.localRotation);
        // Moving the pointer 200 pixels up while still pressed, and releasing there, restores the
        // colour without calling back.
        Input.SetMouse(true, point + new Vector3(0, 200, 0));
        Engine.Step();
        Input.SetMouse(false, point + new Vector3(0, 200, 0));
        Engine.Run(0.1f);
        Assert.Equal(0, pressed);
        Assert.Equal(1f, button.renderer.sharedMaterial.color.r, 3);
        // A tap released on the button calls back once, logs the ad request and returns the button
        // to its unrotated pose.
        string screen = Play.Do("tap AdButton", "wait 0.1");
        Assert.Equal(1, pressed);
        Assert.Contains("SfAd: ad requested", screen);
        Assert.Equal(Quaternion.identity, button.transform.localRotation);
        // SetDisabledAppearance(false) gives red 0.5, and true gives red 1.
        button.SetDisabledAppearance(false);
        Assert.Equal(0.5f, button.renderer.sharedMaterial.color.r, 3);
        button.SetDisabledAppearance(true);
        Assert.Equal(1f, button.renderer.sharedMaterial.color.r, 3);
        // Hide(true) turns off both the renderer and the collider.
        button.Hide(true);
        Assert.False(button.renderer.enabled || button.collider.enabled);
    }

    [Fact]
    public void PopupTextShowsOneAtATimeRisesFadesAndGoes()
    {
        Play.Menu();
        // Two Previous steps reach the locked character; buy is tapped once, and again 0.2 s later
        // while the first popup is still showing.
        Play.Do("tap CharactersButton", "wait 2", "tap PrevCharacter", "tap PrevCharacter", "tap BuyButton", "wait 0.2");
        Play.Do("tap BuyButton");
        // Only one popup clone exists after the second tap.
        TextMesh[] popups = Object.FindObjectsOfType(typeof(TextMesh)).Cast<TextMesh>().Where(t => t.name == "PopupText(Clone)").ToArray();
        Assert.Single(popups);
        Vector3 start = popups[0].transform.localPosition;
        // Within 0.5 s the popup rises and its alpha drops below 0.8; one second later it is gone
        // from the screen.
        Play.Do("wait 0.5");
        Assert.True(popups[0].transform.localPosition.y > start.y);
        Assert.True(popups[0].renderer.material.color.a < 0.8f);
        Assert.DoesNotContain("PopupText", Play.Do("wait 1"));
    }
}
