using UnityEngine;

/// <summary>
/// The achievements page: the active mission's achievements, one row each (name, description,
/// done), and the summary screen's last run (UserData.raceCoins and racePoints).
/// </summary>
public class MenuAchivments : SingletonBehaviour<MenuAchivments>
{
    public TextMesh[] NameTexts;
    public TextMesh[] DescriptionTexts;
    public TextMesh[] DoneTexts;

    public TextMesh RaceCoinsText;
    public TextMesh RacePointsText;

    void Start()
    {
        UserData.OnDataChange += setAchivments;
        setAchivments();
    }

    void OnDestroy()
    {
        // The event is static, so the handler must go with this object.
        UserData.OnDataChange -= setAchivments;
    }

    public void setAchivments()
    {
        // A complete mission gives way to the next, up to the last one.
        while (AchievementLibrary.IsMissionComplete() && AchievementLibrary.ActiveMission < AchievementLibrary.MissionPresets.Count - 1)
        {
            AchievementLibrary.NextMissions();
        }

        int[,] mission = AchievementLibrary.MissionPresets[AchievementLibrary.ActiveMission];
        for (int i = 0; i < mission.GetLength(0) && i < NameTexts.Length; i++)
        {
            Achievement achievement = AchievementLibrary.dict[mission[i, 0]].Elements[mission[i, 1]];
            NameTexts[i].text = achievement.Name;
            DescriptionTexts[i].text = achievement.Description;
            DoneTexts[i].text = achievement.Done ? "Done" : "-";
        }

        if (RaceCoinsText != null)
        {
            RaceCoinsText.text = UserData.raceCoins.ToString();
        }
        if (RacePointsText != null)
        {
            RacePointsText.text = UserData.racePoints.ToString();
        }
    }
}
