using System.Collections.Generic;
using UnityEngine;
using Steamworks;

/// <summary>
/// Sits in every stage scene. At the end of a stage GameStateHandlerV02 calls
/// tryToUnlockAchievments, which asks AchievementChecker what the saved totals have earned and
/// grants those on Steam. Achievements Steam already has are left alone.
/// </summary>
public class UnlockAchievement : MonoBehaviour
{
    public List<Achievement> achievements;

    void Awake()
    {
        achievements = new List<Achievement>();
        foreach (AchievementEnum id in System.Enum.GetValues(typeof(AchievementEnum)))
        {
            Achievement achievement = new Achievement(id, id.ToString(), id.ToString() + "Des");
            bool achieved;
            if (SteamUserStats.GetAchievement(id.ToString(), out achieved))
            {
                achievement.Achieved = achieved;
            }
            achievements.Add(achievement);
        }
    }

    public void tryToUnlockAchievments()
    {
        bool anyNew = false;
        foreach (AchievementEnum id in AchievementChecker.CheckForAchivements())
        {
            Achievement achievement = achievements.Find(a => a.AchievementID == id);
            if (!achievement.Achieved && SteamUserStats.SetAchievement(achievement.Name))
            {
                achievement.Achieved = true;
                anyNew = true;
            }
        }
        // Nothing reaches the Steam overlay until the stats are stored.
        if (anyNew)
        {
            SteamUserStats.StoreStats();
        }
    }
}
