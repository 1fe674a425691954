using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The level editor through the player. The palette lists the entity prefabs in the order Block,
// Buzzer, Love, Hate, LazyOne...; the first click into the empty grid puts a piece at its centre
// (10,10,10), a click on a face puts the next one beside that face.
public class EditorTests
{
    static GameEntity PieceAt(float x, float y, float z)
    {
        Vector3 p = new Vector3(x, y, z);
        return Object.FindObjectsOfType<GameEntity>().FirstOrDefault(e => e.transform.position == p);
    }

    static string Types(LevelEditorContainer level)
    {
        return string.Join(" ", level.Blocks.Select(b => b.entityType + "@" + b.x + "," + b.y + "," + b.z + "/" + b.rY).OrderBy(s => s));
    }

    [Fact]
    public void PiecesArePlacedRotatedDeletedMovedAndTrashedAndTheTestPlayComesBackToTheSameLevel()
    {
        string data = PlayerRun.NewDataFolder();
        PlayerRun.Start("Editor02", data);
        PlayerRun.Do("frames 3\nmouse 960 540\ndown\nup\nwait 1\nclick ItemButton(Clone)#5\ntap 10 10.5 10\nwait 1\n"
            + "click ItemButton(Clone)#1\ntap 9.5 11 10\nwait 1\nclick RotateToggle\nframes 2\ntap RotateHandle\nframes 2");
        Assert.NotNull(PieceAt(10, 11, 10).GetComponent<LazyOne>());
        Assert.Equal(90, PieceAt(9, 11, 10).yRot());

        // The destroy tool frees the LazyOne's cell, so the block can be moved into it.
        PlayerRun.Do("click DestroyToggle\ntap 10 11.5 10\nframes 2");
        Assert.Null(PieceAt(10, 11, 10));
        PlayerRun.Do("click MoveToggle\nframes 2");
        Vector3 handle = Camera.main.WorldToScreenPoint(GameObject.Find("MoveX").transform.position);
        string x = handle.x.ToString(System.Globalization.CultureInfo.InvariantCulture), y = handle.y.ToString(System.Globalization.CultureInfo.InvariantCulture);
        string right = (handle.x + 70).ToString(System.Globalization.CultureInfo.InvariantCulture);
        PlayerRun.Do("mouse " + x + " " + y + "\ndown\nmouse " + right + " " + y + "\nup\nframes 2");
        Assert.Equal(90, PieceAt(10, 11, 10).yRot());

        // The trash takes the chosen piece away.
        PlayerRun.Do("click Trash\nframes 2");
        Assert.Null(PieceAt(10, 11, 10));

        PlayerRun.Do("click ItemButton(Clone)#2\ntap 9.5 10 10\nwait 1\nclick ItemButton(Clone)#3\ntap 10 10.5 10\nwait 1\n"
            + "click ItemButton(Clone)#11\ntap 9 10.5 10\nwait 1\nclick PlayButton\nframes 3");
        Assert.Equal("EditorPlay", SceneManager.GetActiveScene().name);
        string saved = Types(LevelEditorContainer.Load(Path.Combine(data, "createdStage.xml")));
        Assert.Equal("Block@10,10,10/0 Buzzer@9,10,10/0 Goodie@9,11,10/0 Love@10,11,10/0", saved);

        // Love collects the goodie on the buzzer: the built level's goodies are set up like a story stage's.
        PlayerRun.Do("frames 2\nclick StartButton\nwait 5\ntap 9 10.5 10\nwait 8");
        Assert.True(Object.FindObjectOfType<Goodie>().collected);
        PlayerRun.Do("click FinishExitUpload\nwait 2\nframes 2");
        Assert.Equal("Editor02", SceneManager.GetActiveScene().name);
        Assert.Equal(saved, Types(Object.FindObjectOfType<XmlSaver>().CreateNewContainer()));

        // A story stage chosen in level select after a test play is a story stage again.
        Assert.Equal(GameStateHandlerV02.TypesOfStage.playEditorStage, StaticGameVar.nextStageType);
        GameStats.SetSectorCleared(StageList.SectorKeys.Hills_01);
        PlayerRun.Do("click ExitButton\nframes 2\nclick ExitButton\nwait 1.5\nclick PlayButton\nwait 2\nframes 2\nclick World_Hills_01\nwait 2\nclick LevelButton(Clone)#1");
        Assert.Equal(GameStateHandlerV02.TypesOfStage.regularStory, StaticGameVar.nextStageType);
    }

