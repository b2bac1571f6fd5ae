using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the program as the example does, on a fresh profile kept in memory, and drives it with
/// the example's own commands.
/// </summary>
static class Play
{
    public static void Menu()
    {
        Loader.levelToLoad = 1;
        MenuManager.startElement = null;
        MenuCharacters.chosenPrefab = null;
        ItemController.diamondlvl = false;
        Hud.Score = 0;
        Hud.Coins = 0;
        GoogleIAB.SetAnswerPaid(false);
        IAP.SetStoreProducts(null);
        WorldManager.Random = new System.Random(3);
        Host.Start(null);
        UserData.Reset();
        Do("wait 1.5");
    }

    public static void Game()
    {
        Menu();
        Do("tap PlayButton", "wait 3");
        Assert.Equal("game", Application.loadedLevelName);
    }

    /// <summary>
    /// Runs the commands and returns what the screen showed; an exception in the game's code fails the test.
    /// </summary>
    public static string Do(params string[] commands)
    {
        string screens = string.Concat(commands.Select(Host.Execute));
        Assert.DoesNotContain("log: Error", screens);
        return screens;
    }

    public static T Find<T>(string name) where T : Component
    {
        return GameObject.Find(name).GetComponent<T>();
    }
}
