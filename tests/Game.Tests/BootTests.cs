/*
 * Boots the player for eight seconds, then checks its log: the intro's sound and animation played,
 * and the door closed before build index one loaded.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class BootTests
{
    [Fact]
    public void BootRunsTheIntroClosesTheDoorAndLoadsBuildIndexOne()
    {
        string log = PlayerRun.Run("wait 8\nquit\n");

        Assert.Contains("[audio] play ambient_walk", log);
        Assert.Contains("plays Title_Entry", log);
        Assert.True(log.IndexOf("plays UI_DoorClose") < log.IndexOf("loading scene 1"), log);
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
    }
}
