/*
 * Checks which Adjust event tokens the ad logs and the AdjustManager calls record, and whether the
 * Adverty controller is given the main camera or switched off. Each test starts from the clean
 * world that GameTest sets up, then reads Adjust.trackedEvents from the Adjust stub to see what
 * reached the tracker.
 */
using System.Linq;
using Adverty;
using com.adjust.sdk;
using RealBasketball.Core;
using RealBasketball.Network;
using UnityEngine;
using Xunit;

public class AnalyticsTests : GameTest
{
    /// <summary>
    /// Gives the token of the most recent tracked event; Last throws if nothing has been tracked
    /// yet, which fails the test.
    /// </summary>
    static string LastToken()
    {
        return Adjust.trackedEvents.Last().eventToken;
    }

    [Fact]
    public void AdLogsTrackTheirAdjustEvents()
    {
        // Offline, the boot stops at the connection box and logs nobody in, so the count of four
        // at the end shows that only the four log calls below tracked anything.
        Application.internetReachability = NetworkReachability.NotReachable;
        Scenes.Boot();
        Host.Play();
        Backend.SendBannerLog("menu", "admob");
        Assert.Equal("YOUR_ADMOB_BANNER_EVENT_TOKEN", LastToken());
        Backend.SendInterstitialLog("game_over", "admob");
        Assert.Equal("YOUR_ADMOB_INTERSTITIAL_EVENT_TOKEN", LastToken());
        Backend.SendInterstitialLog("game_over", "unity");
        Assert.Equal("YOUR_UNITY_INTERSTITIAL_EVENT_TOKEN", LastToken());
        // A rewarded log from unity records the same token as an interstitial from unity.
        Backend.SendRewardedLog("continue", "unity");
        Assert.Equal("YOUR_UNITY_INTERSTITIAL_EVENT_TOKEN", LastToken());
        Assert.Equal(4, Adjust.trackedEvents.Count);
    }

    [Fact]
    public void AdjustManagerStartsAdjustAndTracksEachToken()
    {
        var manager = new GameObject("AdjustManager").AddComponent<AdjustManager>();
        // Before the first frame the manager has not started Adjust yet, so this click is not
        // tracked.
        manager.TrackCoinPackageClick();
        Assert.Empty(Adjust.trackedEvents);
        // One frame lets the manager start Adjust in the production environment; from then on each
        // call below tracks one event, in call order.
        Host.Play();
        Assert.Equal(AdjustEnvironment.Production, Adjust.config.environment);

        manager.OnGameStart_Single();
        manager.OnGameStart_Multi();
        manager.TrackCoinPackageClick();
        manager.TrackTicketPackageClick();
        manager.OnPurchaseSuccess(1.99m, "EUR", "T-1");
        Assert.Equal(new[] { "YOUR_GAME_START_SINGLE_EVENT_TOKEN", "YOUR_GAME_START_MULTI_EVENT_TOKEN", "YOUR_IAP_MONEY_CLICK_EVENT_TOKEN", "YOUR_IAP_TICKET_CLICK_EVENT_TOKEN", "YOUR_PURCHASE_EVENT_TOKEN" },
                     Adjust.trackedEvents.Select(e => e.eventToken));
        var purchase = Adjust.trackedEvents.Last();
        // The decimal price 1.99m comes back from the purchase event as the double 1.99, next to
        // the currency and transaction id passed in.
        Assert.Equal(new object[] { 1.99, "EUR", "T-1" }, new object[] { purchase.revenue, purchase.currency, purchase.transactionId });
    }

    static AdvertyController AddAdverty()
    {
        // The camera object is named MainCamera and created before the Adverty object, so it
        // already exists when the controller comes up.
        new GameObject("MainCamera").AddComponent<Camera>();
        return new GameObject("Adverty").AddComponent<AdvertyController>();
    }

    [Fact]
    public void AdvertyGetsTheMainCamera()
    {
        LogIn();
        var adverty = AddAdverty();
        Assert.True(adverty.gameObject.activeSelf);
        Assert.Same(GameObject.Find("MainCamera").GetComponent<Camera>(), AdvertySettings.mainCamera);
    }

    [Fact]
    public void AdvertyIsSwitchedOffForVipOrNoAds()
    {
        LogIn();
        Backend.VIP = true;
        Assert.False(AddAdverty().gameObject.activeSelf);
        // A switched-off controller never hands a camera to AdvertySettings.
        Assert.Null(AdvertySettings.mainCamera);

        // Relaunch clears prefs and singletons, so the VIP flag from above does not carry over and
        // only the NoAds pref causes the switch-off.
        Relaunch();
        UserPrefs.SetInt("NoAds", 1);
        LogIn();
        Assert.True(GameController.Instance.Features.NoAds);
        Assert.False(AddAdverty().gameObject.activeSelf);
    }
}
