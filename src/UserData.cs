using UnityEngine;

/// <summary>
/// The player's profile. Each value lives in PlayerPrefs as a string (as AchievementLibrary keeps
/// its own), read and written there on each use, so a Load never loses a change made since the last
/// Save; Save writes PlayerPrefs out and tells the listeners.
/// </summary>
public static class UserData
{
    public delegate void OnDataChangeDelegate();

    public static event OnDataChangeDelegate OnDataChange;

    /// <summary>
    /// Coins that each coin pack adds, from EIT_COINPACK_1 to EIT_COINPACK_4.
    /// </summary>
    private static readonly int[] CoinPacks = { 1000, 5000, 12000, 30000 };

    public static int coins
    {
        get { return GetInt("coins", 0); }
        set { SetInt("coins", value); }
    }

    public static int chosenCharacterIndex
    {
        get { return GetInt("chosenCharacterIndex", 0); }
        set { SetInt("chosenCharacterIndex", value); }
    }

    /// <summary>
    /// 0 or 1: it indexes PlayerMove.initSpeed.
    /// </summary>
    public static int difficultyLevel
    {
        get { return GetInt("difficultyLevel", 0); }
        set { SetInt("difficultyLevel", value); }
    }

    public static bool firstTime
    {
        get { return GetInt("firstTime", 1) == 1; }
        set { SetInt("firstTime", value ? 1 : 0); }
    }

    /// <summary>
    /// The last run's coins and score, shown on the summary screen.
    /// </summary>
    public static int raceCoins
    {
        get { return GetInt("raceCoins", 0); }
        set { SetInt("raceCoins", value); }
    }

    public static int racePoints
    {
        get { return GetInt("racePoints", 0); }
        set { SetInt("racePoints", value); }
    }

    // The upgrade levels are the items' levels in use under a second name.
    public static int upgradeLevel_energy
    {
        get { return GetItemLevel(EItemType.EIT_ENERGY); }
        set { SetInt(ItemKey(EItemType.EIT_ENERGY), value); }
    }

    public static int upgradeLevel_multiplier
    {
        get { return GetItemLevel(EItemType.EIT_MULTIPLIER); }
        set { SetInt(ItemKey(EItemType.EIT_MULTIPLIER), value); }
    }

    public static int upgradeLevel_immortal
    {
        get { return GetItemLevel(EItemType.EIT_IMMORTAL); }
        set { SetInt(ItemKey(EItemType.EIT_IMMORTAL), value); }
    }

    public static int upgradeLevel_diamonds
    {
        get { return GetItemLevel(EItemType.EIT_DIAMONDS); }
        set { SetInt(ItemKey(EItemType.EIT_DIAMONDS), value); }
    }

    public static int upgradeLevel_bonusLevel
    {
        get { return GetItemLevel(EItemType.EIT_BONUSLEVEL); }
        set { SetInt(ItemKey(EItemType.EIT_BONUSLEVEL), value); }
    }

    /// <summary>
    /// Reads the achievements; on a fresh profile nothing is stored, so each set is recalculated
    /// here to make its first achievements active.
    /// </summary>
    public static void Load()
    {
        AchievementLibrary.Load();
        foreach (AchievementSet set in AchievementLibrary.GetAchievementSets())
        {
            set.RecalculateAchivments();
        }
    }

    public static void Save()
    {
        AchievementLibrary.Save();
        PlayerPrefs.Save();
        if (OnDataChange != null)
        {
            OnDataChange();
        }
    }

    /// <summary>
    /// Wipes the profile and the achievements, then saves.
    /// </summary>
    public static void Reset()
    {
        string[] keys = { "coins", "chosenCharacterIndex", "difficultyLevel", "firstTime", "raceCoins", "racePoints", "characters" };
        foreach (string key in keys)
        {
            PlayerPrefs.SetString(key, string.Empty);
        }
        foreach (EItemType type in System.Enum.GetValues(typeof(EItemType)))
        {
            PlayerPrefs.SetString(ItemKey(type), string.Empty);
            PlayerPrefs.SetString(OwnedKey(type), string.Empty);
        }
        AchievementLibrary.Reset();
        AchievementLibrary.ActiveMission = 0;
        Save();
    }

    /// <summary>
    /// The first character is owned from the start.
    /// </summary>
    public static bool IsCharacterOwned()
    {
        int index = chosenCharacterIndex;
        string owned = PlayerPrefs.GetString("characters");
        return index == 0 || (index < owned.Length && owned[index] == '1');
    }

    public static void OwnCharacter()
    {
        int index = chosenCharacterIndex;
        char[] owned = PlayerPrefs.GetString("characters").PadRight(index + 1, '0').ToCharArray();
        owned[index] = '1';
        PlayerPrefs.SetString("characters", new string(owned));
    }

    /// <summary>
    /// Sets the item's level in use (0: none); a coin pack adds its coins instead.
    /// </summary>
    public static void UseItem(EItemType type, int level)
    {
        if (type >= EItemType.EIT_COINPACK_1)
        {
            coins += CoinPacks[type - EItemType.EIT_COINPACK_1];
        }
        else
        {
            SetInt(ItemKey(type), level);
        }
    }

    /// <summary>
    /// Records a tier as owned; the owned tiers are kept as bits of one number.
    /// </summary>
    public static void OwnItem(EItemType type, int level)
    {
        SetInt(OwnedKey(type), GetInt(OwnedKey(type), 0) | (1 << level));
    }

    public static bool IsItemOwned(EItemType type, int level)
    {
        return (GetInt(OwnedKey(type), 0) & (1 << level)) != 0;
    }

    public static bool IsItemUsed(EItemType type, int level)
    {
        return GetItemLevel(type) == level;
    }

    public static int GetItemLevel(EItemType type)
    {
        return GetInt(ItemKey(type), 0);
    }

    private static string ItemKey(EItemType type)
    {
        return "item_" + type;
    }

    private static string OwnedKey(EItemType type)
    {
        return "owned_" + type;
    }

    private static int GetInt(string key, int defaultValue)
    {
        int value;
        return int.TryParse(PlayerPrefs.GetString(key), out value) ? value : defaultValue;
    }

    private static void SetInt(string key, int value)
    {
        PlayerPrefs.SetString(key, value.ToString());
    }
}
