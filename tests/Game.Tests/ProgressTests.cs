/*
 * Progress is written through GameStats and SaveLoadManager and then checked after
 * SaveLoadManager.Reload, so each assertion reads back the saved state. Each of the first two
 * tests first points the data path at an empty temporary folder, so no earlier save leaks in. The
 * last test plays a stage through PlayerRun and checks which unlocks that run saved.
 */
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// Progress lives in the save file of the Steam user (SaveLoadManager, GameStats).
public class ProgressTests
{
    /// <summary>
    /// The data path has to be set before Reload, or Reload would read the previous folder's save.
    /// </summary>
    static void NewSaveFolder()
    {
        EngineLoop.SetDataPath(PlayerRun.NewDataFolder());
        SaveLoadManager.Reload();
    }

    [Fact]
    public void StagesSectorsAndHeartsAreKeptAcrossASaveAndLoad()
    {
        NewSaveFolder();
        GameStats.SetIsCleared("Hill_01");
        GameStats.SetUnlocked("Hill_02");
        GameStats.SetSectorCleared(StageList.SectorKeys.Hills_01);
        SaveLoadManager.AddToStageToSaveData(new StageInfo { name = "Hill_01", heartsEarned = 3, state = 2 });
        // A replay with fewer hearts keeps the best result.
        SaveLoadManager.AddToStageToSaveData(new StageInfo { name = "Hill_01", heartsEarned = 1, state = 2, undoUsed = true });

        SaveLoadManager.Reload();

        Assert.True(GameStats.isCleared("Hill_01"));
        Assert.True(GameStats.isOnlyUnlocked("Hill_02"));
        Assert.False(GameStats.isCleared("Hill_03"));
        Assert.True(GameStats.isSectorCleared(StageList.SectorKeys.Hills_01));
        Assert.False(GameStats.isSectorCleared(StageList.SectorKeys.Hills_02));
        Assert.Equal(3, GameStats.GetHearts("Hill_01"));
        // The replay at the same stage name updates the stored entry rather than adding a second
        // one.
        Assert.Single(SaveLoadManager.Load().stageInfos);
    }

    [Fact]
    public void MoneyIsTheGoodiesCollectedLessWhatWasSpent()
    {
        NewSaveFolder();
        SaveableVector3[] goodies = { new SaveableVector3(1, 0, 2), new SaveableVector3(3, 1, 2), new SaveableVector3(0, 0, 0) };
        SaveLoadManager.AddToStageToSaveData(new StageInfo { name = "Hill_04", collectedItems = goodies });
        int removed = 0;
        // Counts how many times the money-removed event fires.
        GameStats.MoneyChanged onRemoved = () => removed++;
        GameStats.OnMoneyRemoved += onRemoved;

        GameStats.SpendMoney(2);
        // Unsubscribed before Reload, so later events are not counted and the static event does
        // not keep this handler into other tests.
        GameStats.OnMoneyRemoved -= onRemoved;
        SaveLoadManager.Reload();

        Assert.Equal(1, removed);
        // Three goodies collected minus two spent leaves 1.
        Assert.Equal(1, GameStats.GetMoneyAvailable());
        Assert.Equal(new SaveableVector3(3, 1, 2), SaveLoadManager.GetStageInfo("Hill_04").collectedItems[1]);
    }

    [Fact]
    public void FinishingAStageUnlocksTheBonusStageOfACollectedBonusItemOnly()
    {
        PlayerRun.Start("Hill_01");
        // Two goodies of the row are bonus unlock items: Love's way to the Buzzer, from the goodie at
        // x 3 along the row, passes the one at x 10 and leaves the one at x 2.
        Goodie passed = GameObject.Find("Goodie_10_2_7").GetComponent<Goodie>();
        Goodie left = GameObject.Find("Goodie_2_2_7").GetComponent<Goodie>();
        // Both goodies get different bonus stages, so the stages that become unlocked show which
        // goodie was collected.
        passed.isBonusUnlockItem = left.isBonusUnlockItem = true;
        passed.bonusStageToUnlock = "GuestTwo_01";
        left.bonusStageToUnlock = "GuestTwo_02";

        PlayerRun.Do(LevelTests.Started + "tap 3 1.5 7\nwait 5\ntap 10 1.5 7\nwait 6\ntap 10 1.5 8\nwait 12");

        Assert.True(GameStats.isCleared("Hill_01"));
        Assert.True(GameStats.isOnlyUnlocked("GuestTwo_01"));
        Assert.False(GameStats.isOnlyUnlocked("GuestTwo_02"));
    }
}
