using System;
using UnityEngine;

/// <summary>
/// The run's heads-up display. Score and coins are static so they outlive the scene until
/// GameManager.OnDestroy has written them to the profile; every static call works without a Hud.
/// </summary>
public class Hud : SingletonBehaviour<Hud>
{
    public static int Score;
    public static int Coins;

    public TextMesh ScoreText;
    public TextMesh CoinsText;
    public TextMesh LivesText;
    public GameObject[] Hearts = new GameObject[0];
    /// <summary>
    /// One timer text per power-up, indexed by CollectableManager.PowerUpType; shown while it runs.
    /// </summary>
    public TextMesh[] PowerUpTimers = new TextMesh[0];
    public TextMesh ImmortalCounter;
    public GameObject ImmortalButton;

    private int lives;
    private int maxLives;

    void Awake()
    {
        foreach (TextMesh timer in PowerUpTimers)
        {
            if (timer != null)
            {
                timer.gameObject.active = false;
            }
        }
        Show();
    }

    public static void AddCoin()
    {
        Coins++;
        Refresh();
    }

    /// <summary>
    /// Adds 10 x the point multiplier. The Points achievements count every point above zero, so
    /// their round value is the run's score (the -10 reset of PrepareLevel counts nothing).
    /// </summary>
    public static void AddPoints()
    {
        int before = Score;
        Score += 10 * (GameManager.Instance != null ? GameManager.Instance.PointMultiplier : 1);
        ScoreScript scoreScript = ScoreScript.Instance;
        for (int i = Mathf.Max(before, 0); i < Score && scoreScript != null; i++)
        {
            scoreScript.OnAchivment(Achievement.EAchivmentType.Points, true);
        }
        Refresh();
    }

    public static void UpdatePlayerStats(bool died, int life, int maxLife)
    {
        if (Instance != null)
        {
            Instance.lives = life;
            Instance.maxLives = maxLife;
            Instance.Show();
        }
    }

    /// <summary>
    /// The picked-up copy of the heart is removed; the bar shows one heart more.
    /// </summary>
    public static void AddHeart(Transform heart, bool animate)
    {
        if (heart != null)
        {
            Destroy(heart.gameObject);
        }
        if (Instance != null)
        {
            Instance.lives = Mathf.Min(Instance.lives + 1, Instance.maxLives);
            Instance.Show();
        }
    }

    public static void RemoveHeart()
    {
        if (Instance != null)
        {
            Instance.lives = Mathf.Max(Instance.lives - 1, 0);
            Instance.Show();
        }
    }

    public static void RemoveHeartBar()
    {
        if (Instance != null)
        {
            UpdatePlayerStats(true, 0, Instance.maxLives);
        }
    }

    public static void ResetHeartBar()
    {
        if (Instance != null)
        {
            UpdatePlayerStats(false, Instance.maxLives, Instance.maxLives);
        }
    }

    public static void AddPowerUp(CollectableManager.PowerUpType type, float seconds)
    {
        if (Timer(type) != null)
        {
            Timer(type).gameObject.active = true;
        }
        SetTimer(type, seconds);
    }

    public static void SetTimer(CollectableManager.PowerUpType type, float seconds)
    {
        if (Timer(type) != null)
        {
            Timer(type).text = ((int)Math.Ceiling(seconds)).ToString();
        }
    }

    public static void RemovePowerUp(CollectableManager.PowerUpType type)
    {
        if (Timer(type) != null)
        {
            Timer(type).gameObject.active = false;
        }
    }

    public static void Revive()
    {
        PlayerMove.Instance.Revive();
    }

    private static TextMesh Timer(CollectableManager.PowerUpType type)
    {
        if (Instance == null || (int)type >= Instance.PowerUpTimers.Length)
        {
            return null;
        }
        return Instance.PowerUpTimers[(int)type];
    }

    private static void Refresh()
    {
        if (Instance != null)
        {
            Instance.Show();
        }
    }

    private void Show()
    {
        SetText(ScoreText, Score.ToString());
        SetText(CoinsText, Coins.ToString());
        SetText(LivesText, lives.ToString());
        for (int i = 0; i < Hearts.Length; i++)
        {
            Hearts[i].active = i < lives;
        }
    }

    private static void SetText(TextMesh textMesh, string text)
    {
        if (textMesh != null)
        {
            textMesh.text = text;
        }
    }
}
