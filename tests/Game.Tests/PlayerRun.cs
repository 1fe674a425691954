using System;
using System.IO;

/// <summary>Runs the player on a list of commands, with a fresh data folder, and returns what it printed;
/// or starts it and runs commands a few at a time, so that a test can look at the game in between.</summary>
static class PlayerRun
{
    public static string NewDataFolder()
    {
        string dir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        return dir;
    }

    public static string Run(string commands, string dataFolder = null, string firstScene = null, string server = null, bool tradeFair = false)
    {
        return Captured(() => Program.Run(new StringReader(commands), dataFolder ?? NewDataFolder(), firstScene, server, tradeFair));
    }

    public static string Start(string firstScene, string dataFolder = null, string server = null)
    {
        return Captured(() => Program.Start(dataFolder ?? NewDataFolder(), firstScene, server));
    }

    public static string Do(string commands)
    {
        return Captured(() =>
        {
            foreach (string line in commands.Split('\n', StringSplitOptions.RemoveEmptyEntries)) Program.Command(line);
        });
    }

    static string Captured(Action action)
    {
        TextWriter old = Console.Out;
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(old);
        }
        return log.ToString();
    }
}
