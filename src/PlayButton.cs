using UnityEngine;

/// <summary>
/// Starts a run: goes through the "loading" scene to the game, as GameManager.LoadMenu does for the
/// menu.
/// </summary>
public class PlayButton : MenuButton
{
    public override void OnTouch()
    {
        Loader.levelToLoad = 2;
        Application.LoadLevel("loading");
    }
}
