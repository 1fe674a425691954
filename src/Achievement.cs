/*
 * Holds one achievement's identifier, display name and description, with an achieved flag that the
 * constructor always sets to false.
 */
using UnityEngine;

public class Achievement
{
    public AchievementEnum AchievementID;
    public string Name;
    public string Description;
    public bool Achieved;

    public Achievement(AchievementEnum achievementID, string name, string desc)
    {
        AchievementID = achievementID;
        Name = name;
        Description = desc;
        Achieved = false;
    }
}
