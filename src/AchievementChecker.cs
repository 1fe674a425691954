/*
 * Builds the list of achievements that the current game state qualifies for, using the active
 * scene's name and the running totals reported by GameStats. The static method keeps no state of
 * its own and reads only the public static scene names and thresholds declared below. The result
 * holds every achievement whose condition is met right now, not only newly earned ones, because
 * the Achieved flag is never consulted. Repeated calls therefore return the same entries again.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class AchievementChecker : MonoBehaviour
{
    public static List<AchievementEnum> CheckForAchivements()
    {
        List<AchievementEnum> newAchievements = new List<AchievementEnum>();

        // The else-if chain adds at most one world or bonus mastery per call. The scene name must
        // match exactly, so "Hill_20" qualifies but "hill_20" does not.
        if (SceneManager.GetActiveScene().name == lastOfHill)
        {
            newAchievements.Add(AchievementEnum.Mastered_World_01);
        }
        else if (SceneManager.GetActiveScene().name == lastOfBooks)
        {
            newAchievements.Add(AchievementEnum.Mastered_World_02);
        }
        else if (SceneManager.GetActiveScene().name == lastOfSpace)
        {
            newAchievements.Add(AchievementEnum.Mastered_World_03);
        }
        else if (SceneManager.GetActiveScene().name == lastOfBonus01)
        {
            newAchievements.Add(AchievementEnum.Mastered_Bonus_01);
        }
        else if (SceneManager.GetActiveScene().name == lastOfBonus02)
        {
            newAchievements.Add(AchievementEnum.Mastered_Bonus_02);
        }
        else if (SceneManager.GetActiveScene().name == lastOfBonus03)
        {
            newAchievements.Add(AchievementEnum.Mastered_Bonus_03);
        }
        else if (SceneManager.GetActiveScene().name == lastOfBonus04)
        {
            newAchievements.Add(AchievementEnum.Mastered_Bonus_04);
        }

        // Tiers are checked independently, so reaching a higher tier adds every lower one too:
        // with 60 collected, Collect_01 (10) and Collect_02 (50) are both added, but Collect_03
        // (100) is not.
        int alltimeCollected = GameStats.GetAlltimeCollected();
        if (alltimeCollected >= collect01Amount)
        {
            newAchievements.Add(AchievementEnum.Collect_01);
        }
        if (alltimeCollected >= collect02Amount)
        {
            newAchievements.Add(AchievementEnum.Collect_02);
        }
        if (alltimeCollected >= collect03Amount)
        {
            newAchievements.Add(AchievementEnum.Collect_03);
        }

        int loveTalk = GameStats.GetLoveTalk();
        int hateTalk = GameStats.GetHateTalk();
        // The first love and hate tiers both need only 1, so a single conversation of either kind
        // qualifies for that tier.
        if (loveTalk >= loveTalk01Amount)
        {
            newAchievements.Add(AchievementEnum.Talk_Love_01);
        }
        if (loveTalk >= loveTalk02Amount)
        {
            newAchievements.Add(AchievementEnum.Talk_Love_02);
        }
        if (hateTalk >= hateTalk01Amount)
        {
            newAchievements.Add(AchievementEnum.Talk_Hate_01);
        }
        if (hateTalk >= hateTalk02Amount)
        {
            newAchievements.Add(AchievementEnum.Talk_Hate_02);
        }

        int killAmount = GameStats.GetKillAmount();
        if(killAmount >= kill01Amount)
        {
            newAchievements.Add(AchievementEnum.Kill_01);
        }
        if (killAmount >= kill02Amount)
        {
            newAchievements.Add(AchievementEnum.Kill_02);
        }

        // With 25 levels cleared without undo, Brain_01 (10) and Brain_02 (20) are added, but
        // Brain_03 (30) is not.
        int noUndo = GameStats.GetLevelsWithNoUndoCleared();
        if (noUndo >= brain01Amount)
        {
            newAchievements.Add(AchievementEnum.Brain_01);
        }
        if (noUndo >= brain02Amount)
        {
            newAchievements.Add(AchievementEnum.Brain_02);
        }
        if (noUndo >= brain03Amount)
        {
            newAchievements.Add(AchievementEnum.Brain_03);
        }

        return newAchievements;
    }

    /// <summary>
    /// Scene names of each set's final level; a mastery is added only while that scene is the
    /// active one when the check runs.
    /// </summary>
    public static string lastOfHill = "Hill_20";
    public static string lastOfBooks = "Book_19";
    public static string lastOfSpace = "Space_20";
    public static string lastOfBonus01 = "Pixel_05";
    public static string lastOfBonus02 = "GuestTwo_05";
    public static string lastOfBonus03 = "GuestThree_05";
    public static string lastOfBonus04 = "GuestFour_05";

    /// <summary>
    /// Minimum counts for each tier; every comparison uses &gt;=, so hitting the exact value is
    /// enough.
    /// </summary>
    public static int collect01Amount = 10;
    public static int collect02Amount = 50;
    public static int collect03Amount = 100;
    public static int hateTalk01Amount = 1;
    public static int hateTalk02Amount = 500;
    public static int loveTalk01Amount = 1;
    public static int loveTalk02Amount = 500;
    public static int kill01Amount = 5;
    public static int kill02Amount = 10;
    public static int brain01Amount = 10;
    public static int brain02Amount = 20;
    public static int brain03Amount = 30;
}
