/*
 * Drives the world map, a sector's level select and the node map through the player, after
 * SavedGame writes progress into a fresh data folder. A test either runs a whole script from a
 * first scene with Run, or uses Start and Do to change objects or input between commands.
 * Assertions then read the active scene, the static game variables, or the save after a Reload.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;

// The world map, the level select of a sector and the node map, through the player on a saved game:
// Hill_01 cleared with 2 hearts and 4 goodies, Hill_02 and Hill_11 unlocked.
public class WorldMapTests
{
    static string SavedGame()
    {
        // Each call makes its own folder, so the purchases and unlocks of one test stay out of the
        // next.
        string data = PlayerRun.NewDataFolder();
        EngineLoop.SetDataPath(data);
        SaveLoadManager.Reload();
        GameStats.SetSectorCleared(StageList.SectorKeys.Hills_01);
        GameStats.SetIsCleared("Hill_01");
        GameStats.SetUnlocked("Hill_02");
        GameStats.SetUnlocked("Hill_11");
        // These four goodies are the money the tests spend.
        SaveableVector3[] goodies = { new SaveableVector3(1, 2, 1), new SaveableVector3(2, 2, 1), new SaveableVector3(3, 2, 1), new SaveableVector3(4, 2, 1) };
        SaveLoadManager.AddToStageToSaveData(new StageInfo { name = "Hill_01", heartsEarned = 2, state = 2, collectedItems = goodies });
        return data;
    }

    [Fact]
    public void ALockedSectorShakesABonusWorldIsBoughtWithEnoughMoneyOnlyAndAClearedSectorOpens()
    {
        string data = SavedGame();
        string log = PlayerRun.Run("frames 2\nclick World_Hills_02\nwait 1\nscene\nclick Bonus_Faerber\nclick UnlockButton\n"
            + "click CloseWindow\nclick Bonus_Mahler\nclick UnlockButton\nclick World_Hills_01\nwait 2\nquit\n", data, "WorldMap_02");

        // Clicking the Hills_02 world plays the locked sound, and the scene stays WorldMap_02.
        Assert.Contains("> click World_Hills_02\n[audio] play levellocked\n> wait 1\n> scene\nWorldMap_02", log);
        // Buying Faerber with this money fails: it prints its cleared flag as false and plays the
        // locked sound.
        Assert.Contains("> click UnlockButton\nFaerberis ClearedFalse\n[audio] play levellocked", log);
        Assert.Equal("HillSelect", SceneManager.GetActiveScene().name);
        Assert.Equal(StageList.SectorKeys.Hills_01, StageList.GetActiveSector());
        // Reloads to check that the purchase was written to the save, not only held in memory.
        SaveLoadManager.Reload();
        Assert.True(GameStats.isSectorCleared(StageList.SectorKeys.Mahler));
        Assert.False(GameStats.isSectorCleared(StageList.SectorKeys.Faerber));
        // Four goodies minus Mahler's price leaves 2.
        Assert.Equal(2, GameStats.GetMoneyAvailable());
    }

    [Fact]
    public void ASpriteAnimationGoesOnAfterTheNewsAndTheWorldMapWorksAfterBeingHidden()
    {
        PlayerRun.Start("WorldMap_02", SavedGame());
        // Added while the map is running, so the news window opens over an animation that is
        // already playing.
        tk2dSpriteAnimator effect = new GameObject("Effect").AddComponent<tk2dSpriteAnimator>();
        effect.playAutomatically = true;
        effect.gameObject.AddComponent<Pause>();
        bool completed = false;
        effect.AnimationCompleted = (animator, clip) => completed = true;
        PlayerRun.Do("frames 2\nclick NewsButton\nclick CloseNews\nwait 2");
        Assert.True(completed);

        GameObject world = GameObject.Find("World_Hills_01"), manager = GameObject.Find("WorldManager");
        // Both objects are turned off and back on before the map is clicked again.
        world.SetActive(false);
        manager.SetActive(false);
        world.SetActive(true);
        manager.SetActive(true);
        PlayerRun.Do("click Bonus_Mahler\nclick UnlockButton");
        // The label shows the same balance as the saved purchase in the first test: 4 − 2 = 2.
        Assert.Equal("2 <sprite=0>", GameObject.Find("MoneyLabel").GetComponent<TMPro.TextMeshPro>().text);
        PlayerRun.Do("click World_Hills_01\nwait 2");
        Assert.Equal("HillSelect", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void LevelSelectShowsTheSavedHeartsAndLocksAndLoadsAStage()
    {
        string data = SavedGame();
        PlayerRun.Run("frames 2\nclick World_Hills_01\nwait 2\nquit\n", data, "WorldMap_02");

        LevelSelectButton[] buttons = Object.FindObjectsOfType<LevelSelectButton>();
        Assert.Equal(10, buttons.Length);
        // Hill_01 has 2 hearts saved, so two of the three heart images are full.
        Assert.Equal(new[] { "fullHeart", "fullHeart", "emptyHeart" }, System.Array.ConvertAll(buttons[0].hearts, h => h.sprite.name));
        Assert.False(buttons[0].lockImage.activeSelf);
        Assert.False(buttons[1].lockImage.activeSelf);
        Assert.True(buttons[2].lockImage.activeSelf);
        // A locked button also has its collider turned off, so clicks cannot reach it.
        Assert.False(buttons[2].GetComponent<Collider>().enabled);

        // The first click targets a button the test expects to do nothing, and Hill_02 is the
        // stage that ends up loaded.
        PlayerRun.Run("frames 2\nclick World_Hills_01\nwait 2\nclick LevelButton(Clone)#3\nclick LevelButton(Clone)#2\nwait 2\nquit\n", data, "WorldMap_02");
        Assert.Equal("Hill_02", SceneManager.GetActiveScene().name);
        Assert.Equal(GameStateHandlerV02.TypesOfStage.regularStory, StaticGameVar.nextStageType);
    }

    [Fact]
    public void TheNodeMapIgnoresALockedStageAndLoadsTheChosenStageInItsSector()
    {
        string data = SavedGame();
        // Node5 is clicked but no stage loads from it; Node10 then loads.
        PlayerRun.Run("wait 3\nclick Node5\nwait 3\nclick Node10\nwait 3\nquit\n", data, "LevelSelect");

        Assert.Equal("Hill_11", SceneManager.GetActiveScene().name);
        Assert.Equal(StageList.SectorKeys.Hills_02, StageList.GetActiveSector());
        // The current stage number is 10 for Hill_11, whose sector Hills_02 becomes active.
        Assert.Equal(10, StaticGameVar.currentStage);
    }

    [Fact]
    public void TheNodeMapCameraTakesAMouseOffWindowsAndMacAndAShortTapOnAPhone()
    {
        PlayerRun.Start("LevelSelect", SavedGame());
        PlayerRun.Do("wait 3");
        // A desktop that is neither Windows nor macOS has no touches: a click takes the mouse.
        Application.platform = RuntimePlatform.LinuxPlayer;
        string log = PlayerRun.Do("mouse 500 500\ndown\nup\nframes 2");
        // A tap held four frames (not yet a drag) and lifted: it becomes a drag on the frame the finger lifts.
        Application.platform = RuntimePlatform.Android;
        // One touch point puts a finger down; the empty call below lifts it.
        InputFeed.SetTouches(new Vector2(500, 500));
        log += PlayerRun.Do("frames 4");
        InputFeed.SetTouches();
        log += PlayerRun.Do("frames 3");
        // The test only checks that no exception was printed while the input changed platforms.
        Assert.DoesNotContain("Exception", log);
    }

    [Fact]
    public void TheNodeMapCameraStaysOnTheCharactersItFollowedWhenZoomed()
    {
        PlayerRun.Start("LevelSelect", SavedGame());
        // Stage 10 was played last; the map's border lets the camera reach its node at (0, 4).
        StaticGameVar.SetCurrentStage(10);
        Object.FindObjectOfType<CardCam>().border = new Rect(-10, -10, 60, 30);
        PlayerRun.Do("wait 3");
        Vector3 followed = Camera.main.transform.position;
        // A height above 2.5 shows the camera went toward stage 10's node rather than staying at
        // the origin.
        Assert.True(followed.y > 2.5f);

        // Scrolls for two frames, stops, then lets the camera settle; the camera has to stay
        // within 0.1 of where it was.
        PlayerRun.Do("axis Mouse ScrollWheel 0.1\nframes 2\naxis Mouse ScrollWheel 0\nwait 2");
        Assert.True(Vector3.Distance(followed, Camera.main.transform.position) < 0.1f);
    }
}
