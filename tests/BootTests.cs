/*
 * Follows the game from launch to a logged-in player: splash fade, the offline box, first
 * registration from local prefs, login of a returning player, the retry boxes on failure, the
 * consent panel, linking a social account and the singletons kept across scenes. The tests drive
 * frames with Host.Play and Until and talk to the shared local server through the GameTest
 * helpers; Requests counts the server's calls so a test can prove a step sent nothing. Because
 * that server lives for the whole run, counts are read before an action and compared afterwards,
 * never taken as absolute.
 */
using System.Linq;
using com.adjust.sdk;
using RealBasketball.Core;
using RealBasketball.Network;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;
using Xunit;

public class BootTests : GameTest
{
    [Fact]
    public void SplashHandsOverToMenuOnlyAfterTheLogoHasFadedIn()
    {
        // Restarts in the Splash scene instead of the default Main.
        Relaunch("Splash");
        var splash = Scenes.Splash();
        var logo = splash.GetComponentsInChildren<Image>()[0];

        // After 60 frames the logo is partly faded in, with alpha between 0.5 and 0.99, and the
        // menu has not been loaded yet.
        Host.Play(60);
        Assert.InRange(logo.color.a, 0.5f, 0.99f);
        Assert.Equal("Splash", SceneManager.GetActiveScene().name);

        // After 140 frames in all the logo is fully opaque and the menu has replaced the splash
        // scene.
        Host.Play(80);
        Assert.Equal(1f, logo.color.a);
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        Assert.False(SceneManager.GetSceneByName("Splash").isLoaded);
        // Compares with Unity's overloaded ==, which is true once the splash object is destroyed.
        Assert.True(splash == null);
    }

    [Fact]
    public void NoConnectionShowsOnlyOkBoxAndOkChecksAgain()
    {
        Application.internetReachability = NetworkReachability.NotReachable;
        // Counted before boot, so the later check proves that the offline retries sent no
        // registration.
        int registered = Requests("register");
        Scenes.Boot();
        Host.Play(3);
        Assert.True(Shows("No internet connection."));
        Assert.True(Box.btnOk.activeSelf);
        Assert.False(Box.btnCancel.activeSelf);

        // While still offline, OK only checks again and shows the same box.
        PressOk();
        Host.Play(3);
        Assert.True(Shows("No internet connection."));
        Assert.Equal(registered, Requests("register"));

        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        // Once the network is reachable, the same OK button goes on to register and log in.
        PressOk();
        Until(() => Backend.Player != null);
    }

    [Fact]
    public void FirstRunRegistersWithTheLocalData()
    {
        // Local progress of a first run: Coins, Tickets and Level become the player's soft
        // currency, hard currency and rank on the server.
        UserPrefs.SetInt("Coins", 150);
        UserPrefs.SetInt("Tickets", 7);
        UserPrefs.SetInt("Level", 4);
        UserPrefs.SetInt("Ball3_Avl", 1);
        UserPrefs.SetInt("Cup5", 1);
        // Ball 3 is equipped and owned (Ball3_Avl), so the loadout's ball is ball_3 and it is
        // unlocked.
        UserPrefs.SetInt("Ball", 3);
        Scenes.Boot();
        Host.Play(2);
        Assert.True(Shows("Please wait..."));
        LogIn();

        var player = Backend.Player;
        Assert.Equal(new long[] { 150, 7, 4 }, new long[] { player.SoftCurrencyAmount, player.HardCurrencyAmount, player.Rank });
        Assert.Equal(new[] { "Cup5" }, player.Trophies);
        // The new id is saved under USER_ID_PREF_KEY, which is what lets a later launch log in
        // instead of registering.
        Assert.Equal(player.Id, UserPrefs.GetString(BackendServices.USER_ID_PREF_KEY));
        Assert.NotNull(Backend.AccessToken);
        Assert.False(GameController.Instance.Features.NoAds);
        Assert.Equal("ball_3", player.Loadout.Ball.Id);
        Assert.False(player.Loadout.Ball.IsLocked);
        Assert.Equal("arena_0", player.Loadout.Arena.Id);
        Assert.Equal(3, Backend.StoreItems.Count(i => i.Id == "ball_26" || i.Id == "ball_27" || i.Id == "ball_28"));
        Assert.NotEmpty(Backend.IAPItems);
        Assert.False(Box.messageBox.activeSelf);
        Assert.NotNull(GameObject.Find("Interstitials"));
        // The analytics log carrying the new player id reaches the server without the game waiting
        // for it, so the test waits for it frame by frame.
        Until(() => Server.AnalyticLogs.ToArray().Any(log => log.Contains(player.Id)));
        Assert.Equal("$0.99", Backend.GetProductPrice("ticket_pack_1"));
    }

