/*
 * Drives the game through the Play helper and the ScoreScript achievement counter, then checks the
 * achievement sets, missions and test dialog against the values and screen text that come back.
 * Each test first calls Play.Menu or Play.Game and then sends scripted steps such as taps, keys,
 * waits and answers through Play.Do, reading back the string it returns. The tests cover three
 * things: how each set keeps separate counts for the round (GameValue), the best round
 * (LocalValue) and overall (GlobalValue); how finishing elements moves a set and its mission on;
 * and how saved values come back after Host.Start reloads a save file.
 */
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>
/// Achievements, missions and the test dialog.
/// </summary>
public class AchievementTests
{
    /// <summary>
    /// Uses the type's integer value as the key into AchievementLibrary.dict.
    /// </summary>
    static AchievementSet Set(Achievement.EAchivmentType type)
    {
        return AchievementLibrary.dict[(int)type];
    }

    /// <summary>
    /// Reports the same type `times` times in a row. With inRound false, as the coins case below
    /// does, the count still finishes elements but GameValue stays at 0.
    /// </summary>
    static void Count(Achievement.EAchivmentType type, int times, bool inRound = true)
    {
        for (int i = 0; i < times; i++)
        {
            ScoreScript.Instance.OnAchivment(type, inRound);
        }
    }

    [Fact]
    public void RunCountsInTheRoundAndOverallAndKeepsTheRoundsBest()
    {
        Play.Game();
        Play.Do("key UpArrow", "wait 1");
        Assert.Equal(1, Set(Achievement.EAchivmentType.Jump).GameValue);
        Assert.Equal(1, Set(Achievement.EAchivmentType.Jump).GlobalValue);
        // Waits in one-second steps, for at most 60 steps, until the round ends and the menu_new2
        // level is loaded again.
        for (int i = 0; i < 60 && Application.loadedLevelName != "menu_new2"; i++)
        {
            Play.Do("wait 1");
        }
        // After the round the earned race points appear as both the best round and the overall
        // total, and the per-round count is back to 0.
        AchievementSet points = Set(Achievement.EAchivmentType.Points);
        Assert.True(UserData.racePoints > 0);
        Assert.Equal(UserData.racePoints, points.LocalValue);
        Assert.Equal(UserData.racePoints, points.GlobalValue);
        Assert.Equal(0, points.GameValue);
    }

    [Fact]
    public void ReachingMaxValueMarksDoneAndMakesTheNextActive()
    {
        Play.Menu();
        AchievementSet rolls = Set(Achievement.EAchivmentType.Roll);
        // Twenty rolls finish the first roll element. GetActive(false) then finds nothing, while
        // GetActive(true) moves on to the second element.
        Count(Achievement.EAchivmentType.Roll, 20);
        Assert.True(rolls.Elements[0].Done && rolls.IsLocalDone);
        Assert.Null(rolls.GetActive(false));
        Assert.Same(rolls.Elements[1], rolls.GetActive(true));
        AchievementSet coins = Set(Achievement.EAchivmentType.Coins);
        Count(Achievement.EAchivmentType.Coins, 500, false);
        Assert.Equal(0, coins.GameValue);
        Assert.True(coins.Elements[0].Done);
        Assert.Same(coins.Elements[1], coins.GetActive(true));
    }

    [Fact]
    public void SavedAchievementsComeBackAfterARestartAndTheBestRoundIsKept()
    {
        // A fresh file name for each run keeps one run's saved values out of another.
        string file = Path.Combine(Path.GetTempPath(), "achievements-" + System.Guid.NewGuid() + ".txt");
        Play.Menu();
        Host.Start(file);
        UserData.Reset();
        Play.Do("wait 1.5");
        AchievementSet rolls = Set(Achievement.EAchivmentType.Roll);
        Count(Achievement.EAchivmentType.Roll, 10);
        // Only the 10 rolls saved here should survive the restart; the 5 counted after the save
        // are lost when Host.Start reloads the file.
        UserData.Save();
        Count(Achievement.EAchivmentType.Roll, 5);
        Host.Start(file);
        Play.Do("wait 1.5");
        Assert.Equal(10, rolls.LocalValue);
        Assert.Equal(10, rolls.GlobalValue);
        Assert.Equal(0, rolls.GameValue);
        // Worked case: 3 more rolls after the restart raise GlobalValue from 10 to 13. LocalValue
        // stays at the saved 10 because this round's 3 does not beat it.
        Count(Achievement.EAchivmentType.Roll, 3);
        UserData.Save();
        Assert.Equal(10, rolls.LocalValue);
        Assert.Equal(13, rolls.GlobalValue);
        File.Delete(file);
    }

