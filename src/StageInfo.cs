using System;

/// <summary>
/// What the save file keeps about one finished story stage. GameStateHandlerV02 fills it at the end
/// of a level and hands it to SaveLoadManager.AddToStageToSaveData; the totals for achievements and
/// money are summed from these entries.
/// </summary>
[Serializable]
public class StageInfo
{
    // Scene name of the stage.
    public string name = "";
    // Positions of the goodies picked up, so they stay collected on the next visit.
    public SaveableVector3[] collectedItems = new SaveableVector3[0];
    // 0 to 3.
    public int heartsEarned;
    // Dead LazyOnes left in the stage.
    public int otherOnesKilled;
    public bool undoUsed;
    // 0 locked, 1 unlocked, 2 finished.
    public int state;
    // Steps taken.
    public int draws;
    // Whole seconds spent in the stage.
    public int time;
}