    [Fact]
    public void LocalItemsAndTrophiesAreReadWithinTheirRanges()
    {
        // Expected: Ball2, Ball26, Forma50, Arena1 and Cup117 are outside the ranges that are read
        // and are left out, and Forma3 is skipped because its value is 2 rather than 1.
        foreach (var key in new[] { "Ball2_Avl", "Ball3_Avl", "Ball25_Avl", "Ball26_Avl", "Forma49_Avl", "Forma50_Avl", "Arena1_Avl", "Arena3_Avl", "Cup0", "Cup116", "Cup117" })
            UserPrefs.SetInt(key, 1);
        UserPrefs.SetInt("Forma3_Avl", 2);
        Assert.Equal(new[] { "ball_3", "ball_25", "forma_49", "arena_3" }, PlayerController.ReadPurchasedItemIDs());
        Assert.Equal(new[] { "Cup0", "Cup116" }, PlayerController.ReadAchievedTrophyIDs());
    }

    [Fact]
    public void NoAdsSkipsTheInterstitials()
    {
        // The noads_Avl pref alone turns on the NoAds feature at login, and then the Interstitials
        // object is never created.
        UserPrefs.SetInt("noads_Avl", 1);
        LogIn();
        Assert.True(GameController.Instance.Features.NoAds);
        Assert.Null(GameObject.Find("Interstitials"));
    }

    [Fact]
    public void RegistrationFailureOffersToTryAgain()
    {
        // Nothing listens on port 1 of the loopback address, so the registration request fails.
        WebSettings.ServerUrl = "http://127.0.0.1:1/";
        Scenes.Boot();
        Until(() => Shows("Creating account failed."));

        // The working server address is restored before OK, so the retry registers.
        WebSettings.ServerUrl = "http://127.0.0.1:" + Server.Port + "/";
        PressOk();
        Until(() => Backend.Player != null);
    }

    [Fact]
    public void ReturningPlayerLogsInAndAnswersTheConsentPanel()
    {
        LogIn();
        string id = Backend.Player.Id;
        int registered = Requests("register");

        Relaunch();
        // With a stored id and cleared prefs otherwise, the boot logs in as that player, which the
        // unchanged register count confirms.
        UserPrefs.SetString(BackendServices.USER_ID_PREF_KEY, id);
        UserPrefs.SetInt("Tutorial", 1);
        LogIn();
        Assert.Equal(id, Backend.Player.Id);
        Assert.Equal(registered, Requests("register"));

        var gdpr = GDPR_Controller.Instance;
        Assert.True(gdpr.panel.activeSelf);
        gdpr.SendMessage("BtnDecline");
        Assert.False(gdpr.panel.activeSelf);
        // The default of -1 tells a stored 0 from a pref that was never written: declining stores
        // 0.
        Assert.Equal(0, UserPrefs.GetInt(GDPR_Controller.CONSENT_PREF_KEY, -1));
        // Without consent, the guest login is not sent to Adjust; once accepted, the same call
        // tracks one event.
        AdjustManager.sharedInstance.TrackGuestLogin();
        Assert.Empty(Adjust.trackedEvents);

        gdpr.SendMessage("BtnAccept");
        Assert.Equal(1, UserPrefs.GetInt(GDPR_Controller.CONSENT_PREF_KEY, -1));
        AdjustManager.sharedInstance.TrackGuestLogin();
        Assert.Single(Adjust.trackedEvents);
        // Once the consent is stored, asking for the panel again leaves it closed.
        gdpr.PopGDPRPanelFromStart();
        Assert.False(gdpr.panel.activeSelf);
    }

    [Fact]
    public void UnknownIdFailsLoginAndOkTriesAgain()
    {
        // No player has this id on the server, so the login fails.
        UserPrefs.SetString(BackendServices.USER_ID_PREF_KEY, "nobody");
        Scenes.Boot();
        Until(() => Shows("Login failed."));
        int logins = Requests("login");

        PressOk();
        // Each OK sends exactly one more login, and the box comes back while the id stays unknown.
        Until(() => Requests("login") == logins + 1 && Shows("Login failed."));
        Assert.Null(Backend.Player);
    }

