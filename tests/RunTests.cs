/*
 * Checks running in the game scene: lanes, jumps, rolls, speed, score, segments, the camera and
 * upgrades. Most tests start from Play.Game and drive keys and waits through Play.Do. It also
 * holds two helpers that the other test classes use: Ahead copies an object from the live world
 * into place ahead of the player, and Counted reads an achievement's count for the current game.
 * Lanes are numbered by currentSpline from 0 on the left, with lane 1 in the centre at x 0 and
 * neighbouring lanes GameScene.LaneWidth apart. Some tests step Engine frames one by one to sample
 * positions on every frame.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The run's jobs, the upgrades in the run among them, played from the menu.
/// </summary>
public class RunTests
{
    static PlayerMove Player
    {
        get { return PlayerMove.Instance; }
    }

    /// <summary>
    /// A fresh copy of the scene's own object (from the segment prefabs, or the coin prefab)
    /// dz ahead of the player at world x, held by the current segment as the scene's are.
    /// </summary>
    internal static GameObject Ahead(string name, float x, float dz)
    {
        // Coins come from the CollectableManager's Item prefab. Any other name is taken from the
        // first world segment that has a child with that name; later matches are ignored by the ??
        // operator.
        GameObject source = name == "Item" ? CollectableManager.Instance.Item : null;
        foreach (GameObject segment in WorldManager.Instance.Segments)
        {
            Transform found = segment.transform.FindChild(name);
            source = source ?? (found != null ? found.gameObject : null);
        }
        // The copy keeps the source's height; its z is relative to the player at the time of the
        // call. If no segment has the name, source is still null and reading its transform throws.
        Vector3 at = new Vector3(x, source.transform.position.y, Player.transform.position.z + dz);
        GameObject copy = (GameObject)Object.Instantiate(source, at, source.transform.rotation);
        // Coins get the clone name that the scene's own coins carry, so code that searches for or
        // counts Item(Clone) includes them. Other copies keep the plain name, so GameObject.Find
        // can locate them.
        copy.name = name == "Item" ? "Item(Clone)" : name;
        copy.transform.parent = WorldManager.Instance.currentNode.RelatedNode.transform;
        return copy;
    }

    internal static int Counted(Achievement.EAchivmentType type)
    {
        // GameValue is the count for the current game, unlike the GlobalValue that the reset test
        // checks.
        return AchievementLibrary.dict[(int)type].GameValue;
    }

    [Fact]
    public void LeftArrowMovesOneLaneLeft()
    {
        Play.Game();
        // From centre lane 1, one press moves to lane 0 at x -LaneWidth within 0.5 s.
        Play.Do("key LeftArrow", "wait 0.5");
        Assert.Equal(0, Player.currentSpline);
        Assert.Equal(-GameScene.LaneWidth, Player.transform.position.x, 2);
    }

    [Fact]
    public void ThePlayerDropsFromSixLandsAndSpeedsUp()
    {
        Play.Menu();
        Play.Do("tap PlayButton");
        // Steps 0.02 s until the game scene loads, so the player is caught above y 5 before
        // landing.
        while (Application.loadedLevelName != "game")
        {
            Play.Do("wait 0.02");
        }
        Assert.True(Player.transform.position.y > 5);
        // Within a second the player lands at y 0, and 2 s later runs at the starting speed for
        // the difficulty level.
        Play.Do("wait 1");
        Assert.True(Player.isGrounded);
        Assert.Equal(0, Player.transform.position.y, 2);
        Play.Do("wait 2");
        Assert.Equal(Player.initSpeed[UserData.difficultyLevel], Player.speed, 1);
    }

    [Fact]
    public void InputIsNotTakenBeforeLanding()
    {
        Play.Menu();
        Play.Do("tap PlayButton");
        while (Application.loadedLevelName != "game")
        {
            Play.Do("wait 0.02");
        }
        // Keys pressed 0.1 s after the scene loads, while the player is still falling, are
        // dropped: the lane stays 1 and no jump is counted. After landing, the same key works.
        Play.Do("wait 0.1", "key LeftArrow", "key UpArrow", "wait 1");
        Assert.Equal(1, Player.currentSpline);
        Assert.Equal(0, Counted(Achievement.EAchivmentType.Jump));
        Play.Do("key LeftArrow", "wait 0.5");
        Assert.Equal(0, Player.currentSpline);
    }

    [Fact]
    public void TenPointsAUnitOnTheHudAndTheSpeedRampsEveryBoostTime()
    {
        Play.Game();
        // A 0.1 s boost timer makes one speed-up happen inside the 2 s wait.
        GameManager.Instance.PlayerSpeedUp._boostTimer = 0.1f;
        float z = Player.transform.position.z;
        int score = Hud.Score;
        string screen = Play.Do("wait 2");
        float run = Player.transform.position.z - z;
        // The score rises ten per whole unit run, plus at most ten for the fraction: for example,
        // 23.4 units allow a rise of 230 to 240.
        Assert.InRange(Hud.Score - score, 10 * (int)run, 10 * (int)run + 10);
        Assert.Contains("Score: " + Hud.Score, screen);
        // The expected speed is the starting speed plus one BoostFactor step for the difficulty
        // level.
        float boost = GameManager.Instance.PlayerSpeedUp.BoostFactor[UserData.difficultyLevel];
        Assert.Equal(Player.initSpeed[UserData.difficultyLevel] + boost, Player.speed, 1);
    }

    [Fact]
    public void ArrowsJumpChangeLaneInTheAirAndRollWithTheHalfCollider()
    {
        Play.Game();
        // 0.2 s after Up the player is above y 0.3. A right move in the air and then Down roll the
        // player with the collider height at 0.9.
        Play.Do("key UpArrow", "wait 0.2");
        Assert.True(Player.transform.position.y > 0.3f);
        Play.Do("key RightArrow", "wait 0.3", "key DownArrow");
        Assert.Equal(0.9f, Player.GetComponent<CapsuleCollider>().height);
        // After landing: lane 2 at x +LaneWidth, the collider back to 1.7, and one count each for
        // jump, air lane change and roll from air.
        Play.Do("wait 1.2");
        Assert.Equal(2, Player.currentSpline);
        Assert.Equal(GameScene.LaneWidth, Player.transform.position.x, 2);
        Assert.Equal(0, Player.transform.position.y, 2);
        Assert.Equal(1.7f, Player.GetComponent<CapsuleCollider>().height);
        Assert.Equal(1, Counted(Achievement.EAchivmentType.Jump));
        Assert.Equal(1, Counted(Achievement.EAchivmentType.AirChangeLine));
        Assert.Equal(1, Counted(Achievement.EAchivmentType.RollFromAir));
    }

    [Fact]
    public void ALaneChangePastTheOuterLaneCostsALife()
    {
        Play.Game();
        // The second left press from lane 0 has no lane to go to, so the player stays in lane 0
        // and loses one life without dying.
        string screen = Play.Do("key LeftArrow", "wait 0.5", "key LeftArrow", "wait 0.3");
        Assert.Equal(0, Player.currentSpline);
        Assert.Contains("Lives: 1", screen);
        Assert.False(Player.IsDead);
    }

    [Fact]
    public void AnActionAskedWhileAnotherRunsIsDoneWhenItEnds()
    {
        Play.Game();
        // Right, pressed during the left move, is held until that move ends: lane 0 at 0.3 s, then
        // back in lane 1 by 0.8 s.
        Play.Do("key LeftArrow", "key RightArrow", "wait 0.3");
        Assert.Equal(0, Player.currentSpline);
        Play.Do("wait 0.5");
        Assert.Equal(1, Player.currentSpline);
        // A second Up pressed mid-jump counts only after the first jump ends.
        Play.Do("key UpArrow", "wait 0.2", "key UpArrow", "wait 0.3");
        Assert.Equal(1, Counted(Achievement.EAchivmentType.Jump));
        Play.Do("wait 1");
        Assert.Equal(2, Counted(Achievement.EAchivmentType.Jump));
    }

    [Fact]
    public void WithTheJetpackTierInUseASecondJumpInTheAirFiresIt()
    {
        Play.Menu();
        // After Buy1 and Use1, the first run has no jetpack; tapping Use1 once more before the
        // second run equips it.
        UserData.coins = 1000;
        Play.Do("tap UpgradesButton", "wait 2", "tap JetpackBuy1", "tap JetpackUse1", "tap BackButton_upgrades", "wait 2", "tap PlayButton", "wait 3");
        Assert.False(Player.isJetPack);
        Assert.False(CharacterManager.Instance.JetPackTool.gameObject.activeInHierarchy);
        // LoadMenu ends the run, and the summary's back button returns to the root page.
        GameManager.LoadMenu();
        Play.Do("wait 2", "tap BackButton_summary_screen", "wait 2", "tap UpgradesButton", "wait 2", "tap JetpackUse1", "tap BackButton_upgrades", "wait 2", "tap PlayButton", "wait 3");
        Assert.True(CharacterManager.Instance.JetPackTool.gameObject.activeInHierarchy);
        // A second Up while in the air plays the jetpack clip and turns on its particles.
        Play.Do("key UpArrow", "wait 0.2", "key UpArrow");
        Assert.True(Player.charmgr.Animations.IsPlaying(AnimationType.JetPack));
        Assert.True(CharacterManager.Instance.jetPackParticle[0].gameObject.activeSelf);
        // With animations off, the model alone takes the jetpack tilt; the run keeps the box's pose.
        GameManager.LoadMenu();
        // Re-registers scene 2 so that the next game scene is built with animations disabled.
        Engine.RegisterScene(2, "game", () => { GameScene.Build(); WorldManager.Instance.DisableAnimations = true; });
        Play.Do("wait 2", "tap BackButton_summary_screen", "wait 2", "tap PlayButton", "wait 3");
        // The model tilts 50 degrees.
        Assert.Equal(50, Quaternion.Angle(Quaternion.identity, Player.CharacterModel.localRotation), 0);
        Assert.Equal(0, Quaternion.Angle(Quaternion.identity, Player.CharacterModelBox.localRotation), 0);
    }

    [Fact]
    public void SegmentsAreLaidAheadAndPassedWithoutAJump()
    {
        Play.Game();
        float z = Player.transform.position.z;
        // Sampled every 0.02 s for 6 s. Each step must advance between 0.01 and 0.1 units, so
        // moving onto a new segment never jumps the player.
        for (int i = 0; i < 300; i++)
        {
            Play.Do("wait 0.02");
            Assert.InRange(Player.transform.position.z - z, 0.01f, 0.1f);
            z = Player.transform.position.z;
        }
        // After 6 s the current node sits at z 30, and five segment objects exist.
        Assert.Equal(new Vector3(0, 0, 30), WorldManager.Instance.currentNode.Position);
        Assert.Equal(5, Object.FindObjectsOfType(typeof(GameObject)).Count(g => g.name.StartsWith("Segment")));
    }

    [Fact]
    public void TheCameraFollowsABoostTriggerSpeedsUpAndTheWorldBends()
    {
        Play.Game();
        // The ground material's _QOffset is saved, to show later that the bend changes.
        Material bent = GameObject.Find("Ground").renderer.sharedMaterial;
        Vector4 curve = bent.GetVector("_QOffset");
        Ahead("BoostTrigger", 0, 1);
        Play.Do("wait 2");
        // The boost trigger raises the camera's speed level to 1 and boostSpeed above 0.3, with
        // the camera 3.5 to 4.5 units behind the player.
        Assert.Equal(1, Camera.main.GetComponent<SmoothFollow>().SpeedLevel);
        Assert.True(Player.boostSpeed > 0.3f);
        Transform camera = Camera.main.transform;
        Assert.InRange(Player.transform.position.z - camera.position.z, 3.5f, 4.5f);
        Assert.NotEqual(curve, bent.GetVector("_QOffset"));
        // The sky stays 100 units ahead along the camera's forward axis, and the camera sits at
        // height 2.5.
        Assert.Equal(camera.position + camera.forward * 100, GameObject.Find("Sky").transform.position);
        Assert.NotNull(Shader.GetGlobalTexture("_ClipTexture"));
        Assert.Equal(2.5f, camera.position.y, 2);
        // A barrier hit shakes the camera: the largest height change over 25 frames of 0.02 s must
        // exceed 0.05.
        Ahead("Barrier", 0, 1);
        float shake = 0;
        for (int i = 0; i < 25; i++)
        {
            Play.Do("wait 0.02");
            shake = Mathf.Max(shake, Mathf.Abs(camera.position.y - 2.5f));
        }
        Assert.True(shake > 0.05f);
    }

    [Fact]
    public void TheCharacterChosenInTheMenuRunsAndRailsPlayTheirClips()
    {
        Play.Menu();
        // Next picks the second character before play. The game then clones the chosen prefab and
        // hides the default Robo model.
        Play.Do("tap CharactersButton", "wait 2", "tap NextCharacter", "wait 1", "tap BackButton_characters", "wait 2", "tap PlayButton", "wait 3");
        GameObject chosen = CharacterManager.Instance.chosenCharacter;
        Assert.Equal(MenuCharacters.chosenPrefab.name + "(Clone)", chosen.name);
        Assert.False(GameObject.Find("Model").transform.FindChild("Robo").gameObject.activeSelf);
        // The left trail's parent is among the chosen character's transforms.
        Assert.Contains(CharacterManager.Instance.TrailLeft.transform.parent, chosen.GetComponentsInChildren<Transform>());
        // Running into the rail trigger starts the start-rail clip; lifting the trigger 50 units
        // away plays the stop-rail clip.
        GameObject rail = Ahead("AnimationTrigger", 0, 1);
        Play.Do("wait 0.5");
        Assert.True(Player.charmgr.Animations.IsPlaying(AnimationType.StartRail));
        rail.transform.position += Vector3.up * 50;
        Play.Do("wait 0.1");
        Assert.True(Player.charmgr.Animations.IsPlaying(AnimationType.StopRail));
    }

    [Fact]
    public void OffTheTrackALaneKeyCorrectsOntoTheDangerZonesLane()
    {
        Play.Game();
        // The GameTrigger takes the player off the track, and the danger zone 2 units ahead is in
        // place before the key press.
        Ahead("GameTrigger", 0, 1);
        Ahead("DangerZone2", 0, 2);
        Play.Do("wait 1");
        Assert.True(Player.collisions.IsOffTrack);
        // A left press then lands in lane 2 at +LaneWidth, back on the track.
        Play.Do("key LeftArrow", "wait 1");
        Assert.Equal(2, Player.currentSpline);
        Assert.False(Player.collisions.IsOffTrack);
        Assert.Equal(GameScene.LaneWidth, Player.transform.position.x, 2);
    }

    [Fact]
    public void OffTheTrackThePlayerRunsOnIntoTheNextSegmentWithoutAJump()
    {
        Play.Game();
        Ahead("GameTrigger", 0, 1);
        MapNode first = WorldManager.Instance.currentNode;
        float z = Player.transform.position.z, jump = 0;
        // Over 400 frames the largest per-frame z advance must stay under 0.5 while the current
        // node changes.
        for (int i = 0; i < 400; i++)
        {
            Engine.Step();
            jump = Mathf.Max(jump, Player.transform.position.z - z);
            z = Player.transform.position.z;
        }
        Assert.True(Player.collisions.IsOffTrack);
        Assert.NotSame(first, WorldManager.Instance.currentNode);
        Assert.True(jump < 0.5f, "jumped " + jump);
    }

    [Fact]
    public void AJumpFromARaisedRailCountsADoubleJump()
    {
        Play.Game();
        // On a rail 0.5 units ahead the player rides at y 0.5, and a jump from there counts as a
        // double jump.
        Ahead("Rail", 0, 0.5f);
        Play.Do("wait 0.5");
        Assert.Equal(0.5f, Player.transform.position.y, 1);
        Play.Do("key UpArrow", "wait 0.1");
        Assert.Equal(1, Counted(Achievement.EAchivmentType.DoubleJump));
    }

    [Fact]
    public void InsideASplineBlockerLanesDoNotChange()
    {
        Play.Game();
        Ahead("SplineBlocker", 0, 0.5f);
        // Inside the blocker, left does nothing; 2 s later, past the blocker, left moves to lane
        // 0.
        Play.Do("wait 0.5", "key LeftArrow", "wait 0.5");
        Assert.Equal(1, Player.currentSpline);
        Play.Do("wait 2", "key LeftArrow", "wait 0.5");
        Assert.Equal(0, Player.currentSpline);
    }

    [Fact]
    public void CountDownShowsThreeTwoOneGoAndStartGameGoAlone()
    {
        Play.Game();
        CountDown count = Play.Find<CountDown>("CountDown");
        // No label for the first 0.5 s, then 3, 2, 1 and GO!!! at one-second steps, with the label
        // scaled above 1.3 while it shows 3.
        count.OnStartCountDown();
        Assert.DoesNotContain("CountDown:", Play.Do("wait 0.5"));
        Assert.Contains("CountDown: 3", Play.Do("wait 1"));
        Assert.True(count.transform.localScale.x > 1.3f);
        Assert.Contains("CountDown: 2", Play.Do("wait 1"));
        Assert.Contains("CountDown: 1", Play.Do("wait 1"));
        Assert.Contains("CountDown: GO!!!", Play.Do("wait 1"));
        Assert.DoesNotContain("CountDown:", Play.Do("wait 1"));
        // With DEBUG_StartGame set, only GO!!! shows, and it is cleared within a second.
        count.DEBUG_StartGame = true;
        Assert.Contains("CountDown: GO!!!", Play.Do("wait 0.5"));
        Assert.DoesNotContain("CountDown:", Play.Do("wait 1"));
    }

    [Fact]
    public void UpgradesSetLivesDoublePointsShieldsAndBonusTime()
    {
        Play.Menu();
        // Energy 2 gives 4 lives and three shields give a counter of 3. Multiplier 2 gives an 8 s
        // double-points timer and bonus level 2 a 9 s magnet timer, against 5 and 6 at level 0.
        UserData.upgradeLevel_energy = 2;
        UserData.upgradeLevel_multiplier = 2;
        UserData.upgradeLevel_immortal = 3;
        UserData.upgradeLevel_bonusLevel = 2;
        string screen = Play.Do("tap PlayButton", "wait 3");
        Assert.Contains("Lives: 4", screen);
        Assert.Contains("ImmortalCounter: 3", screen);
        Ahead("DoublePointsPowerUp", 0, 1);
        Ahead("CollectAllPowerUp", 0, 2);
        screen = Play.Do("wait 0.8");
        Assert.Contains("DoublePointsTimer: 8", screen);
        Assert.Contains("BonusTimer: 9", screen);
    }
}
