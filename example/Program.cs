// The start: Unity is the host and cannot run here, so this builds the splash and boot scenes in code,
// plays frames on the engine stand-in against the server stand-in, and prints what the game did.
using System;
using System.Threading;
using RealBasketball.Core;
using RealBasketball.Network;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Scenes
{
    static GameObject Child(GameObject parent, string name)
    {
        var go = new GameObject(name);
        go.transform.parent = parent.transform;
        return go;
    }

    static AudioClip Clip(string name)
    {
        return new AudioClip { name = name };
    }

    /// <summary>The splash scene: GoToMainScene with its logo, faded out at first.</summary>
    public static GoToMainScene Splash()
    {
        var splash = new GameObject("Splash");
        var logo = Child(splash, "Logo").AddComponent<Image>();
        logo.color = new Color(1, 1, 1, 0);
        var script = splash.AddComponent<GoToMainScene>();
        Host.SetField(script, "_logo", logo);
        return script;
    }

    /// <summary>The message box with its labels, buttons and sound, and the scene's Localization.</summary>
    public static MessageScript MessageBox()
    {
        new GameObject("Localization").AddComponent<Localization>();
        var root = new GameObject("MessageBox");
        var script = root.AddComponent<MessageScript>();
        script.soundManager = root.AddComponent<SoundManager>();
        script.infoSound = Clip("info");
        script.questionSound = Clip("question");
        script.warningSound = Clip("warning");
        script.messageBox = Child(root, "Box");
        script.messageText = Child(script.messageBox, "Text").AddComponent<UILabel>();
        script.btnOk = Child(script.messageBox, "BtnOk");
        script.btnOkLabel = Child(script.btnOk, "Label").AddComponent<UILabel>();
        script.btnCancel = Child(script.messageBox, "BtnCancel");
        script.btnCancelLabel = Child(script.btnCancel, "Label").AddComponent<UILabel>();
        script.waiting = Child(script.messageBox, "Waiting");
        script.messageBox.SetActiveRecursively(false);
        return script;
    }

    /// <summary>The boot scene: the kept singletons, the consent panel and the message box.</summary>
    public static GameController Boot()
    {
        MessageBox();
        new GameObject("AdjustManager").AddComponent<AdjustManager>();
        new GameObject("PushNotificationController").AddComponent<PushNotificationController>();
        var gdpr = new GameObject("GDPR").AddComponent<GDPR_Controller>();
        gdpr.panel = Child(gdpr.gameObject, "Panel");
        gdpr.panel.SetActive(false);
        return new GameObject("GameController").AddComponent<GameController>();
    }
}

public static class Program
{
    public static void Main(string[] args)
    {
        var server = new GameServer.Server();
        int port = server.Start(args.Length > 0 ? int.Parse(args[0]) : 0);
        WebSettings.ServerUrl = "http://127.0.0.1:" + port + "/";
        Console.WriteLine("Server stand-in at " + WebSettings.ServerUrl);

        Host.Reset("Splash");
        Scenes.Splash();
        Scenes.Boot();
        var box = UnityEngine.Object.FindObjectOfType<MessageScript>();
        string shown = null;
        Func<bool> menuShown = () => SceneManager.GetActiveScene().name == "Menu";

        // Frames at the device's pace, until the menu is up and the store knows its prices.
        for (int frame = 0; frame < 1200 && !(menuShown() && Setting.ticketPrices.Count > 0); frame++)
        {
            Host.Play();
            if (box != null && box.messageBox.activeSelf && box.messageText.text != shown)
            {
                shown = box.messageText.text;
                Console.WriteLine("Message: " + shown);
            }
            Thread.Sleep(16);
        }

        Console.WriteLine("Active scene: " + SceneManager.GetActiveScene().name + " (Splash loaded: " + SceneManager.GetSceneByName("Splash").isLoaded + ")");
        var player = BackendServices.Instance.Player;
        if (player == null)
        {
            Console.WriteLine("No player: the login did not succeed.");
        }
        else
        {
            Console.WriteLine("Registered player " + player.Id + " (" + player.Name + "), stored id " + UserPrefs.GetString(BackendServices.USER_ID_PREF_KEY));
            Console.WriteLine("Coins " + player.SoftCurrencyAmount + ", tickets " + player.HardCurrencyAmount + ", trophies " + player.Trophies.Count);
            Console.WriteLine("Store items " + BackendServices.Instance.StoreItems.Count + ", IAP items " + BackendServices.Instance.IAPItems.Count + ", ticket pack price " + BackendServices.Instance.GetProductPrice("ticket_pack_1"));
        }
        server.Stop();
    }
}
