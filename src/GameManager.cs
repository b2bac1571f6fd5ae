/*
 * Runs the flow of a level: it derives the bonus-level duration from the upgrade level, raises
 * player speed in steps, counts down the bonus level, and moves the player into and out of it
 * behind camera fades. Entering, leaving and respawning each start a fade; then WaitForPrepare
 * calls PrepareLevel, which sets IsBonusLevel, switches the world and camera, returns control and
 * fades back in. After that, WaitForRun calls RunLevel to turn collisions back on.
 * CharacterManager reads the static IsBonusLevel to pause its power-up timers. On destroy, the
 * run's coins and score are moved into UserData and saved.
 */
using UnityEngine;
using System.Collections;

public class GameManager : SingletonBehaviour<GameManager>
{
    /// <summary>
    /// Static, so it outlives the scene; Awake clears it for each new run.
    /// </summary>
    public static bool IsBonusLevel = false;

    public int PointMultiplier = 1;

    public float BonusLevelTimePerLevel = 1.5f;
    /// <summary>
    /// Overwritten in Awake; CharacterManager also uses it as the magnet duration.
    /// </summary>
    public float BonusLevelTime = 10;
    public float BonusLevelBaseTime = 6;

    private PlayerMove _playerMovment;
    private CharacterManager _playerManager;
    private WorldManager _world;
    public SpeedUp PlayerSpeedUp;
    private float _bonusLevelTimer;
    
    private float NormalFarClipPlane;

    private void Awake()
    {
       
        IsBonusLevel = false;
        // Example: 6 + 1.5 × bonus-level upgrade 2 = 9 seconds.
        BonusLevelTime = BonusLevelBaseTime + BonusLevelTimePerLevel * UserData.upgradeLevel_bonusLevel;
    }

    // Use this for initialization
    void Start()
    {
        UserData.firstTime = false;
        _playerMovment = PlayerMove.Instance;
        _playerManager = CharacterManager.Instance;
        _world = WorldManager.Instance;
        NormalFarClipPlane = Camera.main.farClipPlane;

        // The first boost comes only after a full BosstTime of running.
        PlayerSpeedUp._boostTimer = PlayerSpeedUp.BosstTime;
    }


    private void Update()
    {
        UpdateSpeed();
        if (_bonusLevelTimer > 0)
        {
            _bonusLevelTimer -= Time.deltaTime;


            if (_bonusLevelTimer <= 0)
            {
                // The timer crosses zero only once, so the bonus level is closed a single time.
                _world.CloseBonusLevel();
                Hud.RemovePowerUp(CollectableManager.PowerUpType.BonusLevel);
            }
            else
            {
                Hud.SetTimer(CollectableManager.PowerUpType.BonusLevel, _bonusLevelTimer);
            }
        }

        if (_playerMovment.IsDead && IsBonusLevel)
        {
            Debug.Log("lol");
        }
    }

    void OnDestroy()
    {
        Debug.Log("Coins:" + Hud.Coins);
        // The run's coins are added to the saved total, and raceCoins and racePoints keep this
        // run's values. The Hud counters are zeroed afterwards because they are static and would
        // carry over.
        UserData.coins += Hud.Coins;
        UserData.raceCoins = Hud.Coins;
        UserData.racePoints = Hud.Score;

        Hud.Score = 0;
        Hud.Coins = 0;

        UserData.Save();
    }

    /// <summary>
    /// While the player is stopped or in a bonus level, the boost countdown restarts. Otherwise,
    /// every BosstTime seconds, speed ramps over SpeedUpTime from the captured CurrentSpeed to
    /// CurrentSpeed + BoostFactor[difficulty]. Example: at speed 10 and difficulty 1 the target is
    /// 10.2, and halfway through the ramp speed is 10.1.
    /// </summary>
    private void UpdateSpeed()
    {
        if (_playerMovment.speed == 0 || IsBonusLevel)
        {
            PlayerSpeedUp._boostTimer = PlayerSpeedUp.BosstTime;
            PlayerSpeedUp._speedUpTimer = 0;
            return;
        }

        PlayerSpeedUp._boostTimer -= Time.deltaTime;
        if (PlayerSpeedUp._boostTimer <= 0)
        {
            PlayerSpeedUp._speedUpTimer = PlayerSpeedUp.SpeedUpTime;
            PlayerSpeedUp._boostTimer = PlayerSpeedUp.BosstTime;
            PlayerSpeedUp.CurrentSpeed = _playerMovment.speed;
        }

        if (PlayerSpeedUp._speedUpTimer > 0)
        {
            PlayerSpeedUp._speedUpTimer -= Time.deltaTime;
            // Rises from 0 to 1 as the timer runs down; on the last frame it can pass 1, but
            // Mathf.Lerp clamps it.
            float normalizedTime = 1 - PlayerSpeedUp._speedUpTimer / PlayerSpeedUp.SpeedUpTime;
						
			_playerMovment.speed = Mathf.Lerp(PlayerSpeedUp.CurrentSpeed, PlayerSpeedUp.CurrentSpeed+ PlayerSpeedUp.BoostFactor[UserData.difficultyLevel], normalizedTime);
        }
    }

