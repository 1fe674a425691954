using System;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// Reads and writes the save file of the current Steam user (OSspecificVars.GetSaveFilePath()) and
/// applies the stored display and audio settings. The save data is kept in memory once read; every
/// change goes straight back to disk.
/// </summary>
public static class SaveLoadManager
{
    private static SaveData data;
    // The file the cached data came from. A different Steam user means a different file.
    private static string dataPath;

    public static SaveData Load()
    {
        string path = OSspecificVars.GetSaveFilePath();
        if (data == null || dataPath != path)
        {
            data = ReadFile(path);
            dataPath = path;
        }
        return data;
    }

    /// <summary>
    /// Drops the cached data, so the next Load reads the file again.
    /// </summary>
    public static void Reload()
    {
        data = null;
        Load();
    }

    public static void Save()
    {
        SaveData toSave = Load();
        string path = OSspecificVars.GetSaveFilePath();
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        XmlSerializer serializer = new XmlSerializer(typeof(SaveData));
        using (FileStream stream = new FileStream(path, FileMode.Create))
        {
            serializer.Serialize(stream, toSave);
        }
    }

    /// <summary>
    /// Stores the result of a finished stage, replacing an earlier entry of the same stage. Hearts
    /// never go down on a replay.
    /// </summary>
    public static void AddToStageToSaveData(StageInfo _info)
    {
        SaveData saveData = Load();
        int index = Array.FindIndex(saveData.stageInfos, s => s.name == _info.name);
        if (index >= 0)
        {
            _info.heartsEarned = Mathf.Max(_info.heartsEarned, saveData.stageInfos[index].heartsEarned);
            saveData.stageInfos[index] = _info;
        }
        else
        {
            StageInfo[] infos = new StageInfo[saveData.stageInfos.Length + 1];
            saveData.stageInfos.CopyTo(infos, 0);
            infos[infos.Length - 1] = _info;
            saveData.stageInfos = infos;
        }
        Save();
    }

    public static StageInfo GetStageInfo(string _stageName)
    {
        return Array.Find(Load().stageInfos, s => s.name == _stageName);
    }

    static SaveData ReadFile(string _path)
    {
        if (!File.Exists(_path))
        {
            return new SaveData();
        }
        XmlSerializer serializer = new XmlSerializer(typeof(SaveData));
        using (FileStream stream = new FileStream(_path, FileMode.Open))
        {
            return (SaveData)serializer.Deserialize(stream);
        }
    }

    #region settings

    /// <summary>
    /// The settings screen and the sound toggle both keep gamesettings.json in the Steam user's folder.
    /// </summary>
    static string GetSettingsFile()
    {
        return OSspecificVars.GetDirectoryFilePath() + "/gamesettings.json";
    }

    /// <summary>
    /// Applies the saved display and audio settings, as AppEntry's own LoadSettings does. Without a
    /// file the defaults of GameSettings are used with the last supported resolution.
    /// </summary>
    public static void LoadSettings()
    {
        GameSettings settings = new GameSettings();
        int resIndex = Screen.resolutions.Length - 1;
        string file = GetSettingsFile();
        if (File.Exists(file))
        {
            settings = JsonUtility.FromJson<GameSettings>(File.ReadAllText(file));
            resIndex = settings.resolutionIndex;
        }

        // Stored volumes are percentages; 80 becomes a category volume of 0.8.
        AudioController.SetCategoryVolume("music", settings.musicVolume / 100f);
        AudioController.SetCategoryVolume("fx", settings.fxVolume / 100f);
        AudioListener.volume = settings.soundOn ? 1f : 0f;
        QualitySettings.masterTextureLimit = settings.textureQuality;

        Screen.SetResolution(Screen.resolutions[resIndex].width, Screen.resolutions[resIndex].height, Screen.fullScreen);
        Screen.fullScreen = settings.fullscreen;
        QualitySettings.vSyncCount = settings.vSync ? 1 : 0;
    }

    #endregion
}
