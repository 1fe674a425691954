using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// A story stage through the player, on the placeholder layout: a floor of blocks at y 1 (x 2..10,
// z 2..8) with the Buzzer at (10,1,8); Love (3,2,3), Hate (3,2,5), LazyOne (6,2,3), BlowingOne
// (9,2,3) under its airstream, a floating block (8,5,3), LyingOne (5,2,5), DeadOne (7,2,5), ColdOne
// (9,2,5), FlyingOne (8,2,2) and nine goodies on the row z 7. Taps aim at faces the camera sees.
public class LevelTests
{
    internal const string Started = "frames 2\nclick StartButton\nwait 5\n";
    internal const string LoveCollectsEveryGoodieAndReachesTheBuzzer = "tap 2 1.5 7\nwait 5\ntap 10 1.5 7\nwait 6\ntap 10 1.5 8\nwait 12\n";

    static Vector3 At(string name) { return GameObject.Find(name).transform.position; }
    static map Level() { return Object.FindObjectOfType<map>(); }

    // A path is goal first; one that can't reach the goal gets as near as it can.
    static System.Collections.Generic.List<map.FieldNode> Path(Vector3 from, Vector3 to)
    {
        map level = Level();
        return level.CalculatePath(level.field[(int)from.x, (int)from.y, (int)from.z], level.field[(int)to.x, (int)to.y, (int)to.z]);
    }

    static bool Reachable(Vector3 from, Vector3 to)
    {
        var path = Path(from, to);
        return path.Count > 0 && path[0].pos() == to;
    }

    [Fact]
    public void AWalkATalkThatMovesACreatureAndUndoingBoth()
    {
        PlayerRun.Start("Hill_01");
        // Love's entity field is left empty, as a scene may leave it: she fetches it herself.
        GameObject.Find("Love").GetComponent<MainChar>().entityComp = null;
        PlayerRun.Do(Started + "tap 5.5 2 3\nwait 2");
        // Love talks from the side: her heart pulls the LazyOne a tile toward her.
        Assert.Equal(new Vector3(5, 2, 3), At("LazyOne"));

        PlayerRun.Do("tap 5 1.5 4\nwait 3");
        Assert.Equal(new Vector3(5, 2, 4), At("Love"));
        Assert.Equal(3, Level().GetSteps());

        PlayerRun.Do("key u\nwait 1");
        Assert.Equal(new Vector3(3, 2, 3), At("Love"));
        Assert.Equal(new Vector3(5, 2, 3), At("LazyOne"));
        PlayerRun.Do("key u\nwait 1");
        Assert.Equal(new Vector3(6, 2, 3), At("LazyOne"));
        Assert.True(Object.FindObjectOfType<SaveManager>().GetUndoUsed());
    }

    [Fact]
    public void FinishingWithEveryGoodieSavesThreeHeartsUnlocksTheNextStageAndLoadsIt()
    {
        string data = PlayerRun.NewDataFolder();
        PlayerRun.Run(Started + "tap 5.5 2 3\nwait 2\n" + LoveCollectsEveryGoodieAndReachesTheBuzzer + "click NextStage\nwait 2\nquit\n", data, "Hill_01");

        Assert.Equal("Hill_02", SceneManager.GetActiveScene().name);
        SaveLoadManager.Reload();
        StageInfo info = SaveLoadManager.GetStageInfo("Hill_01");
        Assert.Equal(3, info.heartsEarned);
        Assert.Equal(9, info.collectedItems.Length);
        Assert.True(GameStats.isCleared("Hill_01"));
        Assert.True(GameStats.isOnlyUnlocked("Hill_02"));
        bool achieved;
        Steamworks.SteamUserStats.GetAchievement("Talk_Love_01", out achieved);
        Assert.True(achieved);
    }

