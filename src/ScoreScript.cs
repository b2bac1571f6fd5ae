using UnityEngine;

/// <summary>
/// Counts the achievements, in the menu and in the game.
/// </summary>
public class ScoreScript : SingletonBehaviour<ScoreScript>
{
    void Awake()
    {
        // Reads the achievements (active ones on a fresh profile too); a round counts from zero.
        UserData.Load();
        foreach (AchievementSet set in AchievementLibrary.GetAchievementSets())
        {
            set.GameValue = 0;
        }
    }

    /// <summary>
    /// Counts one for the type's set: in the round (GameValue) and overall (GlobalValue) when
    /// inRound, overall only otherwise. An active achievement whose MaxValue is reached is done,
    /// and the profile is saved.
    /// </summary>
    public void OnAchivment(Achievement.EAchivmentType type, bool inRound)
    {
        AchievementSet set = AchievementLibrary.dict[(int)type];
        if (inRound)
        {
            set.GameValue++;
        }
        set.GlobalValue++;

        Achievement local = set.GetActive(false);
        if (local != null && set.GameValue >= local.MaxValue)
        {
            set.SetDone(false);
            UserData.Save();
        }
        Achievement global = set.GetActive(true);
        if (global != null && set.GlobalValue >= global.MaxValue)
        {
            set.SetDone(true);
            UserData.Save();
        }
    }
}
