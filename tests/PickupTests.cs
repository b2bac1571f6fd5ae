/*
 * Checks coins, power-ups, obstacles and death in a running game by placing copies of scene
 * objects ahead of the player through RunTests.Ahead and advancing time with Play.Do. Results are
 * read from the screen text (the Coins, Lives and timer labels), from per-game achievement counts,
 * and from singletons such as CharacterManager, Hud and UserData. Some tests start from the menu
 * so that upgrade levels can be set in UserData before tapping play, since those levels set stocks
 * such as shields and revive diamonds.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Pickups, power-ups, obstacles and death, run into on the track.
/// </summary>
public class PickupTests
{
    static PlayerMove Player
    {
        get { return PlayerMove.Instance; }
    }

    /// <summary>
    /// x is a world position; dz is counted from the player's z at the moment of the call.
    /// </summary>
    static GameObject Ahead(string name, float x, float dz)
    {
        return RunTests.Ahead(name, x, dz);
    }

    [Fact]
    public void CoinsArePlacedAndCountedWithTheSoundRisingOnQuickPickups()
    {
        Play.Game();
        // The first segment's own layout holds eight coin clones.
        Transform segment = GameObject.Find("Segment1(Clone)").transform;
        Assert.Equal(8, segment.GetComponentsInChildren<Transform>().Count(t => t.name == "Item(Clone)"));
        // Three coins 0.3 apart, starting 1 unit ahead, are picked up in quick succession.
        for (int i = 0; i < 3; i++)
        {
            Ahead("Item", 0, 1 + 0.3f * i);
        }
        string screen = Play.Do("wait 0.6");
        Assert.Contains("Coins: 3", screen);
        Assert.Equal(3, RunTests.Counted(Achievement.EAchivmentType.Coins));
        // After the three quick pickups, the coin sound's pitch reads 1.1.
        AudioSource sound = Audio.Instance.CoinSound;
        Assert.True(sound.isPlaying);
        Assert.Equal(1.1f, sound.pitch, 2);
        // A slower pickup plays at the base pitch again.
        Ahead("Item", 0, 3);
        Assert.Contains("Coins: 4", Play.Do("wait 1"));
        Assert.Equal(0.7f, sound.pitch, 2);
    }

    [Fact]
    public void ACoinAtTheSamePlaceAsTheLastIsNotCountedAgain()
    {
        Play.Game();
        // Two copies at the same spot add only one coin.
        Ahead("Item", 0, 1);
        Ahead("Item", 0, 1);
        Assert.Contains("Coins: 1", Play.Do("wait 0.8"));
    }

    [Fact]
    public void DoublePointsCountTwiceWithATimerAndASecondPickupRestartsIt()
    {
        Play.Game();
        // The power-up shows a 5 s timer, which reads 3 two seconds later.
        Ahead("DoublePointsPowerUp", 0, 0.5f);
        Assert.Contains("DoublePointsTimer: 5", Play.Do("wait 0.5"));
        int score = Hud.Score;
        Assert.Contains("DoublePointsTimer: 3", Play.Do("wait 2"));
        // Points earned under the multiplier come in steps of 20, twice the ten points per unit
        // checked in RunTests.
        Assert.True(Hud.Score > score && (Hud.Score - score) % 20 == 0);
        // A second pickup resets the timer to 5 rather than adding to it. Once that time runs out,
        // the label is gone and the multiplier is back to 1.
        Ahead("DoublePointsPowerUp", 0, 0.5f);
        Assert.Contains("DoublePointsTimer: 5", Play.Do("wait 0.4"));
        Assert.DoesNotContain("DoublePointsTimer", Play.Do("wait 5"));
        Assert.Equal(1, GameManager.Instance.PointMultiplier);
    }

    [Fact]
    public void AMagnetTakesTheCoinsOfTheOtherLanesWhileItRunsWithATimerAndASecondIsIgnored()
    {
        Play.Game();
        // Clears the row counter and removes the placed coins, so only the three added coins can
        // be counted.
        CollectableManager.Instance.CoinsInRow = 0;
        foreach (GameObject placed in Object.FindObjectsOfType(typeof(GameObject)).Cast<GameObject>().Where(g => g.name == "Item(Clone)"))
        {
            Object.Destroy(placed);
        }
        GameObject magnet = CharacterManager.Instance.Magnet;
        // The pickup shows a 6 s timer and activates the magnet object.
        Ahead("CollectAllPowerUp", 0, 0.5f);
        Assert.Contains("BonusTimer: 6", Play.Do("wait 0.5"));
        Assert.True(magnet.activeSelf);
        // One coin in each lane (x -LaneWidth, 0 and +LaneWidth), 5 to 7 units ahead; all three
        // are collected from the centre lane.
        for (int i = 0; i < 3; i++)
        {
            Ahead("Item", GameScene.LaneWidth * (i - 1), 5 + i);
        }
        // A second magnet picked up while the first runs leaves the timer counting down: 6 at 0.5
        // s, then 4 after 2.5 s more.
        Ahead("CollectAllPowerUp", 0, 0.5f);
        string screen = Play.Do("wait 2.5");
        Assert.Contains("BonusTimer: 4", screen);
        Assert.Contains("Coins: 3", screen);
        // After the time ends the magnet is off, and a coin in the right lane stays uncollected.
        Assert.DoesNotContain("BonusTimer", Play.Do("wait 3.2"));
        Assert.False(magnet.activeSelf);
        GameObject missed = Ahead("Item", GameScene.LaneWidth, 3);
        Assert.Contains("Coins: 3", Play.Do("wait 1"));
        // Unity overloads != for objects, so a destroyed coin would compare as null here.
        Assert.True(missed != null);
    }

    [Fact]
    public void ALifeAddsOneUpToMaxLife()
    {
        Play.Game();
        // A barrier hit drops the starting 2 lives to 1.
        Ahead("Barrier", 0, 1);
        Assert.Contains("Lives: 1", Play.Do("wait 1"));
        // A life pickup brings the count back to 2 and shows Heart1. A second pickup at the
        // maximum changes nothing and spawns no extra heart.
        Ahead("Life", 0, 0.5f);
        Assert.Contains("Lives: 2", Play.Do("wait 0.5"));
        Assert.True(GameObject.Find("Heart1").activeSelf);
        Ahead("Life", 0, 0.5f);
        Assert.Contains("Lives: 2", Play.Do("wait 0.5"));
        Assert.Equal(2, CharacterManager.Instance.Life);
        Assert.Null(GameObject.Find("Heart(Clone)"));
    }

    [Fact]
    public void AShieldTapUsesOneFromTheStockAndTurnsAFatalHitIntoARespawn()
    {
        Play.Menu();
        // Sets two shields in stock before play, so the run starts with them.
        UserData.upgradeLevel_immortal = 2;
        Play.Do("tap PlayButton", "wait 3");
        // A trigger zone between the camera and the HUD does not take the tap.
        Ahead("DangerZone1", 0, Camera.main.transform.position.z + 1.5f - Player.transform.position.z);
        // The tap uses one shield: both the counter and the stored level drop to 1, and a 10 s
        // immortality timer starts.
        string screen = Play.Do("tap ImmortalButton");
        Assert.Contains("ImmortalCounter: 1", screen);
        Assert.Contains("ImmortalityTimer: 10", screen);
        Assert.Equal(1, UserData.upgradeLevel_immortal);
        // Two coins and then a wall. The hit ends immortality and becomes a respawn instead of a
        // death.
        Ahead("Item", 0, 0.5f);
        Ahead("Item", 0, 0.7f);
        Ahead("Wall", 0, 1);
        Play.Do("wait 1.5");
        Assert.False(Player.IsDead);
        Assert.False(Player.IsImmortal);
        // Tapping again spends the last shield, and the button is gone at zero.
        Assert.Contains("scene: game", Play.Do("tap ImmortalButton", "wait 1"));
        Assert.Null(GameObject.Find("ImmortalButton"));
        Assert.Equal(0, UserData.upgradeLevel_immortal);
        // Back on the segment after the respawn, the player passes the taken coins' place again.
        Assert.Contains("Coins: 2", Play.Do("wait 2"));
    }

    [Fact]
    public void WithNoShieldsThereIsNoButton()
    {
        Play.Game();
        // With no stock the button object does not exist, and the tap command reports the missing
        // name.
        Assert.Contains("nothing named ImmortalButton", Play.Do("tap ImmortalButton"));
        Assert.False(Player.IsImmortal);
    }

    [Fact]
    public void APartialHitCostsALifeAndAManholeIsDeathThenTheMenuWithTheRunsCoins()
    {
        Play.Game();
        // A coin and then a barrier: the barrier costs a life and plays the half-collision clip.
        Ahead("Item", 0, 0.5f);
        Ahead("Barrier", 0, 1.5f);
        Assert.Contains("Lives: 1", Play.Do("wait 1"));
        Assert.True(Player.charmgr.Animations.IsPlaying(AnimationType.HalfCollision));
        Assert.False(Player.IsDead);
        // A manhole on the last life kills the player, with the front-collision clip and the model
        // turned 90 degrees.
        Ahead("ManHole", 0, 1);
        string screen = Play.Do("wait 0.8");
        Assert.True(Player.IsDead);
        Assert.Contains("Lives: 0", screen);
        Assert.True(Player.charmgr.Animations.IsPlaying(AnimationType.FrontCollision));
        Assert.Equal(90, Quaternion.Angle(Quaternion.identity, Player.CharacterModel.localRotation), 0);
        // The score at death becomes racePoints, and the run's single coin is added to the
        // profile's total of 0.
        int score = Hud.Score;
        screen = Play.Do("wait 2");
        Assert.Contains("Title_summary_screen", screen);
        Assert.Equal(1, UserData.coins);
        Assert.Equal(1, UserData.raceCoins);
        Assert.Equal(score, UserData.racePoints);
    }

    [Fact]
    public void ThePartialHitOnTheLastLifeIsDeath()
    {
        Play.Game();
        // Two barriers 2 units apart: the first takes one life and the second, hit on the last
        // life, kills.
        Ahead("Barrier", 0, 1);
        Ahead("Barrier", 0, 3);
        Play.Do("wait 1.5");
        Assert.True(Player.IsDead);
    }

    [Fact]
    public void ATowersBulletIsAFullHitAndRestartsTheShot()
    {
        Play.Game();
        // A tower one lane right and 8 units ahead: its animation is playing by 2.2 s and its shot
        // has killed the player by 3.2 s.
        GameObject tower = Ahead("Tower", GameScene.LaneWidth, 8);
        Play.Do("wait 2.2");
        Assert.True(tower.animation.isPlaying);
        Assert.False(Player.IsDead);
        Play.Do("wait 1");
        Assert.True(Player.IsDead);
        // After the hit, the bullet's collider and renderer are off and its explosion plays.
        GameObject bullet = tower.transform.FindChild("bullets").gameObject;
        Assert.False(bullet.collider.enabled);
        Assert.False(bullet.renderer.enabled);
        Assert.True(bullet.GetComponent<BulletController>().explosion.isPlaying);
    }

    [Fact]
    public void AMovingObstacleShowsByChanceAndRushesToItsEndTimedToThePlayer()
    {
        Play.Game();
        // Two copies at the same place: spawnProbability 0 keeps one cart hidden and 1 shows the
        // other.
        GameObject never = Ahead("MovingObstacle", -GameScene.LaneWidth, 25);
        never.GetComponent<MovingObstacle>().spawnProbability = 0;
        GameObject mover = Ahead("MovingObstacle", -GameScene.LaneWidth, 25);
        mover.GetComponent<MovingObstacle>().spawnProbability = 1;
        Transform cart = mover.transform.FindChild("Cart");
        Transform end = mover.transform.FindChild("EndPoint");
        Play.Do("wait 0.5");
        Assert.False(never.transform.FindChild("Cart").gameObject.activeSelf);
        Assert.Equal(mover.transform.position.z, cart.position.z, 1);
        // Steps 0.02 s until the player's spline target passes the end point. By then the cart is
        // within 1.5 units past its end, at local height 0.75.
        while (Player.movableTargetOnSpline.z < end.position.z)
        {
            Play.Do("wait 0.02");
        }
        Assert.InRange(cart.position.z - end.position.z, 0, 1.5f);
        Assert.Equal(0.75f, cart.localPosition.y, 2);
        // A cart hit on its way rolls again at its reset, here to stay away.
        MovingObstacle hit = Ahead("MovingObstacle", -GameScene.LaneWidth, 25).GetComponent<MovingObstacle>();
        hit.spawnProbability = 1;
        // Waits until the cart is shown, then sets the probability to 0 and marks the cart hit, so
        // the roll at reset keeps it hidden.
        while (!hit.IsEnabled)
        {
            Play.Do("wait 0.02");
        }
        hit.spawnProbability = 0;
        hit.IsHit = true;
        Play.Do("wait " + (hit.resetTime + 0.1f));
        Assert.False(hit.transform.FindChild("Cart").gameObject.activeSelf);
    }

    [Fact]
    public void TheDeathPanelOffersARevive()
    {
        Play.Menu();
        // One revive diamond in stock.
        UserData.upgradeLevel_diamonds = 1;
        Play.Do("tap PlayButton", "wait 3");
        DeathCounter panel = Play.Find<DeathCounter>("DeathPanel");
        // Shown with false, the panel offers the diamond with a countdown reading 9 after 2.5 s,
        // and rests at showOffset.
        panel.OnShow(false);
        string screen = Play.Do("wait 2.5");
        Assert.Contains("DeathInfo1: Use Revive Diamond?", screen);
        Assert.Contains("ReviveDiamonds: 1", screen);
        Assert.Contains("DeathCountdown: 9", screen);
        Assert.Equal(panel.showOffset, panel.transform.localPosition.y, 2);
        // OnHide moves the panel to hideOffset without waiting.
        panel.OnHide();
        Assert.Equal(panel.hideOffset, panel.transform.localPosition.y, 2);
        Ahead("Wall", 0, 1);
        Play.Do("wait 0.6");
        Assert.True(Player.IsDead);
        // Hud.Revive spends the diamond, and within 2 s the player is alive and running again.
        Hud.Revive();
        Assert.Equal(0, UserData.upgradeLevel_diamonds);
        Assert.Contains("scene: game", Play.Do("wait 2"));
        Assert.False(Player.IsDead);
        Assert.True(Player.speed > 0);
    }

    [Fact]
    public void WithoutDiamondsThePanelAsksToGetThemAndGoesToTheMenuAtZero()
    {
        Play.Game();
        DeathCounter panel = Play.Find<DeathCounter>("DeathPanel");
        // A 1 s count, so the run ends soon once the panel starts counting down.
        panel.CountTime = 1;
        // Hidden while it still slides in, it stays hidden and counts nothing down.
        panel.OnShow(true);
        Play.Do("wait 1");
        panel.OnHide();
        Assert.Contains("scene: game", Play.Do("wait 3"));
        Assert.Equal(panel.hideOffset, panel.transform.localPosition.y, 2);
        // Shown again and left alone, the panel asks for diamonds, shows no diamond count, and
        // opens the summary once the count reaches zero.
        panel.OnShow(true);
        string screen = Play.Do("wait 2.5");
        Assert.Contains("DeathInfo1: Get diamonds for revive!", screen);
        Assert.DoesNotContain("ReviveDiamonds", screen);
        Assert.Contains("Title_summary_screen", Play.Do("wait 1.5"));
    }
}
