using System.IO;
using Facebook.Unity;
using GameSparks.Core;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// Runs the example's scenes in a test: a clean server and stand-ins, PlayerPrefs and remote
/// settings in a fresh folder; each Launch is a start of the program on that folder.
/// </summary>
public class TestHost
{
    public TestHost()
    {
        string folder = Directory.CreateTempSubdirectory("game").FullName;
        GSServer.Reset();
        FB.LogOut();
        PlayGamesPlatform.SignInAvailable = false;
        PlayGamesPlatform.Instance.SignOut();
        UniRate.Instance.PromptCount = 0;
        StandardPurchasingModule.AnswerPaid = false;
        Engine.PlayerPrefsPath = Path.Combine(folder, "player.prefs.json");
        Engine.RemoteSettingsPath = Path.Combine(folder, "remote-settings.json");
    }

    public void RemoteSettings(string json)
    {
        File.WriteAllText(Engine.RemoteSettingsPath, json);
    }

    /// <summary>
    /// Loads Startup as the program does; with the server, runs until Main is up and its play
    /// screen has opened.
    /// </summary>
    public void Launch(bool server = true)
    {
        Engine.Reset();
        Program.Start(server);
        if (server)
        {
            Run(1.5f);
        }
    }

    public void Run(float seconds)
    {
        Program.Wait(seconds);
    }

    public void Tap()
    {
        Program.Tap();
    }

    public object Press(string component, string method, string arg = null)
    {
        return Program.Press(component, method, arg);
    }

    /// <summary>
    /// The n-th such component on an active object, or null.
    /// </summary>
    public static T Find<T>(int n = 0) where T : Component
    {
        return (T)Program.Find(typeof(T), n);
    }
}
