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
        // Written beside the old file first, so a crash while writing keeps the last good save.
        string tempPath = path + ".tmp";
        using (FileStream stream = new FileStream(tempPath, FileMode.Create))
        {
            serializer.Serialize(stream, toSave);
        }
        File.Move(tempPath, path, true);
    }

    /// <summary>
    /// Stores the result of a finished stage, replacing an earlier entry of the same stage. Hearts
    /// never go down on a replay.
    /// </summary>
    public static void AddToStageToSaveData(StageInfo _info)
    {
        if (_info == null || string.IsNullOrEmpty(_info.name))
        {
            return;
        }
        if (_info.collectedItems == null)
        {
            _info.collectedItems = new SaveableVector3[0];
        }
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
        SaveData loaded = null;
        if (File.Exists(_path))
        {
            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(SaveData));
                using (FileStream stream = new FileStream(_path, FileMode.Open))
                {
                    loaded = serializer.Deserialize(stream) as SaveData;
                }
            }
            catch (Exception e)
            {
                Debug.LogError("Save file " + _path + " could not be read, starting fresh: " + e.Message);
            }
        }
        if (loaded == null)
        {
            loaded = new SaveData();
        }
        // Entries without a list come from hand-edited or older files.
        if (loaded.stageInfos == null)
        {
            loaded.stageInfos = new StageInfo[0];
        }
        foreach (StageInfo info in loaded.stageInfos)
        {
            if (info.collectedItems == null)
            {
                info.collectedItems = new SaveableVector3[0];
            }
        }
        return loaded;
    }

    #region settings

    /// <summary>
    /// The settings screen writes gamesettings.json into the Steam user's folder; older builds (and
    /// the sound toggle) keep it directly in persistentDataPath. The user's file wins.
    /// </summary>
    static string GetSettingsFile()
    {
        string userFile = OSspecificVars.GetDirectoryFilePath() + "/gamesettings.json";
        if (File.Exists(userFile))
        {
            return userFile;
        }
        return Application.persistentDataPath + "/gamesettings.json";
    }

    /// <summary>
    /// Applies the saved display and audio settings. Without a file the defaults of GameSettings
    /// are used with the largest supported resolution.
    /// </summary>
    public static void LoadSettings()
    {
        GameSettings settings = new GameSettings();
        string file = GetSettingsFile();
        Resolution[] resolutions = Screen.resolutions;
        int resIndex = resolutions.Length - 1;
        if (File.Exists(file))
        {
            try
            {
                GameSettings loaded = JsonUtility.FromJson<GameSettings>(File.ReadAllText(file));
                if (loaded != null)
                {
                    settings = loaded;
                    resIndex = settings.resolutionIndex;
                }
            }
            catch (Exception e)
            {
                Debug.LogError("Settings " + file + " could not be read: " + e.Message);
            }
        }

        // Stored volumes are percentages; 80 becomes a category volume of 0.8.
        AudioController.SetCategoryVolume("music", settings.musicVolume / 100f);
        AudioController.SetCategoryVolume("fx", settings.fxVolume / 100f);
        AudioListener.volume = settings.soundOn ? 1f : 0f;
        QualitySettings.masterTextureLimit = settings.textureQuality;

        // An index saved on a machine with more resolutions falls back to the largest one here.
        if (resolutions.Length > 0)
        {
            if (resIndex < 0 || resIndex >= resolutions.Length)
            {
                resIndex = resolutions.Length - 1;
            }
            Screen.SetResolution(resolutions[resIndex].width, resolutions[resIndex].height, settings.fullscreen);
        }
        Screen.fullScreen = settings.fullscreen;
        QualitySettings.vSyncCount = settings.vSync ? 1 : 0;
    }

    #endregion
}
