/*
 * Drives the player through level select and through finishing the story's last stage. The tests
 * check that a stage with a cutscene goes through the Intro or Outro scene, what that scene plays,
 * and which scene comes after it.
 */
using UnityEngine.SceneManagement;
using Xunit;

// LevelList.json gives Hill_01 the timeline Intro before it and Space_20, the story's last stage, the
// video Outro after it.
public class CutsceneTests
{
    [Fact]
    public void AStageChosenInLevelSelectPlaysItsTimelineOutThenLoadsTheStage()
    {
        // The scene command lands while Intro is showing. The final 3.5 seconds let the timeline
        // run out, so the stage loads with no stop in the log.
        string log = PlayerRun.Run("wait 9\nclick PlayButton\nwait 2\nclick World_Hills_01\nwait 2\nclick LevelButton(Clone)#1\nwait 2\nscene\nwait 3.5\nquit\n");

        Assert.Contains("> scene\nIntro\n", log);
        Assert.Contains("[timeline] play IntroTimeline", log);
        Assert.Equal("Hill_01", SceneManager.GetActiveScene().name);
        Assert.DoesNotContain("[timeline] stop", log);
    }

    [Fact]
    public void FinishingTheStorysLastStagePlaysItsVideoWhichEscapeSkipsAtOnce()
    {
        string log = PlayerRun.Run(LevelTests.Started + LevelTests.LoveCollectsEveryGoodieAndReachesTheBuzzer
            + "click NextStage\nwait 2\nscene\nkey escape\nwait 0.6\nquit\n", null, "Space_20");

        Assert.Contains("> scene\nOutro\n", log);
        Assert.Contains("[video] play OutroVideo", log);
        Assert.Equal("WorldMap_02", SceneManager.GetActiveScene().name);
    }
}