    [Fact]
    public void ALevelWrittenAsXmlAndBuiltAgainHasTheSamePiecesPositionsAndRotations()
    {
        string data = PlayerRun.NewDataFolder();
        PlayerRun.Start("Editor02", data);
        PlayerRun.Do("frames 3\nmouse 960 540\ndown\nup\nwait 1\nclick ItemButton(Clone)#6\ntap 9.5 10 10\nwait 1\n"
            + "click RotateToggle\nframes 2\ntap RotateHandle\nframes 2\ntap RotateHandle\nframes 2\ntap RotateHandle\nframes 2");
        XmlSaver saver = Object.FindObjectOfType<XmlSaver>();
        saver.SaveBlocksLocal();
        LevelEditorContainer loaded = LevelEditorContainer.Load(Path.Combine(data, "createdStage.xml"));
        Assert.Equal("Block@10,10,10/0 BlowingOne@9,10,10/270", Types(loaded));

        saver.Reconstruct(loaded);
        PlayerRun.Do("frames 2");
        Assert.Equal(2, Object.FindObjectsOfType<GameEntity>().Length);
        Assert.Equal(270, PieceAt(9, 10, 10).yRot());
    }

    [Fact]
    public void TrashedAndClearedPiecesFreeTheirCells()
    {
        PlayerRun.Start("Editor02", PlayerRun.NewDataFolder());
        PlayerRun.Do("frames 3\nmouse 960 540\ndown\nup\nwait 1\ntap 10 10.5 10\nwait 1\nclick MoveToggle\nframes 2\nclick Trash\nframes 2\n"
            + "tap 10 10.5 10\nframes 2\nmouse MoveY\ndown\nmouse 10 12.2 10\nup\nframes 2");
        Assert.NotNull(PieceAt(10, 11, 10));

        // After the clear a new first piece can be moved where the old one stood.
        PlayerRun.Do("click ClearButton\nframes 2\nclick ItemButton(Clone)#1\nmouse 960 540\ndown\nup\nwait 1\nclick MoveToggle\nframes 2\n"
            + "mouse MoveY\ndown\nmouse 10 12.2 10\nup\nframes 2");
        Assert.NotNull(PieceAt(10, 11, 10));
    }

    [Fact]
    public void PiecesOutsideTheGridAreLeftOutOfTheTestPlay()
    {
        string data = PlayerRun.NewDataFolder();
        PlayerRun.Start("Editor02", data);
        PlayerRun.Do("frames 3\nmouse 960 540\ndown\nup\nwait 1\ntap 9.5 10 10\nwait 1\ntap 10 10.5 10\nwait 1\nclick MoveToggle\nframes 2");
        // One piece sits at x 20, just past the last cell; another is dragged off the grid when Play is pressed.
        PieceAt(9, 10, 10).transform.position = new Vector3(20, 10, 10);
        PlayerRun.Do("mouse MoveX\ndown\nmouse 40 11 10\nframes 2\nclick PlayButton\nup\nframes 2");
        Assert.Equal("Block@10,10,10/0", Types(LevelEditorContainer.Load(Path.Combine(data, "createdStage.xml"))));
        Assert.Equal("Block@10,10,10/0", Types(StaticGameVar.GetLastContainer()));
    }

    [Fact]
    public void AQuickClickOnADesktopThatIsNeitherWindowsNorMacPlacesAPieceWithoutAnError()
    {
        PlayerRun.Start("Editor02");
        Application.platform = RuntimePlatform.LinuxPlayer;
        string log = PlayerRun.Do("frames 3\nmouse 960 540\ndown\nup\nwait 1");
        Assert.NotNull(PieceAt(10, 10, 10));
        Assert.DoesNotContain("Exception", log);
    }
}
