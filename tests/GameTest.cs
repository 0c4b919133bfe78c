using System;
using System.Linq;
using System.Reflection;
using RealBasketball.Network;
using RealBasketball.Screens.Vip;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts a new world: no objects, empty prefs, fresh backend singletons, and the
/// server stand-in (one for the run) answering, also for the ad popup's address through http_proxy.
/// </summary>
public abstract class GameTest
{
    protected static readonly GameServer.Server Server = StartServer();

    static GameServer.Server StartServer()
    {
        var server = new GameServer.Server();
        int port = server.Start();
        Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + port);
        Environment.SetEnvironmentVariable("no_proxy", "127.0.0.1,localhost");
        return server;
    }

    protected GameTest() : this("Main") { }

    protected GameTest(string scene)
    {
        Relaunch(scene);
    }

    /// <summary>A new run of the game: the process's singletons are new, prefs are cleared.</summary>
    protected static void Relaunch(string scene = "Main")
    {
        Host.Reset(scene);
        WebSettings.ServerUrl = "http://127.0.0.1:" + Server.Port + "/";
        foreach (var type in new[] { typeof(BackendServices), typeof(VipController) })
            type.GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, Activator.CreateInstance(type, true));
        Setting.adShowed = false;
        Setting.ticketPrices.Clear();
    }

    protected static BackendServices Backend { get { return BackendServices.Instance; } }

    protected static MessageScript Box { get { return UnityEngine.Object.FindObjectOfType<MessageScript>(); } }

    protected static void Until(Func<bool> done)
    {
        Assert.True(Host.PlayUntil(done), "timed out");
    }

    protected static int Requests(string api)
    {
        return Server.Requests.ToArray().Count(r => r == api);
    }

    /// <summary>Boots the game and waits until the login is done and the store knows its prices.</summary>
    protected static void LogIn()
    {
        Scenes.Boot();
        Until(() => Backend.Player != null && Setting.ticketPrices.Count > 0);
    }

    protected static void PressOk()
    {
        Box.SendMessage("BtnOk");
    }

    protected static bool Shows(string text)
    {
        return Box.messageBox.activeSelf && Box.messageText.text.StartsWith(text);
    }
}
