// The start: the host's part that Unity plays on a phone (scenes, frame loop, the player's input).
using System;
using System.Globalization;
using System.Net;
using System.Net.Sockets;

public static class Program
{
    public static int Main(string[] args)
    {
        var offsetText = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("TIME_OFFSET");
        var offset = string.IsNullOrEmpty(offsetText) ? 0 : double.Parse(offsetText, CultureInfo.InvariantCulture);
        var port = FreePort();
        using (var timeServer = TimeServerStandIn.TimeServer.Start(port, offset))
        {
            var started = DateTime.UtcNow;
            if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("TIME_SERVER_URL")))
            {
                Environment.SetEnvironmentVariable("TIME_SERVER_URL", "http://127.0.0.1:" + port);
            }
            Scenes.Launch();
            var commands = new Commands(Console.Out);
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                Console.WriteLine("> " + line);
                // The time service's clock runs on with game time, as a phone's clock runs with the game.
                timeServer.OffsetSeconds = offset + UnityEngine.Time.realtimeSinceStartup - (DateTime.UtcNow - started).TotalSeconds;
                if (!commands.Execute(line))
                {
                    break;
                }
            }
            commands.Quit();
        }
        return 0;
    }

    public static int FreePort()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint) listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }
}
