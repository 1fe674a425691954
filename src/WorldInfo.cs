using System;

/// <summary>
/// One uploaded level of the online world as the server lists it: the map selectors and the info
/// screen show it, and StaticGameVar keeps the one being played.
/// </summary>
[Serializable]
public class WorldInfo
{
    public string uniqueID = "";
    public string LevelName = "";
    // The level in the editor's XML format (LevelEditorContainer).
    public string level = "";
    public string creatorId = "";
    public string creatorName = "";
    public int price;
    // Score given when uploading, and the creator's step count.
    public int score;
    public int points;
    // "steps;name;steps;name..." as WorldMapInfoScreen.SetHighscoreText reads it.
    public string highscore = "";
    public string description = "";
}
