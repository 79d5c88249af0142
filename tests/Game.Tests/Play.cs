using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the game as the Player does, on a fresh install, and drives it with the Player's commands.
// The engine stand-in's state is static, so the tests run one at a time.
public static class Play
{
    public static readonly List<string> Log = new List<string>();

    static Play()
    {
        Application.logMessageReceived += (text, stack, type) => Log.Add(type == LogType.Log ? text : type + ": " + text);
    }

    public static string Web
    {
        get
        {
            string dir = AppContext.BaseDirectory;
            while (!Directory.Exists(Path.Combine(dir, "stubs", "web"))) dir = Path.GetDirectoryName(dir);
            return Path.Combine(dir, "stubs", "web");
        }
    }

    /// <summary>A fresh install at the splash screen; online means the stand-in web answers.</summary>
    public static void Start(bool online = true)
    {
        Environment.SetEnvironmentVariable("STANDIN_WEB", online ? Web : null);
        EngineHost.Reset();
        AnalyticsManager.FireFireBaseInitedAction();
        AnalyticsManager.IsFirebaseInitied = false;
        AnalyticsManager.SessionCount = AnalyticsManager.InstallDays = AnalyticsManager.GameplayCount = AnalyticsManager.ConsecutiveDaysPlayed = 0;
        ChooseMode.ModeSelectNo = 1;
        Log.Clear();
        Host.Start();
    }

    public static void Run(params string[] commands)
    {
        foreach (string command in commands) Host.Execute(command);
    }

    /// <summary>From the splash screen to the menu.</summary>
    public static void ToMenu()
    {
        Start();
        Run("wait 3");
    }

    /// <summary>From the splash screen to a level's start, choosing it as a player does.</summary>
    public static void ToLevel(int mode = 1, int subMode = 1, int level = 1)
    {
        ToMenu();
        Run("tap ModeSelect " + mode, "tap SubModeClick " + subMode, "tap SelectLevel " + level, "wait 4");
    }

    /// <summary>Passes every checkpoint and stands on the parking place long enough to win.</summary>
    public static void Park()
    {
        Run("enter CheckPoint", "enter CheckPoint", "enter CheckPoint", "enter CheckPoint", "ground ParkingPlace", "wait 3");
    }

    public static T Find<T>() where T : UnityEngine.Object { return UnityEngine.Object.FindObjectOfType<T>(); }

    public static GameObject Object(string name) { return GameObject.FindGameObjectWithTag(name) ?? GameObject.Find(name); }

    public static string Scene { get { return UnityEngine.SceneManagement.SceneManager.GetActiveScene().name; } }

    public static bool Logged(string text) { return Log.Any(l => l.Contains(text)); }

    public static void NoErrors() { Assert.DoesNotContain(Log, l => l.StartsWith("Exception") || l.StartsWith("Error")); }
}
