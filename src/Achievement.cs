/*
 * Tracks tiered achievements and mission goals. Each AchievementSet holds an ordered array of
 * Achievement thresholds, split into two tracks by the Global flag. Global elements are checked
 * against GlobalValue and the rest against LocalValue, and each track keeps one active element at
 * a time. AchievementLibrary owns fourteen sets keyed 0 to 13, picks mission goals from
 * MissionPresets, and persists each set's two values through PlayerPrefs. Both active indices
 * start at -1 and only RecalculateAchivments, called by Load and Reset, sets them from the values,
 * so one of those must run before GetActive returns anything or SetDone can be called.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class Achievement
{
    [HideInInspector]
    public string Name;
    public string Description;
    public bool Done;
    public bool Used;
    /// <summary>
    /// Selects the counter the element is measured against in AchievementSet: GlobalValue when
    /// true, LocalValue when false.
    /// </summary>
    public bool Global;
    /// <summary>
    /// Threshold: the element counts as met once its track's value is at least this number.
    /// </summary>
    public int MaxValue;
    /// <summary>
    /// Values run 0 to 13 in the same order as the keys of AchievementLibrary.dict, whose sets take
    /// their Name from these members' ToString.
    /// </summary>
    public enum EAchivmentType
    {
        Coins = 0,
        Points,
        Powerup,
        DoubleJump,
        Roll,
        Jump,
        AirChangeLine,
        RollFromAir,
        ImmortalityUse,
        CharacterBuy,
        Upgrade,
        FullUpgrade,
        BonusLevel,
        FacebookPost,
        

    };
    /// <summary>
    /// Used always starts false; isGlobal puts the element on the global track, and done lets a
    /// tier start completed.
    /// </summary>
    public Achievement(string name, string description, int maxValue, bool isGlobal = false, bool done = false)
    {
        Name = name;
        Description = description;
        Done = done;
        Global = isGlobal;
        MaxValue = maxValue;
        Used = false;
    }
}
[System.Serializable]
public class AchievementSet
{
    /// <summary>
    /// Within each track the elements are tiers reached in array order; global and local elements
    /// may be interleaved in one array.
    /// </summary>
    public Achievement[] Elements;
    /// <summary>
    /// GlobalValue is compared with global elements and LocalValue with local ones;
    /// AchievementLibrary.Save folds GameValue into LocalValue as a running maximum.
    /// </summary>
    public int GlobalValue;
    public int LocalValue;
    public int GameValue;
    public bool IsGlobalDone;
    public bool IsLocalDone;
    [HideInInspector]
    public string Name = string.Empty;

    /// <summary>
    /// Index in Elements of each track's active element, or -1 when the track has none; only
    /// RecalculateAchivments and SetDone point them at an element.
    /// </summary>
    private int _activeLocal = -1;
    private int _activeGlobal = -1;


    /// <summary>
    /// For each track still at -1, it marks elements done while their MaxValue is at or below the
    /// track's value, and the first element above it becomes active. With GlobalValue 7000 on the
    /// Coins set, the 500 and 5000 tiers are marked done and index 2 (10000) becomes active. A
    /// track whose index is already set is left as it is, so a full recompute needs Reset first.
    /// </summary>
    public void RecalculateAchivments()
    {
        for (int i = 0; i < Elements.Length; i++)
        {
            if (Elements[i].Global)
            {
                if (_activeGlobal == -1)
                {
                    if (Elements[i].MaxValue <= GlobalValue)
                    {
                        Elements[i].Done = true;
                    }
                    else
                    {
                        _activeGlobal = i;
                    }
                }
            }
            else
            {
                if (_activeLocal == -1)
                {
                    if (Elements[i].MaxValue <= LocalValue)
                    {
                        Elements[i].Done = true;
                    }
                    else
                    {
                        _activeLocal = i;
                    }
                }
            }
        }
        // No element above the value means every tier of that track is met; a set with no elements
        // on a track is also marked done for it.
        if (_activeLocal == -1)
            IsLocalDone = true;
        if (_activeGlobal == -1)
            IsGlobalDone = true;
    }

    /// <summary>
    /// Returns null when the requested track is finished or has not been computed yet.
    /// </summary>
    public Achievement GetActive(bool global = false)
    {
        Achievement element = null;

        if (global)
        {
            if (_activeGlobal != -1)
                element = Elements[_activeGlobal];
        }
        else
        {
            if (_activeLocal != -1)
                element = Elements[_activeLocal];
        }

        return element;
    }

    /// <summary>
    /// Needs an active element on the chosen track: with the index at -1, Elements[-1] throws
    /// IndexOutOfRangeException. The next element with the same Global flag becomes active without
    /// its threshold being checked. For the Powerup set, SetDone(false) on element 0 finds only a
    /// global element after it, so the local track ends and IsLocalDone turns true.
    /// </summary>
    public void SetDone(bool global = false)
    {
        bool END = true;
        int idx = global ? _activeGlobal : _activeLocal;

        Elements[idx].Done = true;

        for (int i = idx + 1; i < Elements.Length; i++)
        {
            if (Elements[i].Global == global)
            {
                idx = i;
                END = false;
                break;
            }
        }

        if (END)
        {
            if (global)
            {
                IsGlobalDone = true;
                _activeGlobal = -1;
            }
            else
            {
                IsLocalDone = true;
                _activeLocal = -1;
            }
        }
        else
        {
            if (global)
                _activeGlobal = idx;
            else
                _activeLocal = idx;
        }
    }

    /// <summary>
    /// Clears the counters, flags and active indices but leaves each element's Done and Used alone;
    /// AchievementLibrary.Reset clears those separately.
    /// </summary>
    internal void Reset()
    {
        GlobalValue = 0;
        LocalValue = 0;
        GameValue = 0;
        IsGlobalDone = false;
        IsLocalDone = false;
        _activeLocal = -1;
        _activeGlobal = -1;

    }
}
public static class AchievementLibrary
{
    /// <summary>
    /// Index into MissionPresets of the current mission; NextMissions only moves it forward.
    /// </summary>
    public static int ActiveMission = 0;
    /// <summary>
    /// Each preset is a rows-by-2 array of {key in dict, element index in that set}. Preset 0 asks
    /// for Coins element 0, Roll element 0 and Jump element 0.
    /// </summary>
    public static List<int[,]> MissionPresets = new List<int[,]>()
    {
        new int[,]{{0,0},{4,0},{5,0}},
        new int[,]{{0,1},{1,0},{6,0}},
        new int[,]{{4,1},{1,1},{5,1}},
        new int[,]{{0,2},{3,0},{6,1}},
        new int[,]{{0,3},{1,2},{7,0}},
        new int[,]{{2,0},{7,1},{8,0}},
        new int[,]{{8,1},{9,0},{1,3}},
        new int[,]{{0,4},{1,4},{10,0}},
        new int[,]{{2,1},{9,1},{11,0}},
        new int[,]{{11,1},{12,0},{13,0}},
        

    };
    /// <summary>
    /// Keys run 0 to 13 with no gaps; Load and Reset index it by position and rely on that.
    /// </summary>
    public static Dictionary<int, AchievementSet> dict;
    static AchievementLibrary()
    {
        dict = new Dictionary<int, AchievementSet>()
        {
            {0,new AchievementSet(){Name=Achievement.EAchivmentType.Coins.ToString(),Elements=new Achievement[]
                {
                    new Achievement("Coins Newbie","Collect 500 Coins",500,true),
                    new Achievement("Coins Amatour","Collect 5000 Coins",5000,true),
                    new Achievement("Coins Advance","Collect 10000 Coins",10000,true),
                    new Achievement("Coins Proffesional","Collect 50000 Coins",50000,true),
                    new Achievement("Coins Weteran","Collect 100000 Coins",100000,true)          
                }
            }
            },
            {1,new AchievementSet(){Name=Achievement.EAchivmentType.Points.ToString(),Elements=new Achievement[]
                {
                    new Achievement("Points Newbie","Collect 2000 Points",2000, false, false),
                    new Achievement("Points Amatour","Collect 10000 Points",10000),
                    new Achievement("Points Advance","Collect 25000 Points",25000),
                    new Achievement("Points Proffesional","Collect 50000 Points",50000),
                    new Achievement("Points Weteran","Collect 100000 Points",100000)       
                }}},
            {2,new AchievementSet(){Name=Achievement.EAchivmentType.Powerup.ToString(),Elements=new Achievement[]
                {
                    new Achievement("Fireworks","Collect 50 Powerups \n in one round" ,50),
                    new Achievement("Hot Air Balloon","Collect 500 Powerups" ,500,true),
                }}},
            {3,new AchievementSet(){Name=Achievement.EAchivmentType.DoubleJump.ToString(),Elements=new Achievement[]
                {
                    new Achievement("Tailed","Do 10x double jump \n in one round" ,10),
                }}},
            {4,new AchievementSet(){Name=Achievement.EAchivmentType.Roll.ToString(),Elements=new Achievement[]
                {
                    new Achievement("Moonwalker","Roll 20 times in one round.",20),
                    new Achievement("Fly Roller","Roll 100 times.",100,true),
                }}},
            {5,new AchievementSet(){Name=Achievement.EAchivmentType.Jump.ToString(),Elements=new Achievement[]
                {
                    new Achievement("Height Achievement","Jump 20 times in one round",20),
                    new Achievement("Freezetime","Jump 100 times",100,true),
                }}},
            {6,new AchievementSet(){Name=Achievement.EAchivmentType.AirChangeLine.ToString(),Elements=new Achievement[]
                {
                    new Achievement("Point achievement","20x Change line in air \n in one round",20),
                    new Achievement("Multitalented","100x Change line in air",100,true),
                }}},
            {7,new AchievementSet(){Name=Achievement.EAchivmentType.RollFromAir.ToString(),Elements=new Achievement[]
                {
                    new Achievement("Flipper","20x Roll from Air in one round",20),
                    new Achievement("Wavebreaker","100x Roll from air",100,true),
                }}},
            {8,new AchievementSet(){Name=Achievement.EAchivmentType.ImmortalityUse.ToString(),Elements=new Achievement[]
                {
                    new Achievement("Booster","5x Use immortality \n in one round",5),
                    new Achievement("Multiplier","20x Use immortality",20,true),
                }}},
            {9,new AchievementSet(){Name=Achievement.EAchivmentType.CharacterBuy.ToString(),Elements=new Achievement[]
                {
                    new Achievement("Ghost","Buy One Character",1,true),
                    new Achievement("Angry Bird","Buy all Characters",4,true),
                }}},
            {10,new AchievementSet(){Name=Achievement.EAchivmentType.Upgrade.ToString(),Elements=new Achievement[]
                {
                    new Achievement("Red Planet","5x Buy upgrade",5,true),
                }}},
            {11,new AchievementSet(){Name=Achievement.EAchivmentType.FullUpgrade.ToString(),Elements=new Achievement[]
                {
                    new Achievement("Astronaut","Make full upgrade",1,true),
                    new Achievement("Jumper","3x Full upgrade",3,true)
                }}},
            {12,new AchievementSet(){Name=Achievement.EAchivmentType.BonusLevel.ToString(),Elements=new Achievement[]
                {
                    new Achievement("Tailslider","5x Complete Bonus Level",5),
                }}},
            {13,new AchievementSet(){Name=Achievement.EAchivmentType.FacebookPost.ToString(),Elements=new Achievement[]
                {
                    new Achievement("Moonraker","Post On Facebook",1)
                }}}
        };
    }

    /// <summary>
    /// Gathers the elements of every set into one array of the same Achievement objects, so a
    /// change to one shows in its set.
    /// </summary>
    public static Achievement[] GetAchievements()
    {
        List<Achievement> element = new List<Achievement>();
        foreach (var a in dict.Values)
        {
            foreach (var b in a.Elements)
                element.Add(b);
        }
        return element.ToArray();
    }

    public static AchievementSet[] GetAchievementSets()
    {
        List<AchievementSet> elemenst = new List<AchievementSet>();
        foreach (var a in dict.Values)
        {
            elemenst.Add(a);
        }
        return elemenst.ToArray();
    }


    /// <summary>
    /// With mission false it returns the set directly, and an unknown key throws
    /// KeyNotFoundException. With mission true it returns the set only while the active preset
    /// names that key with an element not yet done. Under preset 0, Get(4, true) gives the Roll set
    /// until Roll element 0 is done, and Get(1, true) gives null.
    /// </summary>
    public static AchievementSet Get(int index, bool mission)
    {
        if (mission)
        {
            for (int i = 0; i < MissionPresets[ActiveMission].GetLength(0); i++)
            {
                if (index == MissionPresets[ActiveMission][i,0] && !dict[index].Elements[MissionPresets[ActiveMission][i, 1]].Done)
                    return dict[index];
            }
            return null;
        }
        else
            return dict[index];
    }

    /// <summary>
    /// The break leaves only the inner loop, so the outer loop goes on, but complete cannot turn
    /// back to true.
    /// </summary>
    public static bool IsComplete()
    {
        bool complete = true;

        foreach (var a in dict.Values)
        {
            foreach (var b in a.Elements)
            {
                if (!b.Done)
                {
                    complete = false;
                    break;
                }
            }
        }

        return complete;
    }
    /// <summary>
    /// True once every {set, element} pair in the active preset is done.
    /// </summary>
    public static bool IsMissionComplete()
    {
        var mission=MissionPresets[ActiveMission];
        bool complete = true;

        for (int i = 0; i < mission.GetLength(0); i++)
        {
            if (!dict[mission[i,0]].Elements[mission[i,1]].Done)
            {
                    complete = false;
                    break;
            }
        }

        return complete;
    }
    public static void NextMissions()
    {
        // Clamped: with ten presets the index stops at 9, so after the last mission the last
        // preset stays active.
        ActiveMission = Mathf.Min(ActiveMission + 1, MissionPresets.Count - 1);
    }

    /// <summary>
    /// Reads pairs of local and global values and gives the pair at position n to key n. Save ends
    /// each value with ';', so the split leaves a trailing empty piece that the Length - 1 bound
    /// skips: "120;900;0;3000;" fills set 0 with 120/900 and set 1 with 0/3000. A missing key gives
    /// an empty string, one piece and no iterations; a non-numeric piece makes int.Parse throw
    /// FormatException.
    /// </summary>
    public static void Load()
    {
        string input = PlayerPrefs.GetString("Achievements");
        string[] values = input.Split(';');

        for (int i = 0; i < values.Length - 1; i += 2)
        {
            dict[i / 2].LocalValue = int.Parse(values[i]);
            dict[i / 2].GlobalValue = int.Parse(values[i + 1]);
            dict[i / 2].RecalculateAchivments();
        }
    }

    public static void Save()
    {
        string save = string.Empty;

        foreach (var a in dict.Values)
        {
            // LocalValue keeps the best single-round value: LocalValue 1500 with GameValue 2200
            // stores 2200, while a lower GameValue leaves 1500.
            a.LocalValue = Mathf.Max(a.LocalValue, a.GameValue);
            save += a.LocalValue + ";" + a.GlobalValue + ";";
        }

        PlayerPrefs.SetString("Achievements", save);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// With zero values every element with a positive MaxValue is unmet, so recalculation makes the
    /// first element of each track active; the cleared state is then written to PlayerPrefs.
    /// </summary>
    public static void Reset()
    {
        for (int i = 0; i < dict.Count; i++)
        {
            dict[i].Reset();
            for (int j = 0; j < dict[i].Elements.Length; j++)
            {
                dict[i].Elements[j].Done = false;
                dict[i].Elements[j].Used = false;
            }
            dict[i].RecalculateAchivments();
        }
        AchievementLibrary.Save();
    }

}
