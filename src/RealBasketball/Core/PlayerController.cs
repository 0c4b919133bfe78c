/*
 * Holds the current player's profile and keeps it in step with login, account linking, in-app
 * purchases and server transactions. Each change is broadcast to attached observers. A Player
 * arriving with one of those notifications replaces the stored one through UpdatePlayerData, which
 * carries over the existing loadout. MakeTransaction posts a currency change and, when the server
 * replies, writes the final balances into the stored Player. Static helpers rebuild a player and
 * lists of owned item and trophy IDs from locally saved preferences.
 */
using RealBasketball.Network;
using System;

namespace RealBasketball.Core
{
    public class PlayerController : IObservable<PlayerDataUpdatedArgs>, IObserver<LoginSucceedArgs>, IObserver<LinkAccountSucceedArgs>, IObserver<IAPPurchaseCompletedArgs>
    {
        /// <summary>
        /// Backing event for the IObservable implementation; Attach subscribes each observer's
        /// OnNotified handler here.
        /// </summary>
        private event EventHandler<PlayerDataUpdatedArgs> _playerDataUpdated;

        public static readonly string API_UNLOCK_TROPHY = "trophy/add";
        public static readonly string API_TRANSACTION = "trans";

        public Player Player { get; private set; }

        /// <summary>
        /// Builds a Player from the locally stored level, coins and tickets, passing empty strings
        /// for the first two arguments and null for the last two.
        /// </summary>
        public static Player ReadLocalPlayerData()
        {
            int level = (int)Setting.playerLevel;
            int userCoins = Setting.Coins;
            int userTickets = Setting.Tickets;
            return new Player(string.Empty, string.Empty, level, userCoins, userTickets, null, null);
        }

        /// <summary>
        /// Returns the ID of each item whose saved flag equals 1, with missing keys counting as 0.
        /// Balls 3 to 25, then forma 3 to 49, then arenas 2 to 3 are checked, in that order.
        /// </summary>
        public static System.Collections.Generic.List<string> ReadPurchasedItemIDs()
        {
            System.Collections.Generic.List<string> items = new System.Collections.Generic.List<string>();
            for (int i = 3; i < 26; i++)
            {
                if (UserPrefs.GetInt("Ball" + i + "_Avl", 0) == 1)
                {
                    items.Add("ball_" + i);
                }
            }

            for (int j = 3; j < 50; j++)
            {
                if (UserPrefs.GetInt("Forma" + j + "_Avl", 0) == 1)
                {
                    items.Add("forma_" + j);
                }
            }

            for (int k = 2; k < 4; k++)
            {
                if (UserPrefs.GetInt("Arena" + k + "_Avl", 0) == 1)
                {
                    items.Add("arena_" + k);
                }
            }

            return items;
        }

        public static System.Collections.Generic.List<string> ReadAchievedTrophyIDs()
        {
            System.Collections.Generic.List<string> items = new System.Collections.Generic.List<string>();
            // Checks Cup0 through Cup116, and each returned ID is the same as its preference key.
            for (int i = 0; i < 117; i++)
            {
                if (UserPrefs.GetInt("Cup"+i, 0) == 1)
                {
                    items.Add("Cup" + i); 
                }
            }
            return items;
        }

        public void MakeTransaction(TransactionSource source, long softCurrencyAmount, long hardCurrencyAmount, Action onSucceed, Action onFail)
        {
            var request = new TransactionRequest()
            {
                Source = source.ToString(),
                SoftCurrencyAmount = softCurrencyAmount,
                HardCurrencyAmount = hardCurrencyAmount
            };
            // On success, balances are updated and observers notified before onSucceed runs;
            // onFail is passed straight through, so a failed request leaves Player unchanged.
            WebConnection.Instance.PostRequest<TransactionRequest, TransactionResponse>(API_TRANSACTION, request, response =>
            {
                OnTransactionSucceed(response);
                onSucceed();
            },
            onFail,
            BackendServices.Instance.AccessToken);
        }

        private void UpdatePlayerData(Player player)
        {
            // Keeps the loadout already held and overwrites any loadout on the incoming player, so
            // a login or purchase refresh does not drop the equipped items.
            if (this.Player != null && this.Player.Loadout != null)
            {
                player.Loadout = this.Player.Loadout;
            }
            Player = player;

            ((IObservable<PlayerDataUpdatedArgs>)this).Notify(null);
        }

        /// <summary>
        /// Player must already be set; balances are replaced with the server's final amounts rather
        /// than adjusted locally.
        /// </summary>
        private void OnTransactionSucceed(TransactionResponse response)
        {
            this.Player.SoftCurrencyAmount = response.FinalSoftCurrencyAmount;
            this.Player.HardCurrencyAmount = response.FinalHardCurrencyAmount;

            ((IObservable<PlayerDataUpdatedArgs>)this).Notify(null);
        }

        void IObservable<PlayerDataUpdatedArgs>.Attach(IObserver<PlayerDataUpdatedArgs> observer)
        {
            // Attaching the same observer twice makes it receive every notification twice; each
            // Detach removes one of those subscriptions.
            _playerDataUpdated += observer.OnNotified;
        }

        void IObservable<PlayerDataUpdatedArgs>.Detach(IObserver<PlayerDataUpdatedArgs> observer)
        {
            _playerDataUpdated -= observer.OnNotified;
        }

        void IObservable<PlayerDataUpdatedArgs>.Notify(PlayerDataUpdatedArgs eventArgs)
        {
            // The event args are always null here, so observers get the new state from the
            // sender's Player.
            _playerDataUpdated?.Invoke(this, eventArgs);
        }

        void IObserver<LoginSucceedArgs>.OnNotified(object sender, LoginSucceedArgs eventArgs)
        {
            this.UpdatePlayerData(eventArgs.Player);
        }

        void IObserver<LinkAccountSucceedArgs>.OnNotified(object sender, LinkAccountSucceedArgs eventArgs)
        {
            this.UpdatePlayerData(eventArgs.Player);
        }

        void IObserver<IAPPurchaseCompletedArgs>.OnNotified(object sender, IAPPurchaseCompletedArgs eventArgs)
        {
            this.UpdatePlayerData(eventArgs.Player);
        }
    }

    public class PlayerDataUpdatedArgs : EventArgs
    {

    }
}
