using System;
using System.IO;

/// <summary>Runs the player on a list of commands, with a fresh data folder, and returns what it printed.</summary>
static class PlayerRun
{
    public static string NewDataFolder()
    {
        string dir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        return dir;
    }

    public static string Run(string commands, string dataFolder = null, string firstScene = null)
    {
        TextWriter old = Console.Out;
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        try
        {
            Program.Run(new StringReader(commands), dataFolder ?? NewDataFolder(), firstScene);
        }
        finally
        {
            Console.SetOut(old);
        }
        return log.ToString();
    }
}