    [Fact]
    public void AchievementsPageShowsTheMissionAndMovesOnWhenAllThreeAreDone()
    {
        Play.Menu();
        string screen = Play.Do("tap AchievementsButton", "wait 2");
        Assert.Contains("Mission1: Coins Newbie", screen);
        Assert.Contains("Mission2: Moonwalker", screen);
        Assert.Contains("Mission3: Height Achievement", screen);
        // Five hundred coins finish only the first mission's set, so only Mission1 shows Done.
        Count(Achievement.EAchivmentType.Coins, 500);
        screen = Play.Do("wait 0.1");
        Assert.Contains("Mission1Done: Done", screen);
        Assert.Contains("Mission2Done: -", screen);
        // Finishing rolls and jumps as well completes all three sets. ActiveMission then moves to
        // 1, its new names are shown, and Mission1Done is back to "-".
        Count(Achievement.EAchivmentType.Roll, 20);
        Count(Achievement.EAchivmentType.Jump, 20);
        screen = Play.Do("wait 0.1");
        Assert.Equal(1, AchievementLibrary.ActiveMission);
        Assert.Contains("Mission1: Coins Amatour", screen);
        Assert.Contains("Mission2: Points Newbie", screen);
        Assert.Contains("Mission1Done: -", screen);
    }

    [Fact]
    public void MissionLookupAnswersOnlyForTheActiveMissionsAchievementsNotDone()
    {
        Play.Menu();
        // Get(id, true) answers only for a set of the active mission that is not done. Set 1 gives
        // null with true but is found with false. After 500 coins, set 0 is done and gives null,
        // while set 4 still answers.
        Assert.Same(AchievementLibrary.dict[0], AchievementLibrary.Get(0, true));
        Assert.Null(AchievementLibrary.Get(1, true));
        Assert.Same(AchievementLibrary.dict[1], AchievementLibrary.Get(1, false));
        Count(Achievement.EAchivmentType.Coins, 500);
        Assert.Null(AchievementLibrary.Get(0, true));
        Assert.Same(AchievementLibrary.dict[4], AchievementLibrary.Get(4, true));
    }

    [Fact]
    public void TestDialogAsksAndLogsTheAnswerAndArrowsWorkTheLevelState()
    {
        Play.Menu();
        // Each answer to the test dialog is logged: "yes" logs CONFIRM and "no" logs CANCEL.
        Assert.Contains("dialog: test - test message [Yes/No]", Play.Do("tap TestDialogButton"));
        Assert.Contains("log: CONFIRM!!!", Play.Do("answer yes"));
        Play.Do("tap TestDialogButton");
        Assert.Contains("log: CANCEL!!!", Play.Do("answer no"));
        int level = Sparrow.GetInstance().LvGetLevelUserState("group1").GetCurrentLevel();
        // UpArrow reports a score and a star count from 1 to 3. DownArrow then shows both stored
        // for group1's current level, the score as the high score.
        Match result = Regex.Match(Play.Do("key UpArrow"), @"Score: (\d+) stars: ([1-3])");
        Assert.True(result.Success);
        string state = Play.Do("key DownArrow");
        Assert.Contains("G=group1 L=" + level + " stars:" + result.Groups[2].Value, state);
        Assert.Contains("high:" + result.Groups[1].Value, state);
        // RightArrow and LeftArrow move the current level up and down by one, as the L= value
        // shown by DownArrow confirms.
        Assert.Contains("L=" + (level + 1) + " ", Play.Do("key RightArrow", "key DownArrow"));
        Assert.Contains("L=" + level + " ", Play.Do("key LeftArrow", "key DownArrow"));
    }
}
