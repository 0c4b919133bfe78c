/*
 * Covers the player's economy: buying items with coins or tickets, the buy requirements,
 * equipping, server transactions, trophies, game settings, in-app purchases through the
 * UnityPurchasing stub, the VIP subscription with restore, and the ticket window. Purchases
 * succeed only after a test sets paymentsApproved, and results that arrive over the network are
 * awaited with Until or through Outcome. The class observes player-data updates itself to count
 * the notifications a transaction sends.
 */
using System.Collections.Generic;
using System.Linq;
using com.adjust.sdk;
using RealBasketball.Core;
using RealBasketball.Network;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class StoreTests : GameTest, IObserver<PlayerDataUpdatedArgs>
{
    /// <summary>
    /// Counts the player-data notifications received once a test has attached this object.
    /// </summary>
    int _playerDataUpdates;

    void IObserver<PlayerDataUpdatedArgs>.OnNotified(object sender, PlayerDataUpdatedArgs eventArgs)
    {
        _playerDataUpdates++;
    }

    static PurchasableItem Item(string id)
    {
        // Find gives null for an id that is not in the store.
        return Backend.StoreItems.Find(i => i.Id == id);
    }

    // Runs the call with its success and failure callbacks, and answers which of them ran.
    static string Outcome(System.Action<System.Action, System.Action> call)
    {
        string outcome = null;
        // Each callback writes its own word; the loop then runs frames until one of them has run,
        // and a call that runs neither fails with a timeout.
        call(() => outcome = "ok", () => outcome = "fail");
        Until(() => outcome != null);
        return outcome;
    }

    [Fact]
    public void BuyingAnItemTakesItsPriceFromItsCurrency()
    {
        // Starting with 1000 coins and 15 tickets: ball_1 costs 500 coins (1000 → 500) and forma_3
        // costs 10 tickets (15 → 5).
        UserPrefs.SetInt("Coins", 1000);
        UserPrefs.SetInt("Tickets", 15);
        LogIn();
        var player = Backend.Player;

        Assert.Equal("ok", Outcome((ok, fail) => Backend.BuyItem("ball_1", ok, fail)));
        Assert.False(Item("ball_1").IsLocked);
        Assert.Equal(500, player.SoftCurrencyAmount);

        Assert.Equal("ok", Outcome((ok, fail) => Backend.BuyItem("forma_3", ok, fail)));
        Assert.False(Item("forma_3").IsLocked);
        Assert.Equal(5, player.HardCurrencyAmount);
        Assert.Equal(500, player.SoftCurrencyAmount);

        // The failed arena_2 purchase leaves the arena locked and the coins at 500.
        Assert.Equal("fail", Outcome((ok, fail) => Backend.BuyItem("arena_2", ok, fail)));
        Assert.True(Item("arena_2").IsLocked);
        Assert.Equal(500, player.SoftCurrencyAmount);
    }

    [Fact]
    public void CanBuyFollowsTheRequirements()
    {
        LogIn();
        var player = Backend.Player;
        // For a new player, ball_1 and ball_26 can be bought while ball_3 cannot.
        Assert.True(player.CanBuy(Item("ball_1")));
        Assert.True(player.CanBuy(Item("ball_26")));
        Assert.False(player.CanBuy(Item("ball_3")));
        // This item's only requirement has type VIP and value 1; the test shows that adding the
        // trophy Cup1 to the player makes it buyable.
        var needsTrophies = new PurchasableItem("ball_9", "", new List<ItemRequirement> { new ItemRequirement { RequirementType = ItemRequirementType.VIP, Value = 1 } }, 1, CurrencyType.MP, PurchasableItemType.Ball, "", true);
        Assert.False(player.CanBuy(needsTrophies));
        player.Trophies.Add("Cup1");
        Assert.True(player.CanBuy(needsTrophies));
    }

    [Fact]
    public void EquippingAnItemUpdatesLoadoutPrefsSettingAndServer()
    {
        LogIn();
        int equips = Requests("equip/item");
        var jersey = Item("forma_3");
        // Equipping sets the loadout, the Forma pref and Setting.currentForma at once, while the
        // equip/item request reaches the server later.
        Backend.Player.EquipItem(jersey);
        Assert.Same(jersey, Backend.Player.Loadout.Jersey);
        Assert.Equal(3, UserPrefs.GetInt("Forma", 0));
        Assert.Equal(3, Setting.currentForma);
        Until(() => Requests("equip/item") == equips + 1);
    }

    [Fact]
    public void TransactionSetsTheServerTotalsAndNotifiesListeners()
    {
        UserPrefs.SetInt("Coins", 100);
        LogIn();
        ((IObservable<PlayerDataUpdatedArgs>)GameController.Instance).Attach(this);

        // 100 coins plus 50 gives 150; tickets start at 0 here, so 3 are added to reach 3, and
        // listeners are notified once.
        Assert.Equal("ok", Outcome((ok, fail) => Backend.MakeTransaction(TransactionSource.DailyBonus, 50, 3, ok, fail)));
        Assert.Equal(150, Backend.Player.SoftCurrencyAmount);
        Assert.Equal(3, Backend.Player.HardCurrencyAmount);
        Assert.Equal(1, _playerDataUpdates);

        // Taking 500 coins from 150 fails and leaves the balance unchanged.
        Assert.Equal("fail", Outcome((ok, fail) => Backend.MakeTransaction(TransactionSource.Store, -500, 0, ok, fail)));
        Assert.Equal(150, Backend.Player.SoftCurrencyAmount);
    }

    [Fact]
    public void UnlockingATrophyAddsItsValueOnce()
    {
        UserPrefs.SetInt("Coins", 10);
        LogIn();
        // 10 coins plus the trophy's 200 gives 210.
        Backend.UnlockTrophy("Cup9", 200);
        Until(() => Backend.Player.Trophies.Contains("Cup9"));
        Assert.Equal(210, Backend.Player.SoftCurrencyAmount);

        int unlocks = Requests("trophy/add");
        // A second unlock of the same trophy still sends a request, but adds neither the trophy
        // nor its value again.
        Backend.UnlockTrophy("Cup9", 200);
        Until(() => Requests("trophy/add") == unlocks + 1);
        Host.Play(10);
        Assert.Single(Backend.Player.Trophies);
        Assert.Equal(210, Backend.Player.SoftCurrencyAmount);
    }

    [Fact]
    public void GameSettingsReachTheCallback()
    {
        LogIn();
        GameSettingsResponse settings = null;
        Backend.RequestGameSettings(response => settings = response);
        Until(() => settings != null);
    }

    [Fact]
    public void UnpaidPurchaseShowsTheFailureBox()
    {
        LogIn();
        Assert.True(Backend.IsInAppPurchaseInitialized);
        // The store prices come from the purchasing stub during login.
        Assert.Equal("$3.99", Setting.ticketPrices["ticket_pack_2"]);
        // Payments are not approved, so the purchase fails, the failure box appears, no tickets
        // are granted and no revenue event is tracked.
        Backend.BuyProduct("ticket_pack_1", null, null);
        Until(() => Shows("Operation failed."));
        Assert.Equal(0, Backend.Player.HardCurrencyAmount);
        Assert.DoesNotContain(Adjust.trackedEvents, e => e.revenue != null);
    }

    [Fact]
    public void PaidPurchasesAreValidatedAndGranted()
    {
        LogIn();
        UnityPurchasing.paymentsApproved = true;

        Assert.Equal("ok", Outcome((ok, fail) => Backend.BuyProduct("ticket_pack_2", ok, fail)));
        // ticket_pack_2 grants 50 tickets, and the validated purchase is no longer pending.
        Assert.Equal(50, Backend.Player.HardCurrencyAmount);
        Assert.Empty(UnityPurchasing.pendingPurchases);
        var payment = Adjust.trackedEvents.Last();
        // Revenue and currency match the product's price of $3.99.
        Assert.Equal(new object[] { "YOUR_PURCHASE_EVENT_TOKEN", 3.99, "USD" }, new object[] { payment.eventToken, payment.revenue, payment.currency });
        Assert.StartsWith("GPA.", payment.transactionId);

        // The product ball_dragon unlocks the store item ball_28.
        Assert.Equal("ok", Outcome((ok, fail) => Backend.BuyProduct("ball_dragon", ok, fail)));
        Assert.False(Backend.StoreItems.Find(i => i.Id == "ball_28").IsLocked);

        Assert.Equal("ok", Outcome((ok, fail) => Backend.BuyProduct("noads", ok, fail)));
        Assert.True(GameController.Instance.Features.NoAds);
    }

    [Fact]
    public void VipSubscriptionTurnsVipOnAndRestoreCallsBack()
    {
        LogIn();
        Assert.False(Backend.VIP);
        UnityPurchasing.paymentsApproved = true;
        Backend.BuyProduct("vip_subs_weekly_1", null, null);
        Until(() => Backend.VIP);
        // A subscription turns on VIP and stores VIP_SUB as 1.
        Assert.Equal(1, UserPrefs.GetInt("VIP_SUB", 0));

        // Restoring closes the wait box once it calls back, and VIP stays on.
        MessageBox.ShowWaitMessage();
        ((IObserver<RestoreTransactionsButtonPressedArgs>)Backend).OnNotified(null, new RestoreTransactionsButtonPressedArgs());
        Until(() => !Box.messageBox.activeSelf);
        Assert.True(Backend.VIP);
    }

    [Fact]
    public void TicketWindowShowsPricesAndBuysTheButtonsProduct()
    {
        LogIn();
        // At start the purchase script finds the GameScript object created right after it.
        new GameObject("Purchase").AddComponent<PurchaseScript>();
        var gameScript = new GameObject("GameScript").AddComponent<GameScript>();
        var windowObject = new GameObject("TicketWindow");
        var animation = windowObject.AddComponent<Animation>();
        var window = windowObject.AddComponent<TicketWidow>();
        // One label per product, in this order, filled with that product's price.
        window.prices = new[] { "ticket_pack_1", "ticket_pack_3" }.Select(id => new GameObject("Price_" + id).AddComponent<UILabel>()).ToArray();
        Host.Play();
        Assert.Equal(new[] { "$0.99", "$7.99" }, window.prices.Select(label => label.text));
        Assert.Same(gameScript, GameObject.Find("Purchase").GetComponent<PurchaseScript>().gameScript);

        window.BtnOpenTicket();
        Assert.True(window.isWindowOpen);
        Assert.Equal("popup_open", animation.played.Last());
        window.BtnCloseTicket();
        Assert.False(window.isWindowOpen);
        Assert.Equal("popup_close", animation.played.Last());

        UnityPurchasing.paymentsApproved = true;
        // The product id is read from the name of the object passed, so ticket_pack_1 grants 10
        // tickets after the wait box has closed.
        windowObject.SendMessage("BuyTicket", new GameObject("ticket_pack_1"));
        Assert.True(Box.waiting.activeSelf);
        Until(() => !Box.messageBox.activeSelf);
        Assert.Equal(10, Backend.Player.HardCurrencyAmount);
    }
}