    [Fact]
    public void FinishingTheLastStageOfASectorOpensTheNextSector()
    {
        string data = PlayerRun.NewDataFolder();
        PlayerRun.Run(Started + LoveCollectsEveryGoodieAndReachesTheBuzzer + "quit\n", data, "Hill_10");

        SaveLoadManager.Reload();
        Assert.True(GameStats.isSectorCleared(StageList.SectorKeys.Hills_02));
        Assert.Equal(StageList.SectorKeys.Hills_02, StageList.GetActiveSector());
    }

    [Fact]
    public void PathsClimbOneLevelCrossTheAirAndNeverLeaveTheFloor()
    {
        PlayerRun.Start("Hill_01");
        PlayerRun.Do(Started);
        Vector3 love = At("Love");

        Assert.True(Reachable(love, new Vector3(10, 2, 8)));
        // On top of the LazyOne: one level up.
        Assert.True(Reachable(love, new Vector3(6, 3, 3)));
        // On the floating block: only up the BlowingOne's airstream.
        Assert.True(Reachable(love, new Vector3(8, 6, 3)));
        // Beyond the floor's edge there is nothing to stand on.
        Assert.False(Reachable(love, new Vector3(1, 2, 3)));
        // The shortest way, 7 tiles along x and 5 along z, however often it was searched before.
        Assert.Equal(12, Path(love, new Vector3(10, 2, 8)).Count);
        Assert.Equal(12, Path(love, new Vector3(10, 2, 8)).Count);

        PlayerRun.Do("tap 9 3 3\nwait 4\ntap 8 5.5 3\nwait 4");
        Assert.Equal(new Vector3(8, 6, 3), At("Love"));
    }

    [Fact]
    public void HatePushesALazyOneOffTheEdgeToItsDeathAndAColdOneSwapsPlacesWithItsTalker()
    {
        PlayerRun.Start("Hill_01");
        // Hate steps in line with the LazyOne and pushes it away, toward the floor's edge at z 2.
        PlayerRun.Do(Started + "key tab\ntap 6 1.5 4\nwait 4\ntap 5.5 2 3\nwait 2");
        Assert.Equal(new Vector3(6, 2, 2), At("LazyOne"));
        PlayerRun.Do("tap 6 2 1.5\nwait 4");
        Assert.Equal(LazyOne.States.dead, GameObject.Find("LazyOne").GetComponent<LazyOne>().state);

        PlayerRun.Do("key tab\ntap 9 1.5 6\nwait 6\ntap 9 2 4.5\nwait 4");
        Assert.Equal(new Vector3(9, 2, 5), At("Love"));
        Assert.Equal(new Vector3(9, 2, 6), At("ColdOne"));
    }

    [Fact]
    public void HoldingOnACreaturesSideAndLettingGoTalksToIt()
    {
        PlayerRun.Start("Hill_01");
        ToDoIndicator indicator = new GameObject("ToDoIndicator").AddComponent<ToDoIndicator>();
        indicator.animator = indicator.gameObject.AddComponent<tk2dSpriteAnimator>();
        indicator.camController = Camera.main.GetComponent<CamController>();

        // Held longer than a click, so only the indicator acts when the pointer lets go.
        PlayerRun.Do(Started + "mouse 5.5 2 3\ndown\nwait 1\nup\nwait 2");
        Assert.Equal(new Vector3(5, 2, 3), At("LazyOne"));
    }

    [Fact]
    public void AfterAWalkFireTakesTheTalkMarkerBackSoTheStickAimsItAgain()
    {
        PlayerRun.Start("Hill_01");
        Speak marker = new GameObject("Speak").AddComponent<Speak>();
        marker.gameCam = Camera.main;
        PlayerRun.Do(Started + "tap 5 1.5 4\nwait 3");
        Talkable aimed = marker.baseEntitie;

        PlayerRun.Do("down\naxis Horizontal2 1\nwait 1\naxis Horizontal2 0\nup");
        Assert.NotEqual(aimed, marker.baseEntitie);
    }
}
