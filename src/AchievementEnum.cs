/// <summary>
/// The Steam achievements. The names are the API names set up for the game on Steam.
/// </summary>
public enum AchievementEnum
{
    Mastered_World_01,
    Mastered_World_02,
    Mastered_World_03,
    Mastered_Bonus_01,
    Mastered_Bonus_02,
    Mastered_Bonus_03,
    Mastered_Bonus_04,
    Collect_01,
    Collect_02,
    Collect_03,
    Talk_Love_01,
    Talk_Love_02,
    Talk_Hate_01,
    Talk_Hate_02,
    Kill_01,
    Kill_02,
    Brain_01,
    Brain_02,
    Brain_03
}
