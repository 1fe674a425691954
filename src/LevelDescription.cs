/// <summary>
/// Holds one level's data as public fields: names, paths, numbering, battery, charging and crusher
/// counts, an upgrade, music and cutscene identifiers, and a hardcore flag.
/// </summary>
public class LevelDescription
{
    public string name;
    public string path;
    public string worldName;
    public string languageKey;
    public int levelNumber;
    public int worldLevelNumber;
    public int batteries;
    public int chargingLevel;
    public int crusher;
    public string upgrade;
    public string music;
    public string cutsceneStart;
    public string cutsceneEnd;
	public bool hardcore;
}
