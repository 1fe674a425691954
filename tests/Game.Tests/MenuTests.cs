/*
 * Boots the player into the main menu and drives its buttons, the credits and the settings screen.
 * Each test checks, through the log and the scene left active, which scene or engine call a button
 * leads to. The settings test saves into a fresh data folder, then boots again on that folder to
 * see the saved values applied.
 */
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The main menu, the credits and the settings screen, through the player from the boot.
public class MenuTests
{
    /// <summary>
    /// Nine seconds of boot bring every run to StartScreen before its first command.
    /// </summary>
    const string ToMenu = "wait 9\n";

    [Fact]
    public void EachMenuButtonReachesItsSceneOrResult()
    {
        string log = PlayerRun.Run(ToMenu + "click SettingsButton\nwait 2\nscene\nclick BackButton\nwait 2\nscene\n"
            + "click CreditsButton\nwait 2\nscene\ndump\nclick WebsiteButton\nclick BackButton\nwait 2\n"
            + "click OnlineButton\nwait 2\nscene\nquit\n");

        Assert.Contains("> scene\nSettings\n> click BackButton", log);
        Assert.Contains("> scene\nStartScreen\n> click CreditsButton", log);
        Assert.Contains("> scene\nAbout\n", log);
        Assert.Contains("CreditsText (0.0, 0.0, 0.0) \"Credits", log);
        Assert.Contains("[engine] open URL http://studio-site.example/about-the-game", log);
        // OnlineButton is the run's last click, so the online world is still active after quit.
        Assert.Equal("OpenWorld02", SceneManager.GetActiveScene().name);

        PlayerRun.Run(ToMenu + "click PlayButton\nwait 2\nquit\n");
        Assert.Equal("WorldMap_02", SceneManager.GetActiveScene().name);

        log = PlayerRun.Run(ToMenu + "click WebsiteButton\nclick QuitButton\nscene\n");
        Assert.Contains("[engine] open URL http://studio.example/game-page", log);
        Assert.Contains("[engine] Application.Quit", log);
        // The quit ends the run before the scene command is read, so no scene line is logged.
        Assert.DoesNotContain("> scene", log);
    }

    [Fact]
    public void TheMenuButtonsGoOutWhenAButtonIsPressed()
    {
        PlayerRun.Run(ToMenu + "click SettingsButton\nframes 20\nquit\n");

        Assert.Equal("StartScreen", SceneManager.GetActiveScene().name);
        // Twenty frames are too few for Settings to load, but the buttons have already dropped
        // below y 0.
        Assert.True(GameObject.Find("PlayButton").transform.position.y < 0f);
    }

    [Fact]
    public void AppliedSettingsAReboundKeyAndTheSoundToggleAreKeptForTheNextStart()
    {
        string data = PlayerRun.NewDataFolder();
        PlayerRun.Run(ToMenu + "click SettingsButton\nwait 2\nset MusicSlider 30\nclick FullscreenToggle\nclick ApplyDisplay\n"
            + "click ControlsTab\nclick BindSwitch\nkey t\nclick BindZoomIn\nkey x\nclick ApplyControls\n"
            + "click BackButton\nwait 2\nclick SoundToggle\nquit\n", data);

        // Settings files sit in a folder named after the user id, inside the data folder.
        string folder = Path.Combine(data, Steamworks.SteamUser.GetSteamID().ToString());
        GameSettings saved = JsonUtility.FromJson<GameSettings>(File.ReadAllText(Path.Combine(folder, "gamesettings.json")));
        Assert.Equal(30f, saved.musicVolume);
        Assert.False(saved.fullscreen);
        Assert.False(saved.soundOn);
        // The resolution shown on a first visit is what Apply records.
        Assert.Equal(2, saved.resolutionIndex);
        InputSettings keys = JsonUtility.FromJson<InputSettings>(File.ReadAllText(Path.Combine(folder, "controllerSettings.json")));
        Assert.Equal((int)KeyCode.T, keys.SwitchId);
        Assert.Equal((int)KeyCode.X, keys.ZoomIn);

        // The second run reuses the folder, so the values below come from the saved files.
        PlayerRun.Run(ToMenu + "click SettingsButton\nwait 2\nquit\n", data);

        // The slider's 30 is applied as 0.3, the sound toggle leaves the listener at 0, and
        // ZoomOut, which was never rebound, is still F.
        Assert.Equal(0.3f, AudioController.GetCategoryVolume("music"), 3);
        Assert.Equal(0f, AudioListener.volume);
        Assert.False(Screen.fullScreen);
        Assert.Equal(1920, Screen.width);
        InputManager input = Object.FindObjectOfType<InputManager>();
        Assert.Equal(KeyCode.T, input.GetKeyForButton("Switch"));
        Assert.Equal(KeyCode.X, input.GetKeyForButton("ZoomIn"));
        Assert.Equal(KeyCode.F, input.GetKeyForButton("ZoomOut"));
    }
}
