/*
 * Checks the bonus level by starting a run, placing a copy of the scene's BonusLevel trigger just
 * ahead of the player with RunTests.Ahead, and then advancing time with Play.Do waits before
 * reading the game state. Each test builds a fresh run through Play.Game, so every wait counts
 * from the moment the trigger is placed. The player is read through the PlayerMove singleton, the
 * camera and fade through scene lookups, and the entry count through the achievement library.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The bonus level: entering through its trigger, flying, and leaving when its time ends.
/// </summary>
public class BonusLevelTests
{
    /// <summary>
    /// A property rather than a cached field, so each access reads whichever PlayerMove instance is
    /// current at that moment.
    /// </summary>
    static PlayerMove Player
    {
        get { return PlayerMove.Instance; }
    }

    [Fact]
    public void TheBonusTriggerLiftsFadesAndPutsThePlayerOnTheBonusTrack()
    {
        Play.Game();
        // The trigger sits 0.5 units ahead in the centre lane (x 0), so the player reaches it
        // during the first wait.
        RunTests.Ahead("BonusLevel", 0, 0.5f);
        // At 0.4 s the player is partway into the bonus level: controls are off, the player is
        // lifted above y 1, and a CameraFade object exists.
        Play.Do("wait 0.4");
        Assert.False(Player.ControllEnabled);
        Assert.True(Player.transform.position.y > 1);
        Assert.NotNull(GameObject.Find("CameraFade"));
        // At 1 s in total the bonus state is on; the screen text is kept so the timer shown at
        // that moment can be checked.
        string screen = Play.Do("wait 0.6");
        Assert.True(GameManager.IsBonusLevel);
        Assert.Equal(140, Camera.main.farClipPlane);
        Assert.Contains("BonusTimer: 6", screen);
        // A precision of 1 compares to one decimal place, so the height must round to 100.6.
        Assert.Equal(100.6f, Player.transform.position.y, 1);
        Assert.Equal(1, RunTests.Counted(Achievement.EAchivmentType.BonusLevel));
        // Collision starts off and comes back after a further 1.2 s, when the fade object is gone
        // and the speed reads 12.
        Assert.False(CharacterCollision.Instance.IsCollisionEnabled);
        Play.Do("wait 1.2");
        Assert.True(CharacterCollision.Instance.IsCollisionEnabled);
        Assert.Null(GameObject.Find("CameraFade"));
        Assert.Equal(12, Player.speed);
    }

    [Fact]
    public void FlyingUpAndDownMovesOneStepBetweenTheLimits()
    {
        Play.Game();
        RunTests.Ahead("BonusLevel", 0, 0.5f);
        Play.Do("wait 2.5");
        // Measured 0.6 below the settled height, so the lowest lane reads as ground + 0.6 and the
        // highest as ground + 2.6.
        float ground = Player.transform.position.y - 0.6f;
        // Three up steps from ground + 0.6 reach only ground + 2.6, which is two steps of one
        // unit, so the third press is held at the top limit.
        Play.Do("key UpArrow", "wait 0.4", "key UpArrow", "wait 0.4", "key UpArrow", "wait 0.4");
        Assert.Equal(ground + 2.6f, Player.transform.position.y, 1);
        Play.Do("key DownArrow", "wait 0.4");
        Assert.Equal(ground + 1.6f, Player.transform.position.y, 1);
        // Two down presses from ground + 1.6 reach only ground + 0.6, so the second press is held
        // at the bottom limit.
        Play.Do("key DownArrow", "wait 0.4", "key DownArrow", "wait 0.4");
        Assert.Equal(ground + 0.6f, Player.transform.position.y, 1);
    }

    [Fact]
    public void WhenTheTimeEndsThePlayerRunsOnFromThePlaceKept()
    {
        Play.Game();
        RunTests.Ahead("BonusLevel", 0, 0.5f);
        Play.Do("wait 0.5");
        // The player's z just after entry, compared with the z after the 7 s bonus time ends.
        float z = Player.transform.position.z;
        Play.Do("wait 7");
        Assert.False(GameManager.IsBonusLevel);
        Assert.Equal(1000, Camera.main.farClipPlane);
        Assert.Equal(0, Player.transform.position.y, 1);
        // The player is back at y 0 and no more than 2 units past the kept z, so the run resumes
        // near the place where it left the track.
        Assert.InRange(Player.transform.position.z - z, 0, 2);
        // One more second clears the fade and restores both movement and controls.
        Play.Do("wait 1");
        Assert.Null(GameObject.Find("CameraFade"));
        Assert.True(Player.speed > 1);
        Assert.True(Player.ControllEnabled);
    }

    [Fact]
    public void ADeadPlayerDoesNotEnterTheBonusLevel()
    {
        Play.Game();
        // A wall 1 unit ahead kills the player within 0.6 s.
        RunTests.Ahead("Wall", 0, 1);
        Play.Do("wait 0.6");
        Assert.True(Player.IsDead);
        // The trigger is placed at the dead player's own z. The BonusLevel count still reaches 1,
        // but controls stay on and the far clip plane stays at 1000, so the bonus level was not
        // entered.
        RunTests.Ahead("BonusLevel", 0, 0);
        Play.Do("wait 0.3");
        Assert.Equal(1, RunTests.Counted(Achievement.EAchivmentType.BonusLevel));
        Assert.True(Player.ControllEnabled);
        Assert.Equal(1000, Camera.main.farClipPlane);
    }
}
