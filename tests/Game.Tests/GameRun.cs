/*
 * Runs the game's assembly as a separate dotnet process for one session. The save folder and time
 * offset go in through environment variables, and the commands go to standard input with each
 * semicolon made a line break. The result is everything printed to standard output followed by
 * standard error.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;

// Plays the game as a player would: the example in its own process, typed commands in, what it prints out.
public static class GameRun
{
    public static string NewSave()
    {
        var path = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(path);
        return path;
    }

    public static string Play(string save, string commands, double timeOffset = 0)
    {
        var info = new ProcessStartInfo("dotnet", "\"" + typeof(Scenes).Assembly.Location + "\"")
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            UseShellExecute = false,
        };
        info.Environment["GAME_DATA_PATH"] = save;
        info.Environment["TIME_OFFSET"] = timeOffset.ToString(CultureInfo.InvariantCulture);
        // Keeps a time server address set in this test process from reaching the child.
        info.Environment.Remove("TIME_SERVER_URL");
        using (var process = Process.Start(info))
        {
            var error = process.StandardError.ReadToEndAsync();
            process.StandardInput.Write(commands.Replace(";", "\n") + "\n");
            process.StandardInput.Close();
            var output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            return output + error.Result;
        }
    }
}
