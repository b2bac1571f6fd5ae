/*
 * Keeps each group's level progress in memory. LevelComplete records the current level's scores
 * and stars and unlocks the next level. The navigation methods and getters read that record, and a
 * level that was never completed gives zeros.
 */
using System.Collections.Generic;
using System.Linq;

// Stand-in for the level-state kit's per-group record: a current level, level 1 unlocked at
// first, each completed level's last, lowest and highest score and stars; completing a level
// unlocks the next. Aggregates sum the levels of the group, or of all groups.
public class SfLibLevelUserState
{
    class LevelRecord
    {
        public int LastScore, LowestScore, HighestScore, LastStars, Stars;
    }

    readonly string group;
    readonly Dictionary<string, SfLibLevelUserState> allGroups;
    readonly Dictionary<int, LevelRecord> levels = new Dictionary<int, LevelRecord>();
    int currentLevel = 1;
    int unlockedLevel = 1;

    internal SfLibLevelUserState(string group, Dictionary<string, SfLibLevelUserState> allGroups)
    {
        this.group = group;
        this.allGroups = allGroups;
    }

    LevelRecord Current
    {
        get
        {
            LevelRecord record;
            levels.TryGetValue(currentLevel, out record);
            return record ?? new LevelRecord();
        }
    }

    public void LevelComplete(int stars, int score)
    {
        LevelRecord record;
        if (!levels.TryGetValue(currentLevel, out record))
        {
            record = new LevelRecord { LowestScore = score, HighestScore = score };
            levels.Add(currentLevel, record);
        }
        record.LastScore = score;
        record.LastStars = stars;
        record.LowestScore = System.Math.Min(record.LowestScore, score);
        record.HighestScore = System.Math.Max(record.HighestScore, score);
        record.Stars = System.Math.Max(record.Stars, stars);
        unlockedLevel = System.Math.Max(unlockedLevel, currentLevel + 1);
    }

    /// <summary>
    /// Moves to the next level; a locked one only when evenIfLocked is set.
    /// </summary>
    public bool NextLevel(bool evenIfLocked)
    {
        if (currentLevel + 1 > unlockedLevel && !evenIfLocked)
        {
            return false;
        }
        currentLevel++;
        return true;
    }

    public bool PrevLevel(bool evenIfLocked)
    {
        if (currentLevel <= 1)
        {
            return false;
        }
        currentLevel--;
        return true;
    }

    public bool IsLocked()
    {
        return currentLevel > unlockedLevel;
    }

    public string GetCurrentGroup() { return group; }
    public int GetCurrentLevel() { return currentLevel; }
    public int GetLevelStars() { return Current.Stars; }
    public int GetLastLevelScore() { return Current.LastScore; }
    public int GetLastLevelStars() { return Current.LastStars; }
    public int GetLowestLevelScore() { return Current.LowestScore; }
    public int GetHighestLevelScore() { return Current.HighestScore; }
    public int GetGroupAggregatedLowestScore() { return levels.Values.Sum(l => l.LowestScore); }
    public int GetGroupAggregatedHighestScore() { return levels.Values.Sum(l => l.HighestScore); }
    public int GetAggregatedLowestScore() { return allGroups.Values.Sum(g => g.GetGroupAggregatedLowestScore()); }
    public int GetAggregatedHighestScore() { return allGroups.Values.Sum(g => g.GetGroupAggregatedHighestScore()); }
}
