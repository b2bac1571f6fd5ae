using System.Collections.Generic;

// Stand-in for the level-state kit's entry point: one level state per group, kept in memory.
public class Sparrow
{
    static Sparrow instance;
    readonly Dictionary<string, SfLibLevelUserState> groups = new Dictionary<string, SfLibLevelUserState>();

    public static Sparrow GetInstance()
    {
        if (instance == null)
        {
            instance = new Sparrow();
        }
        return instance;
    }

    public SfLibLevelUserState LvGetLevelUserState(string group)
    {
        SfLibLevelUserState state;
        if (!groups.TryGetValue(group, out state))
        {
            state = new SfLibLevelUserState(group, groups);
            groups.Add(group, state);
        }
        return state;
    }
}
