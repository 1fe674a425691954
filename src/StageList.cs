/*
 * Reads the game's level list, a JSON TextAsset named LevelList loaded from Resources and parsed
 * once into a static cache by parseLevelList. It answers questions about that list: which levels
 * each sector holds and in what order, and their cutscenes, music, display names and bonus status.
 * It also builds the flat scene lists returned by getEverything and getLevelDescriptions. Sectors
 * are named by the SectorKeys enum, whose names serve as keys into the "worlds" object, while
 * other methods walk the same worlds by position. The current sector is kept in a static field
 * that callers set and read.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;
using System.Collections;

public class StageList {

    /// <summary>
    /// Static, so one active sector is shared by every caller for the whole run; until
    /// SetActiveSector is called it holds Hills_01, the enum's default value.
    /// </summary>
    public static SectorKeys activeSectorKey;

    /// <summary>
    /// Cache of the parsed level list; null until parseLevelList first runs, after which every
    /// lookup in this class reuses it.
    /// </summary>
    public static JSONNode jsLevellist;

    #region Sector & Worlds
    /// <summary>
    /// Order matters: GetNextSector steps through these values and GetAllLevels concatenates levels
    /// in this order. The keyed lookups find a sector only when its name matches a key under
    /// "worlds" in the level list.
    /// </summary>
    [SerializeField]
    public enum SectorKeys
    {
        Hills_01, Hills_02, Book_01, Book_02, Space_01, Space_02, Mahler, Michel, Pixel, Faerber
    }


    public static SectorKeys GetNextSector(SectorKeys _input)
    {
        int max = System.Enum.GetNames(typeof(SectorKeys)).Length;

        int next = (int)_input +1;
        // Wraps past the last value to the first: Faerber is index 9, next becomes 10, which
        // equals the count of 10, so Hills_01 is returned.
        if(next >= max)
        {
            next = 0;
        }

        return (SectorKeys)next;

    }

    public static void SetActiveSector(SectorKeys _key)
    {
        Debug.Log("Active Sector set to " + _key);
        activeSectorKey =  _key;

    }

    public static SectorKeys GetActiveSector()
    {
        return activeSectorKey;
    }
    #endregion


    public static List<string> GetAllLevels()
    {
        List<string> tempList = new List<string>();

        // Visits sectors in enum order, so the result is every sector's levels back to back,
        // starting with Hills_01's.
        foreach(SectorKeys _sector in  System.Enum.GetValues(typeof(SectorKeys)))
        {
            foreach(string _level in getLevelsOfWorld(_sector))
            {
                tempList.Add(_level);
            }
        }

        return tempList;

    }

    private static string getLevelNameFromNode(JSONNode node)
    {
        return node["name"].Value;
    }

    private static JSONNode parseLevelList()
    {

        // Loads and parses only on the first call; later calls return the cached tree without
        // touching Resources.
        if (jsLevellist == null)
        {
            jsLevellist = JSON.Parse(((TextAsset)Resources.Load("LevelList", typeof(TextAsset))).text);
        }


        
        return jsLevellist;
    }
    

    /// <summary>
    /// Looks the world up by position, not by sector name, so index follows the order of worlds in
    /// the file.
    /// </summary>
    public static int getNumberOfWorldStages(JSONNode myData, int index)
    {
        return myData["worlds"][index]["levels"].Count;
    }

    #region New LevelList

    public static bool IsBonusSector(SectorKeys _worldKey) {

        JSONNode _levellist = parseLevelList();

        // Reads the sector-wide isBonus flag, which is separate from the per-level flag read by
        // IsBonus(SectorKeys, int).
        return _levellist["worlds"][_worldKey.ToString()]["isBonus"].AsBool;

    }

    public static List<string> getLevelsOfWorld(SectorKeys _worldKey)
    {
        JSONNode _levellist = parseLevelList();

        List<string> _levelList = new List<string>();

        // Childs yields the level entries in file order, so list positions match the positional
        // indices used by the index-based getters.
        foreach (JSONNode node in _levellist["worlds"][_worldKey.ToString()]["levels"].Childs)
        {
            _levelList.Add(getLevelNameFromNode(node));
        }

        return _levelList;
    }
    public static int GetIndexOfLevel(SectorKeys _worldKey, string _levelName)
    {
        int _index = 0;

        List<string> _levels = getLevelsOfWorld(_worldKey) ;

        for (int i = 0 ; i < _levels.Count ; i ++)
        {
           if(_levels[i] == _levelName)
            {
                return i;
            }
        }


        // An unknown name logs a line and yields 0, which callers cannot tell apart from the first
        // level.
        Debug.Log("cant find index of" + _levelName);
        return _index;
    }

    public static string GetFirstLevelOfSector(SectorKeys _worldKey)
    {

        return parseLevelList()["worlds"][_worldKey.ToString()]["levels"][0]["name"].Value;
    }

    public static string GetLastLevelOfSector(SectorKeys _worldKey)
    {
        JSONNode js = parseLevelList();

        int maxLevels = js["worlds"][_worldKey.ToString()]["levels"].Count;

        // With 5 levels, maxLevels is 5 and the entry at index 4 is returned.
        return  js["worlds"][_worldKey.ToString()]["levels"][maxLevels - 1]["name"].Value;

    }

    /// <summary>
    /// Stays within the given sector. If the name is not found or is the sector's last stage, the
    /// input name itself is returned.
    /// </summary>
    public static string GetNextLevel(SectorKeys _worldKey, string _levelName)
    {
        string _nextLevel = _levelName;

        JSONNode js = parseLevelList();
        int levelCount = js["worlds"][_worldKey.ToString()]["levels"].Count;

        int ReturnIndex = 0;

        // Scans every entry without stopping, so if a name appears twice the later match decides.
        // With levels A, B, C: for B, i is 1 and 2 < 3, giving C; for C, i is 2 and 3 < 3 fails,
        // so C itself comes back.
        for(int i = 0; i < levelCount; i++)
        {
            if(js["worlds"][_worldKey.ToString()]["levels"][i]["name"].Value == _levelName && i + 1 < levelCount)
            {
                ReturnIndex = i + 1;
                _nextLevel = js["worlds"][_worldKey.ToString()]["levels"][ReturnIndex]["name"].Value;
                
            }
        }

        Debug.Log("Next Level is " + _nextLevel);
        return _nextLevel;
    }

   

    public static string GetSectorKeyOfLevel(string levelName)
    {
        JSONNode _levellist = parseLevelList();

        // Walks worlds and levels by position and returns the first match's sectorKey as raw text,
        // whereas GetSectorOfLevel parses that text into the enum; "not in List" signals no match.
        for (int i = 0; i < _levellist["worlds"].Count; i++)
        {
            for (int j = 0; j < _levellist["worlds"][i]["levels"].Count; j++)
            {
                if (_levellist["worlds"][i]["levels"][j]["name"].Value == levelName)
                {

                    return _levellist["worlds"][i]["sectorKey"].Value;
                }
            }
        }
        return "not in List";
    }


    public static int getNumberOfWorlds(JSONNode myData)
    {
        return myData["worlds"].Count;
    }

    public static string getMusicFromNode(JSONNode node)
    {
        return node["music"].Value;
    }

    private static int getNumberOfLevels(JSONNode myData)
    {
        int total = 0;
        // Sums level counts over all worlds; getLevelDescriptions sizes its array with this total,
        // so it has to agree with the number of entries getWorldLevels writes.
        for (int i = 0; i < getNumberOfWorlds(myData); i++)
        {
            total += getNumberOfWorldStages(myData, i);
        }
        return total;
    }



    public static string GetLevelDes(SectorKeys _sectorKey, string _levelName)
    {
        // Indexes the levels entry by the level's name as a key rather than by position, unlike
        // the other level lookups here.
        return parseLevelList()["worlds"][_sectorKey.ToString()]["levels"][_levelName]["description"].Value;
    }

    public static string GetCutscene(SectorKeys _sectorKey, int index)
    {

        JSONNode _levellist = parseLevelList();

        // The field is tested with AsBool and then its text is returned, so only a value that
        // reads as true under AsBool yields a result; anything else gives null.
        if (_levellist["worlds"][_sectorKey.ToString()]["levels"][index]["cutsceneStart"].AsBool) {
            return _levellist["worlds"][_sectorKey.ToString()]["levels"][index]["cutsceneStart"].Value;
        }


        return null;
    }

    public static string GetStartCutscene(string levelName)
    {
        JSONNode _levellist = parseLevelList()["worlds"];

        for (int i = 0; i < _levellist.Count; i++)
        {
            JSONNode _jsLvl = _levellist[i]["levels"];
            for (int j = 0; j < _jsLvl.Count; j++)
            {
                // A name match whose cutsceneStart does not read as true does not end the search;
                // scanning continues through the remaining worlds, and null means nothing
                // qualified.
                if (_jsLvl[j]["name"].Value == levelName)
                {
                    if(_jsLvl[j]["cutsceneStart"].AsBool)
                    {
                        return _jsLvl[j]["cutsceneStart"].Value;
                    }                  
                }
            }
        }
        return null;
    }

    public static string GetNextLevelName(string levelName)
    {
        JSONNode _levellist = parseLevelList()["worlds"];
        bool isNext = false;

        for (int i = 0; i < _levellist.Count; i++)
        {
            JSONNode _jsLvl = _levellist[i]["levels"];
            for (int j = 0; j < _jsLvl.Count; j++)
            {
                // isNext is set on the match, and the following entry is returned on the next pass
                // even when it lies in the next world: with worlds [A, B] and [C], B yields C.
                // Worlds with no levels are passed over, and the very last level or an unknown
                // name yields null.
                if (isNext)
                {
                    return _jsLvl[j]["name"].Value;

                }

                if (_jsLvl[j]["name"].Value == levelName)
                {
                    isNext = true;
                }

            }
        }
        return null;
    }

    public static string GetEndCutscene(string levelName)
    {
        JSONNode _levellist = parseLevelList()["worlds"];

        for (int i = 0; i < _levellist.Count; i++)
        {
            JSONNode _jsLvl = _levellist[i]["levels"];
            for (int j = 0; j < _jsLvl.Count; j++)
            {
                // Same search as GetStartCutscene, but on the cutsceneEnd field.
                if (_jsLvl[j]["name"].Value == levelName)
                {
                    if (_jsLvl[j]["cutsceneEnd"].AsBool)
                    {
                        return _jsLvl[j]["cutsceneEnd"].Value;
                    }
                }
            }
        }
        return null;
    }


    public static string GetIngameMusic(string levelName)
    {

        JSONNode _levellist = parseLevelList()["worlds"];

        for(int i = 0; i < _levellist.Count; i ++)
        {
            JSONNode _jsLvl = _levellist[i]["levels"];
            for (int j = 0; j < _jsLvl.Count; j++)
            {
                // Stops at the first level with this name; null means no level matched.
                if(_jsLvl[j]["name"].Value == levelName)
                {
                    return _jsLvl[j]["ingameMusic"].Value;
                }
            }
        }
        return null;
    }

    public static bool IsBonus(SectorKeys _sectorKey, int index)
    {

        JSONNode _levellist = parseLevelList();

        return _levellist["worlds"][_sectorKey.ToString()]["levels"][index]["isBonus"].AsBool;
    }



    public static List<string> GetBonusStages()
    {
        JSONNode _levellist = parseLevelList();

        List<string> _levelList = new List<string>();

        foreach (JSONNode node in _levellist["bonus"]["scenes"].Childs)
        {
            // Each bonus entry is a bare scene name, converted to a string implicitly.
            _levelList.Add(node );
        }

        return _levelList;
    }

    public static bool IsBonus(string _levelName)
    {
        bool _isBonus = false;

        // Rebuilds the bonus list from the JSON on every call and compares exact names, so a level
        // counts here only if it is listed under bonus scenes, whatever its isBonus flags say.
        foreach(string _s in GetBonusStages())
        {
            if(_s == _levelName)
            {
                _isBonus = true;
            }
        }


        return _isBonus;
    }


    public static SectorKeys GetSectorOfLevel(string levelName) {

        JSONNode _levellist = parseLevelList()["worlds"];
        for (int i = 0; i < _levellist.Count; i++) {
            JSONNode _jsLvl = _levellist[i]["levels"];
            for (int j = 0; j < _jsLvl.Count; j++) {
                if (_jsLvl[j]["name"].Value == levelName) {
                    var keyFromJson = _levellist[i]["sectorKey"].Value;
                    // Enum.Parse throws if the JSON's sectorKey text is not exactly one of the
                    // enum names.
                    return (SectorKeys)System.Enum.Parse(typeof(SectorKeys), keyFromJson);
                }
            }
        }
        // An unknown level logs a warning and falls back to Hills_01, so callers cannot tell this
        // from a real Hills_01 level.
        Debug.Log("WARNING SECTOR NOT FOUND");
        return SectorKeys.Hills_01;
    }

    public static string GetSectorThemeSong(SectorKeys _sectorKey)
    {
       return parseLevelList()["worlds"][_sectorKey.ToString()]["themeSong"].Value;
        

    }

    public static string GetSectorAtmo(SectorKeys _sectorKey) {

        return parseLevelList()["worlds"][_sectorKey.ToString()]["atmo"].Value;
    }


    public static string GetSectorNameLokKey(SectorKeys _sectorKey) {
        return parseLevelList()["worlds"][_sectorKey.ToString()]["name"].Value;
    }
    

    public static string GetLevelDisplayName(SectorKeys _sectorKey, string _levelName)
    {
        JSONNode _levellist = parseLevelList();

        // Defaults to the internal name, so a level that is not in this sector shows as its own
        // name; the break keeps the first match.
        string _return = _levelName;

        int maxNodes = _levellist["worlds"][_sectorKey.ToString()]["levels"].Count;
        for (int i = 0; i < maxNodes; i++)
        {
            if (_levellist["worlds"][_sectorKey.ToString()]["levels"][i]["name"].Value == _levelName)
            {
                _return = _levellist["worlds"][_sectorKey.ToString()]["levels"][i]["displayName"].Value;
                break;
            }
        }

        return _return;
    }

    public static string GetLastLevelName()
    {
        JSONNode _levellist = parseLevelList();

        int worldCount = _levellist["worlds"].Count;


        int worldIndex  = 0;

        // Keeps the last world that has at least one level, skipping trailing empty worlds. With
        // level counts 3, 4 and 0, the world index is 1 and the stage index 3, the fourth level of
        // the second world.
        for (int i = 0; i < worldCount; i ++)
        {
            if(_levellist["worlds"][i]["levels"].Count != 0)
            {
                worldIndex = i;
            }
        }

       int stageIndex =  _levellist["worlds"][worldIndex]["levels"].Count - 1;

        return _levellist["worlds"][worldIndex]["levels"][stageIndex]["name"];


    }


    public static string GetLevelIntroSprite(int worldIndex, int levelIndex)
    {
        // Both indices are positional, following the order of worlds and levels in the file.
        return parseLevelList()["worlds"][worldIndex]["levels"][levelIndex]["introSprite"].Value;
    }


    private static void getReleaseElements(JSONNode myData, ArrayList levels)
    {
        // Appends "path/scene" strings in a fixed order: menu items, menus, cutscenes, bonus
        // scenes, then every world's levels. Each section supplies one path and a list of bare
        // scene names; world levels use their world's own path and their name field.
        string path = myData["menuItems"]["path"].Value;
        foreach (JSONNode node in myData["menuItems"]["scenes"].Childs)
        {
            levels.Add(path + "/" + (string)node);
        }

        path = myData["menu"]["path"].Value;
        foreach (JSONNode node in myData["menu"]["menus"].Childs)
        {
            levels.Add(path + "/" + (string)node);
        }

        path = myData["cutscenes"]["path"].Value;
        foreach (JSONNode node in myData["cutscenes"]["scenes"].Childs)
        {
            levels.Add(path + "/" + (string)node);
        }
        
        path = myData["bonus"]["path"].Value;
        foreach (JSONNode node in myData["bonus"]["scenes"].Childs)
        {
            levels.Add(path + "/" + (string)node);
        }

        JSONNode _worldList = myData["worlds"];

        foreach (JSONNode node in _worldList.Childs)
        {
            foreach (JSONNode lvl in node["levels"].Childs)
            {
                levels.Add((string)node["path"] + "/" + getLevelNameFromNode(lvl));
            }
        }

    }


    private static void getWorldLevels(JSONNode myData, LevelDescription[] levels)
    {
        // levelNum runs across all worlds, while worldLevelNum restarts at 0 for each world. With
        // two levels in the first world and three in the second, the second world's first level
        // gets levelNumber 3 and worldLevelNumber 0.
        int levelNum = 0;
        JSONNode _levellist = myData["worlds"];

        foreach (JSONNode node in _levellist.Childs)
        {
            int worldLevelNum = 0;
            foreach (JSONNode lvl in node["levels"].Childs)
            {
                LevelDescription levelDesc = new LevelDescription();
                levelDesc.name = getLevelNameFromNode(lvl) ;
                levelDesc.cutsceneStart = lvl["cutsceneStart"].Value;
                // Built from the full name, before getLevelDescriptions trims the name.
                levelDesc.path = "Assets/_scenes/" + (string)node["path"] + "/" + levelDesc.name + ".unity";
                levelDesc.worldName = node["name"];
                levelDesc.languageKey = node["key"];
                levelDesc.levelNumber = levelNum + 1;
                levelDesc.worldLevelNumber = worldLevelNum++;
                levelDesc.music = getMusicFromNode(lvl);
                // levels needs a slot for every level entry, or this write goes out of range.
                levels[levelNum++] = levelDesc;
            }
        }
    }

    public static string[] getEverything()
    {
        // Parse the JSON file

        JSONNode _lvlList = parseLevelList();


        // Get the name of each scene

        ArrayList levels = new ArrayList();
        getReleaseElements(_lvlList, levels);
        return (string[])levels.ToArray(typeof(string));
    }

    public static LevelDescription[] getLevelDescriptions()
    {
        JSONNode _LvlList = parseLevelList();

        LevelDescription[] levels = new LevelDescription[getNumberOfLevels(_LvlList)];
        getWorldLevels(_LvlList, levels);

        foreach (LevelDescription d in levels)
        {
            // Keeps only what follows the last slash: "Sub/Level3" becomes "Level3". A name
            // without a slash is unchanged, because LastIndexOf returns -1 and Substring then
            // starts at 0.
            d.name = d.name.Substring(d.name.LastIndexOf('/') + 1);
        }

        return levels;
    }

    public static int GetNumberOfWorldLevels(int index)
    {
        return getNumberOfWorldStages(parseLevelList(), index);
    }
    #endregion New LevelList

}
