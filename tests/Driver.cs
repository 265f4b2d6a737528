using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Boots the host once per test process, with the game server in the process on a free loopback
/// port, and types commands as a player does; returns what they printed.
/// </summary>
static class Driver
{
    public static int Port;
    static bool booted;

    public static string Run(params string[] commands) { return Run(false, commands); }

    public static string Run(bool realTime, params string[] commands)
    {
        Boot();
        TextWriter console = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        try
        {
            foreach (string command in commands)
                Program.Execute(command, realTime);
        }
        finally
        {
            Console.SetOut(console);
        }
        return output.ToString();
    }

    /// <summary>
    /// Back to the menu with no unfinished game kept for resuming.
    /// </summary>
    public static void ToMenu()
    {
        Boot();
        SceneManager.LoadScene("menu");
        Run("wait 0.04");
        GameData.GetData().savedGame = default(SavedGameData);
    }

    public static int FreePort()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    static void Boot()
    {
        if (booted)
            return;
        booted = true;
        Port = FreePort();
        GameServer.Server.Start(Port);
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", Directory.CreateTempSubdirectory().FullName);
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", "ws://127.0.0.1:" + Port + "/");
        Environment.SetEnvironmentVariable("GAME_PLATFORM", "Android");
        Program.Boot();
    }
}
