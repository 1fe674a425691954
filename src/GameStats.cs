using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's progress and totals, read from and written to the save file through
/// SaveLoadManager. A "cleared" sector is one that is open on the world map (bought bonus worlds
/// count as cleared). A stage is playable once it is cleared or unlocked.
/// Money is earned by collecting goodies and spent on bonus worlds.
/// </summary>
public static class GameStats
{
    public delegate void MoneyChanged();
    public static event MoneyChanged OnMoneyRemoved;

    static SaveData Data
    {
        get { return SaveLoadManager.Load(); }
    }

    /// <summary>
    /// Reads the save file again, so the totals below come from what is on disk.
    /// </summary>
    public static void RefreshData()
    {
        SaveLoadManager.Reload();
    }

    #region sectors and stages

    public static void SetSectorCleared(StageList.SectorKeys _sector)
    {
        if (AddOnce(Data.clearedSectors, _sector.ToString()))
        {
            Debug.Log("sector " + _sector + " cleared");
        }
    }

    public static bool isSectorCleared(StageList.SectorKeys _sector)
    {
        return Data.clearedSectors.Contains(_sector.ToString());
    }

    public static void SetIsCleared(string _stage)
    {
        AddOnce(Data.clearedStages, _stage);
    }

    /// <summary>
    /// True for every playable stage: cleared ones and those unlocked by finishing the one before.
    /// </summary>
    public static bool isCleared(string _stage)
    {
        return Data.clearedStages.Contains(_stage) || Data.unlockedStages.Contains(_stage);
    }

    public static void SetUnlocked(string _stage)
    {
        AddOnce(Data.unlockedStages, _stage);
    }

    /// <summary>
    /// Looks only at the unlock record: true once something unlocked the stage, whether or not it
    /// has been played since.
    /// </summary>
    public static bool isOnlyUnlocked(string _stage)
    {
        return Data.unlockedStages.Contains(_stage);
    }

    public static int GetHearts(string _stage)
    {
        StageInfo info = SaveLoadManager.GetStageInfo(_stage);
        return info == null ? 0 : info.heartsEarned;
    }

    // Adds and saves; empty names (no next stage) are ignored.
    static bool AddOnce(List<string> _list, string _entry)
    {
        if (string.IsNullOrEmpty(_entry) || _list.Contains(_entry))
        {
            return false;
        }
        _list.Add(_entry);
        SaveLoadManager.Save();
        return true;
    }

    #endregion

    #region totals

    public static int GetAlltimeCollected()
    {
        int collected = 0;
        foreach (StageInfo info in Data.stageInfos)
        {
            collected += info.collectedItems.Length;
        }
        return collected;
    }

    public static int GetKillAmount()
    {
        int killed = 0;
        foreach (StageInfo info in Data.stageInfos)
        {
            killed += info.otherOnesKilled;
        }
        return killed;
    }

    public static int GetLevelsWithNoUndoCleared()
    {
        int count = 0;
        foreach (StageInfo info in Data.stageInfos)
        {
            if (info.state == 2 && !info.undoUsed)
            {
                count++;
            }
        }
        return count;
    }

    public static void AddLoveTalk(int _amount)
    {
        if (_amount == 0)
        {
            return;
        }
        Data.loveTalk += _amount;
        SaveLoadManager.Save();
    }

    public static void AddHateTalk(int _amount)
    {
        if (_amount == 0)
        {
            return;
        }
        Data.hateTalk += _amount;
        SaveLoadManager.Save();
    }

    public static int GetLoveTalk()
    {
        return Data.loveTalk;
    }

    public static int GetHateTalk()
    {
        return Data.hateTalk;
    }

    #endregion

    #region money

    public static int GetMoneyAvailable()
    {
        return GetAlltimeCollected() - Data.moneySpent;
    }

    public static void SpendMoney(int _amount)
    {
        Data.moneySpent += _amount;
        SaveLoadManager.Save();
        if (OnMoneyRemoved != null)
        {
            OnMoneyRemoved();
        }
    }

    #endregion

    #region online player

    public static string GetPlayerId()
    {
        return Data.playerId;
    }

    public static void SetPlayerId(string _id)
    {
        Data.playerId = _id;
        SaveLoadManager.Save();
    }

    public static string GetPlayerName()
    {
        return Data.playerName;
    }

    public static void SetPlayerName(string _name)
    {
        Data.playerName = _name;
        SaveLoadManager.Save();
    }

    public static void SetPlayerPassword(string _password)
    {
        Data.playerPassword = _password;
        SaveLoadManager.Save();
    }

    public static int GetAvatarId()
    {
        return Data.avatarId;
    }

    public static int GetPlayerMoney()
    {
        return Data.playerMoney;
    }

    /// <summary>
    /// Remembers the account the server reported, so the next start is logged in as that user.
    /// </summary>
    public static void SaveUserLocally(string _id, string _name, int _avatarId, int _money)
    {
        SaveData data = Data;
        data.playerId = _id;
        data.playerName = _name;
        data.avatarId = _avatarId;
        data.playerMoney = _money;
        SaveLoadManager.Save();
    }

    #endregion
}
