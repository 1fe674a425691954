/*
 * Runs the online world and the level editor against a local web server on a free port. Each test
 * gets its own server and data folder, and the server stops when xUnit disposes the class. The
 * tests cover account creation, code checks, login, and uploading, listing and scoring a level.
 * They read overlay texts, GameStats and the server's data file.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;
using UnityEngine.SceneManagement;
using WebServer;
using Xunit;

// The online world through the player, against the web server stand-in on a free port of this
// machine, handed to the player as its server setting.
public class OnlineTests : IDisposable
{
    /// <summary>
    /// xUnit creates a new instance for each test, so no two tests share a server.
    /// </summary>
    readonly WebServerStandIn server = new WebServerStandIn();
    readonly string host;

    public OnlineTests()
    {
        // Port 0 lets the server choose a free port; Start returns that port, and host hands
        // address and port to the player as its server setting.
        host = "127.0.0.1:" + server.Start(0, PlayerRun.NewDataFolder());
    }

    public void Dispose()
    {
        server.Stop();
    }

    // The code the real service mails; the stand-in keeps it with the account.
    string CodeOf(string name)
    {
        // Parses the server's JSON data file and returns the Code of the first user with that
        // Name; First throws if there is none.
        using (JsonDocument store = JsonDocument.Parse(File.ReadAllText(server.DataFile)))
            return store.RootElement.GetProperty("Users").EnumerateArray().First(u => u.GetProperty("Name").GetString() == name).GetProperty("Code").GetString();
    }

    static string Overlay()
    {
        return GameObject.Find("OkOverlay/Text").GetComponent<TMPro.TextMeshPro>().text;
    }

    /// <summary>
    /// Picks the avatar to the right, then fills the four fields in order: name, password twice,
    /// mail. That avatar later reads back as id 2.
    /// </summary>
    const string CreateAlice = "click Create\nframes 2\nclick AvatarRight\ngui field 0\ntype alice\ngui field 1\ntype secret\ngui field 2\ntype secret\ngui field 3\ntype a@b.c\nclick CreateAccept\nwait 1";
    /// <summary>
    /// Five backspaces clear a five-letter entry such as alice or wrong; with one more they clear
    /// the six-digit code.
    /// </summary>
    const string Backspaces = "key backspace\nkey backspace\nkey backspace\nkey backspace\nkey backspace";

    [Fact]
    public void AnAccountIsCreatedVerifiedWithItsCodeAndLoggedInAndATakenNameOrAWrongPasswordIsRefused()
    {
        PlayerRun.Start("OpenWorld02", null, host);
        PlayerRun.Do("wait 1\nclick AvatarButton\nframes 2\n" + CreateAlice);
        Assert.Equal("We sent you an verification code please enter it below", Overlay());

        PlayerRun.Do("gui field 0\ntype 000000\nclick OverlayOk\nwait 1");
        Assert.Equal("Validation Failed. Please Try Again", Overlay());
        // Registering again sends a new code.
        PlayerRun.Do("click OverlayOk\nframes 2\nclick CreateAccept\nwait 1\ngui field 0\n" + Backspaces + "\nkey backspace");
        PlayerRun.Do("type " + CodeOf("alice") + "\nclick OverlayOk\nwait 1");
        Assert.Equal("Welcome To the World Of Love and Hate!", Overlay());
        string alice = GameStats.GetPlayerId();
        Assert.NotEqual("0", alice);
        Assert.Equal(2, GameStats.GetAvatarId());

        // After logout, the create fields still hold alice, so creating again retries the taken
        // name.
        PlayerRun.Do("click OverlayOk\nframes 2\nclick Logout\nwait 1\nclick Create\nframes 2\nclick CreateAccept\nwait 1");
        Assert.Equal("Username allready exists! Please choose a different one.", Overlay());
        Assert.Equal("0", GameStats.GetPlayerId());

        PlayerRun.Do("click OverlayOk\nframes 2\nclick CreateCancel\nframes 2\nclick Login\nframes 2\ngui field 0\n" + Backspaces + "\ntype alice\ngui field 1\nkey backspace\ntype wrong\nclick LoginAccept\nwait 1");
        Assert.Equal("Password or Username is not correct", Overlay());
        Assert.Equal("0", GameStats.GetPlayerId());
        PlayerRun.Do("click OverlayOk\nframes 2\ngui field 1\n" + Backspaces + "\ntype secret\nclick LoginAccept\nwait 1");
        Assert.Equal("perfect you are in", Overlay());
        Assert.Equal(alice, GameStats.GetPlayerId());
        PlayerRun.Do("click OverlayOk\nframes 2\nclick StatsTab\nframes 2");
        // The account was made during this run, so Member since shows today's date as
        // year-month-day.
        Assert.Equal(DateTime.Now.ToString("yyyy-MM-dd"), GameObject.Find("Stats/MemberSince").GetComponent<TextMesh>().text);
    }

    // Love on a block beside the Buzzer, in the editor: the first piece goes to (10,10,10).
    const string EditLevel = "frames 3\nmouse 960 540\ndown\nup\nwait 1\nclick ItemButton(Clone)#2\ntap 9.5 10 10\nwait 1\nclick ItemButton(Clone)#3\ntap 10 10.5 10\nwait 1\n";
    /// <summary>
    /// Starts the test play and taps the Buzzer at (9,10,10) from the side; eight seconds let
    /// Love's walk onto it finish.
    /// </summary>
    const string PlayToTheBuzzer = "frames 2\nclick StartButton\nwait 5\ntap 9 10.5 10\nwait 8\n";

    [Fact]
    public void ALevelMadeInTheEditorIsTestPlayedNamedUploadedAndListed()
    {
        PlayerRun.Start("Editor02", null, host);
        // When the test play finishes, field 0 takes the level's name and UploadButton sends it.
        PlayerRun.Do(EditLevel + "click PlayButton\nframes 3\n" + PlayToTheBuzzer + "gui field 0\ntype Mine\nclick UploadButton\nwait 1");
        Assert.Equal("Gratulation! Upload Successfull! Eryone can play your stage now.", GameObject.Find("OverlayBox/Info").GetComponent<TMPro.TextMeshPro>().text);

        PlayerRun.Do("click OverlayOk\nwait 2\nframes 2\nclick ExitButton\nwait 1");
        Assert.Equal("OpenWorld02", SceneManager.GetActiveScene().name);
        // The listing gives each uploaded level an object named Level_ followed by its name.
        Assert.NotNull(GameObject.Find("Level_Mine"));
    }

    [Fact]
    public void AnUploadedLevelIsListedPlayedAndItsScoreShownInItsHighscore()
    {
        string data = PlayerRun.NewDataFolder();
        // This run only saves the edited level to the data folder. Its XML is then posted straight
        // to the server, with name, price and points set by the form.
        PlayerRun.Run(EditLevel + "click PlayButton\nframes 3\nquit\n", data, "Editor02");
        using (System.Net.Http.HttpClient client = new System.Net.Http.HttpClient())
        {
            var form = new System.Collections.Generic.Dictionary<string, string>
            {
                { "uniqueID", "4711" }, { "name", "Forest" }, { "score", "3" }, { "level", File.ReadAllText(Path.Combine(data, "createdStage.xml")) },
                { "creatorId", "0" }, { "price", "2" }, { "points", "3" },
            };
            // Task.Run makes GetResult block on a pool task rather than on the caller's context;
            // EnsureSuccessStatusCode throws on any non-success reply.
            System.Threading.Tasks.Task.Run(() => client.PostAsync(server.Url + "addLevel.php", new System.Net.Http.FormUrlEncodedContent(form))).GetAwaiter().GetResult().EnsureSuccessStatusCode();
        }

        PlayerRun.Start("OpenWorld02", data, host);
        PlayerRun.Do("wait 1\nclick Level_Forest\nframes 2");
        // creatorId 0 shows as Every One; the form's price and points appear as price and the
        // creator's steps.
        Assert.Equal("Forest\nby Every One\nprice: 2\nsteps of the creator: 3", GameObject.Find("InfoScreen/Info").GetComponent<TMPro.TextMeshPro>().text);
        Assert.Equal("NO HIGHSCORE YET", GameObject.Find("InfoScreen/Highscore").GetComponent<TMPro.TextMeshPro>().text);

        PlayerRun.Do("click PlayLevel\nframes 3\n" + PlayToTheBuzzer + "wait 3");
        // Finishing an uploaded level at the Buzzer ends in UploadedFinish.
        Assert.Equal(GameStateHandlerV02.GameStates.UploadedFinish, UnityEngine.Object.FindObjectOfType<GameStateHandlerV02>().gameState);
        PlayerRun.Do("click FinishExitUpload\nwait 2\nframes 2\nwait 1\nclick Level_Forest\nframes 2");
        // The one-step finish is listed as entry 0 under the name Every One.
        Assert.Equal("Highscore \n0.  Every One steps: 1\n", GameObject.Find("InfoScreen/Highscore").GetComponent<TMPro.TextMeshPro>().text);
    }
}
