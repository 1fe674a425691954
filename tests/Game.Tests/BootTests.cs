using System.IO;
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

    [Fact]
    public void BootAppliesTheSavedSettings()
    {
        string data = PlayerRun.NewDataFolder();
        File.WriteAllText(Path.Combine(data, "gamesettings.json"),
            "{\"resolutionIndex\":0,\"musicVolume\":30.0,\"fxVolume\":55.0,\"soundOn\":false,\"textureQuality\":1,\"fullscreen\":false,\"vSync\":true}");

        PlayerRun.Run("frames 2\nquit\n", data);

        Assert.Equal(0.3f, AudioController.GetCategoryVolume("music"), 3);
        Assert.Equal(0.55f, AudioController.GetCategoryVolume("fx"), 3);
        Assert.Equal(0f, AudioListener.volume);
        Assert.Equal(1280, Screen.width);
        Assert.False(Screen.fullScreen);
    }
}