    static bool? Link()
    {
        // The callback's bool is kept in a nullable, so null means it has not run yet; the loop
        // waits for it, and the result tells whether the link succeeded.
        bool? result = null;
        Backend.LoginWithSocial(r => result = r);
        Until(() => result != null);
        return result;
    }

    [Fact]
    public void SignedInAccountIsLinked()
    {
        LogIn();
        LocalUser.SignIn("g-1", "Alice");
        Assert.True(Link());
        Until(() => Backend.Player.LinkedAccounts.Any(a => a.SocialId == "g-1" && a.Name == "Alice"));
        Assert.Contains(Adjust.trackedEvents, e => e.eventToken == "YOUR_LOGIN_EVENT_TOKEN");

        // Linking an account that is already linked sends no further link request, even with true
        // passed.
        int links = Requests("link");
        Backend.LinkAccountToSocialPlatform(true);
        Host.Play(5);
        Assert.Equal(links, Requests("link"));
    }

    [Fact]
    public void NotSignedInSendsNothing()
    {
        LogIn();
        Assert.False(Link());
        Host.Play(5);
        Assert.Empty(Backend.Player.LinkedAccounts);
        Assert.DoesNotContain(Adjust.trackedEvents, e => e.eventToken == "YOUR_LOGIN_EVENT_TOKEN");
    }

    // A second device links the account "owner" already linked: the player is asked to switch.
    static string LinkFromSecondDevice()
    {
        LogIn();
        // The social id is built from the player's own id, so no link made by an earlier test on
        // the shared server can clash with it.
        LocalUser.SignIn("owner-" + Backend.Player.Id, "Owner");
        Link();
        Until(() => Backend.Player.LinkedAccounts.Count == 1);
        string owner = Backend.Player.Id;

        // Relaunch clears the saved id, so this is a new guest on a second device; signing in with
        // the owner's social id makes the link conflict.
        Relaunch();
        LogIn();
        LocalUser.SignIn("owner-" + owner, "Owner");
        Link();
        Until(() => Shows("Social account linked with another account."));
        // The conflict box offers Cancel as well as OK.
        Assert.True(Box.btnCancel.activeSelf);
        return owner;
    }

    [Fact]
    public void SwitchingToTheLinkedAccountLogsInAsItsOwner()
    {
        string owner = LinkFromSecondDevice();
        // OK switches to the owner's account and saves its id as the one to log in with next time.
        PressOk();
        Until(() => Backend.Player.Id == owner);
        Assert.Equal(owner, UserPrefs.GetString(BackendServices.USER_ID_PREF_KEY));
    }

    [Fact]
    public void CancellingTheSwitchIsRemembered()
    {
        string owner = LinkFromSecondDevice();
        string guest = Backend.Player.Id;
        Box.SendMessage("BtnCancel");
        // Cancel keeps the guest id and stores USER_CANCEL_LINK as 1.
        Assert.Equal(1, UserPrefs.GetInt(BackendServices.USER_CANCEL_LINK, 0));
        Assert.Equal(guest, UserPrefs.GetString(BackendServices.USER_ID_PREF_KEY));

        // With the cancel stored, a later link attempt shows no box, even after 30 frames.
        Backend.LinkAccountToSocialPlatform();
        Host.Play(30);
        Assert.False(Box.messageBox.activeSelf);
    }

    [Fact]
    public void KeptSingletonsSurviveSceneChangeAndCopiesDestroyThemselves()
    {
        LogIn();
        var game = GameController.Instance;
        var adjust = AdjustManager.sharedInstance;
        var push = PushNotificationController.sharedInstance;
        // Each copy is created after the kept instance already exists; after one frame every copy
        // has destroyed itself.
        var copies = new[] { typeof(GameController), typeof(AdjustManager), typeof(PushNotificationController) }
            .Select(t => new GameObject("Copy").AddComponent(t)).ToList();
        Host.Play();
        Assert.All(copies, c => Assert.True(c == null));

        // The scene loads asynchronously, so frames must pass before Menu is active; the kept
        // instances survive and the message box does not.
        SceneManager.LoadSceneAsync("Menu");
        Host.Play(2);
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        Assert.True(game != null && GameController.Instance == game);
        Assert.True(adjust != null && AdjustManager.sharedInstance == adjust);
        Assert.True(push != null && PushNotificationController.sharedInstance == push);
        Assert.Null(GameObject.Find("MessageBox"));
    }
}
