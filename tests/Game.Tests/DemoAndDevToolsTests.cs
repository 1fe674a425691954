/*
 * Runs the player in trade-fair mode and with the boot scene's dev tools. The tests check the
 * scene changes caused by presses, idle time and keys, the menu reloading in another language, and
 * the numbering of screenshots.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The trade-fair build (the player's --trade-fair) and the dev tools that the boot scene creates.
public class DemoAndDevToolsTests
{
    [Fact]
    public void APressStartsHill01PressesKeepItAndThreeHundredIdleSecondsGoBackToMesseIdle()
    {
        // The last argument turns on trade-fair mode. The press at 200 seconds restarts the idle
        // count, so Hill_01 still holds at 400 seconds, and only 101 seconds later (301 idle) does
        // MesseIdle return.
        string log = PlayerRun.Run("wait 9\nscene\ndump\ndown\nup\nframes 2\nscene\nwait 200\ndown\nup\nwait 200\nscene\nwait 101\nquit\n", null, null, null, true);

        Assert.Contains("> scene\nMesseIdle\n", log);
        Assert.Contains("\"Click to play!\"", log);
        Assert.Contains("> frames 2\n> scene\nHill_01\n", log);
        Assert.Contains("> wait 200\n> scene\nHill_01\n", log);
        Assert.Equal("MesseIdle", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void ALanguageKeyReloadsTheMenuInThatLanguageAndKTakesNumberedScreenshots()
    {
        string log = PlayerRun.Run("wait 9\nkey 2\nwait 1\nkey k\nkey k\nquit\n");

        Assert.Equal("StartScreen", SceneManager.GetActiveScene().name);
        Assert.Equal("Spielen", GameObject.Find("PlayButton/Label").GetComponent<TMPro.TextMeshPro>().text);
        Assert.True(log.IndexOf("screenshot screenshot1.png") < log.IndexOf("screenshot screenshot2.png"), log);
    }
}