    /// <summary>
    /// Ignored once the player is dead. Control and colliders are turned off, the player rises and
    /// jumps, and the screen fades to black over 0.5 s. The bonus level is prepared 0.6 s later
    /// with a 1 s fade in.
    /// </summary>
    public void OnBonusLevelEnter()
    {
        if (_playerMovment.IsDead)
            return;

        _playerMovment.ControllEnabled = false;
        PlayerMove.Instance.enabled = false;
        PlayerMove.Instance.SetColliders(false);
        CharacterManager.Instance.MovePlayerUp();
        PlayerMove.Instance.charmgr.Animations.Play(AnimationType.Jump, false, null, 0);
        CameraFade.StartAlphaFade(Color.black, false, .5f, 0.1f);
        StartCoroutine(WaitForPrepare(0.6f, true, 1f, Color.black));
    }

    public void OnBonusLevelExit()
    {
        _playerMovment.ControllEnabled = false;
        // Camera follow stays off until PrepareLevel turns it back on.
        Camera.main.GetComponent<SmoothFollow>().enabled = false;
        CameraFade.StartAlphaFade(Color.black, false, .5f, 0.1f);
        StartCoroutine(WaitForPrepare(0.6f, false, 1f, Color.black));
    }

    /// <summary>
    /// A white 0.25 s fade, after which PrepareLevel rebuilds a normal level 0.35 s later.
    /// </summary>
    public void Respawn()
    {
        PlayerMove.Instance.enabled = false;
        _playerManager.Animations.Animations.Stop();
        _playerManager.Animations.ChangeEnabled = false;
        CameraFade.StartAlphaFade(Color.white, false, .25f, 0.1f);
        StartCoroutine(WaitForPrepare(0.35f, false, .25f, Color.white));
    }

    private void PrepareLevel(bool bonusLevel, float fadeTime, Color color)
    {
        CharacterManager.Instance.StopPlayerUp();
        // Records whether the player is leaving a bonus level; OnNormalLevel and the particle
        // check below both depend on this earlier state.
        bool canSavePlayerPosition = IsBonusLevel;
        IsBonusLevel = bonusLevel;
        Camera.main.GetComponent<SmoothFollow>().enabled = true;
        if (IsBonusLevel)
        {
            _bonusLevelTimer = BonusLevelTime;
            Camera.main.farClipPlane = 140;
            WorldManager.Instance.OnBonusLevel();
            // Shows the bonus-level Hud timer; AddPowerUp skips this when the magnet already holds
            // that slot.
            CharacterManager.Instance.AddPowerUp(CollectableManager.PowerUpType.BonusLevel);
            CharacterManager.Instance.HideTool();
        }
        else
        {
            Camera.main.farClipPlane = NormalFarClipPlane;
            
            WorldManager.Instance.OnNormalLevel(canSavePlayerPosition);
            _playerMovment.Stop();
            CharacterManager.Instance.ShowTool();
        }

        if (PlayerMove.Instance.IsDead)
        {
            // The dead flag is cleared and the model is restored before the Hud counters are set.
            PlayerMove.Instance.IsDead = false;
            CharacterManager.Instance.ResetModel();
            Hud.Score = -10;
            Hud.AddPoints();
            Hud.Coins = -1;
            Hud.AddCoin();
        }

        // Collisions stay off and are cleared during the fade in, so nothing hits the player
        // before RunLevel.
        CharacterCollision.Instance.IsCollisionEnabled = false;
        PlayerMove.Instance.collisions.CleanCollisions();
        PlayerMove.Instance.enabled = true;
        _playerMovment.ControllEnabled = true;
        if (!canSavePlayerPosition)
        {
            PlayerMove.Instance.ImmportalParticles.Stop();
            PlayerMove.Instance.ImmportalParticles.gameObject.SetActiveRecursively(false);
        }
        CameraFade.StartAlphaFade(color, true, fadeTime, 0.1f);
        // Waits for the fade plus its 0.1 s delay before collisions return.
        StartCoroutine(WaitForRun(fadeTime + 0.1f));
    }

    private void RunLevel()
    {
        CharacterCollision.Instance.IsCollisionEnabled = true;
        // Movement colliders come back only in normal levels, since entering the bonus level
        // turned them off.
        if (!IsBonusLevel)
            _playerMovment.SetColliders(true);
        CameraFade.Die();
    }

    IEnumerator WaitForPrepare(float seconds, bool bonusLevel, float fadeTime, Color color)
    {
        yield return new WaitForSeconds(seconds);
        PrepareLevel(bonusLevel, fadeTime, color);
    }


    IEnumerator WaitForRun(float seconds)
    {
        yield return new WaitForSeconds(seconds);
        RunLevel();
    }

    public static void LoadMenu()
    {
		// The menu opens on its summary screen; Loader receives level 1 while the "loading" scene
		// is shown.
		MenuManager.startElement = "summary_screen";
		Loader.levelToLoad = 1;
        Application.LoadLevel("loading");
    }
}
