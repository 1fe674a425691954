/*
 * Reads the shipped level list directly, with no save folder or scene set up, and checks stage
 * order, sector lookup, bonus flags and cutscenes.
 */
using Xunit;

// StageList reads Resources/LevelList.json through SimpleJSON.
public class StageListTests
{
    [Fact]
    public void NextLevelNameCrossesIntoTheNextSector()
    {
        Assert.Equal("Hill_02", StageList.GetNextLevelName("Hill_01"));
        Assert.Equal("Hill_11", StageList.GetNextLevelName("Hill_10"));
        // With no following stage, the result is null.
        Assert.Null(StageList.GetNextLevelName("GuestFour_05"));
    }

    [Fact]
    public void NextLevelStaysInItsSectorAndTheLastGivesItself()
    {
        Assert.Equal("Hill_02", StageList.GetNextLevel(StageList.SectorKeys.Hills_01, "Hill_01"));
        // Within its sector, Hill_10 has no successor, so the same name comes back rather than
        // Hill_11.
        Assert.Equal("Hill_10", StageList.GetNextLevel(StageList.SectorKeys.Hills_01, "Hill_10"));
    }

    [Fact]
    public void SectorsAndBonusAreReadFromTheList()
    {
        Assert.Equal(StageList.SectorKeys.Space_02, StageList.GetSectorOfLevel("Space_11"));
        // An unknown stage name falls back to Hills_01 instead of failing.
        Assert.Equal(StageList.SectorKeys.Hills_01, StageList.GetSectorOfLevel("NoSuchStage"));
        Assert.Equal("Hills_02", StageList.GetSectorKeyOfLevel("Hill_11"));
        Assert.True(StageList.IsBonusSector(StageList.SectorKeys.Pixel));
        Assert.False(StageList.IsBonusSector(StageList.SectorKeys.Book_02));
        Assert.Equal("Book_19", StageList.GetLastLevelOfSector(StageList.SectorKeys.Book_02));
        Assert.Equal("Intro", StageList.GetStartCutscene("Hill_01"));
        Assert.Null(StageList.GetStartCutscene("Hill_02"));
        Assert.Equal("Outro", StageList.GetEndCutscene("Space_20"));
        Assert.True(StageList.IsBonus("Pixel_03"));
        Assert.False(StageList.IsBonus("Hill_03"));
    }
}
