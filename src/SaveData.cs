using System;
using System.Collections.Generic;

/// <summary>
/// Everything the save file of one Steam user holds: the finished stages, story progress, the
/// counters behind the achievements, spent money and the locally remembered online account.
/// SaveLoadManager writes it to OSspecificVars.GetSaveFilePath().
/// </summary>
[Serializable]
public class SaveData
{
    public StageInfo[] stageInfos = new StageInfo[0];

    // Story progress. Sector keys are stored by name so the file survives reordering the enum.
    public List<string> clearedSectors = new List<string>();
    public List<string> clearedStages = new List<string>();
    public List<string> unlockedStages = new List<string>();

    // Money is earned by collecting goodies; this is how much of it went into bonus worlds.
    public int moneySpent;

    public int loveTalk;
    public int hateTalk;

    // The online account. Id "0" and name "Every One" mean nobody is logged in.
    public string playerId = "0";
    public string playerName = "Every One";
    public string playerPassword = "";
    public int avatarId;
    public int playerMoney;
}
