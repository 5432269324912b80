// Test helper: runs the game as the console player does (its levels from stubs/Player/Scenes.cs),
// pointed by the game's settings at the game server stand-in on 127.0.0.1.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Harness
{
    /// <summary>
    /// Named by process id, this file holds the login answer that the game server is given at start
    /// and that Launch rewrites each time.
    /// </summary>
    static readonly string loginFile = Path.Combine(Path.GetTempPath(), "laneracer-login-" + Environment.ProcessId + ".json");
    static readonly int port;

    public static GameServer Server { get; private set; }

    /// <summary>
    /// Runs once. It gets a free loopback port by binding port 0 and frees it for the server. It
    /// then points the game at that host through environment variables, starts the server and
    /// registers the scenes.
    /// </summary>
    static Harness()
    {
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        Environment.SetEnvironmentVariable("LANERACER_API_ENV", "Local");
        Environment.SetEnvironmentVariable("LANERACER_LOCAL_HOST", "127.0.0.1:" + port);
        StartServer();
        Scenes.Register();
    }

    public static void StartServer()
    {
        Server = new GameServer(port, loginFile);
        Server.Start();
    }

    /// <summary>A fresh profile and settings, the login answered with loginJson, then the player's start.</summary>
    public static void Launch(string loginJson)
    {
        File.WriteAllText(loginFile, loginJson);
        PlayerPrefs.DeleteAll();
        // PlayerProfile keeps itself in a private static field; clearing it after the preferences
        // are deleted stops one test's profile from leaking into the next.
        typeof(PlayerProfile).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        Time.timeScale = 1;
        // Held axes and a held touch would otherwise carry over from the previous test.
        Input.SetAxis("Horizontal", 0);
        Input.SetAxis("Jump", 0);
        Input.SetAxis("Fire3", 0);
        Input.Release();
        GameVariables.selectedGarageIndex = 0;
        GameVariables.selectedCarPrefabName = null;
        Engine.Errors.Clear();
        Application.LoadLevel("Setup");
        Engine.Run(0.1f);
        // Output from the launch is dropped, so a test sees only the lines printed after it.
        Engine.Lines.Clear();
    }

    public static void Launch()
    {
        Launch("{\"constants\": {}}");
    }

    public static void Click(string name)
    {
        // A missing item fails with the full list of what is drawn; otherwise the click gets 0.1 s
        // to take effect.
        Assert.True(Engine.Click(name), name + " is not on the screen: " + string.Join(", ", Engine.Screen));
        Engine.Run(0.1f);
    }

    public static bool Shows(string drawn)
    {
        return Engine.Screen.Contains(drawn);
    }
}
