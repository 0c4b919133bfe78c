/*
 * Keeps the store catalog and the in-app purchase product list, both pushed in by observer
 * notifications, and sends item purchases to the backend. BuyItem posts the item id with the
 * player's access token. On success the matching catalog item is unlocked and its price is taken
 * from the local balance before the caller's callback runs. StoreItems must have been delivered by
 * a notification before a purchase response or a completed IAP arrives, since both search it.
 */
using RealBasketball.Network;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace RealBasketball.Core
{
    public class StoreController : IObserver<StoreItemsUpdatedArgs>, IObserver<IAPItemsUpdatedArgs>, IObserver<IAPPurchaseCompletedArgs>
    {
        private readonly string API_BUY_ITEM = "buy/item";

        public List<PurchasableItem> StoreItems { get; private set; } 
        public List<IAPProduct> IAPItems { get; private set; }

        public StoreController()
        { }

        public void BuyItem(string itemId, Action onSucceed, Action onFailed)
        {
            var buyItemRequest = new BuyItemRequest { Id = itemId };
            WebConnection.Instance.PostRequest<BuyItemRequest, BuyItemResponse>(API_BUY_ITEM, buyItemRequest,
                    (response) =>
                    {
                        // Local state is updated before onSucceed, so the caller already sees the
                        // unlocked item and the new balance.
                        OnBuyItemSucceed(response);
                        if (onSucceed != null) onSucceed();
                    },
                    () =>
                    {
                        // The error is logged before the caller's onFailed runs. Both callbacks
                        // are optional.
                        OnBuyItemFailed();
                        if (onFailed != null) onFailed();
                    },
                    BackendServices.Instance.AccessToken
                );
        }

        private void OnBuyItemSucceed(BuyItemResponse response)
        {
            var purchasedItem = StoreItems.Find(storeItem => storeItem.Id == response.Id);
            purchasedItem.Unlock();

            // Coins (MP) are the soft currency; any other price type is taken from the hard currency balance.
            if (purchasedItem.PriceType == CurrencyType.MP)
                BackendServices.Instance.Player.SoftCurrencyAmount -= purchasedItem.Price;
            else
                BackendServices.Instance.Player.HardCurrencyAmount -= purchasedItem.Price;
        }

        private void OnBuyItemFailed()
        {
            Debug.LogError("Buy Item Operation Failed.");
        }
        

        void IObserver<StoreItemsUpdatedArgs>.OnNotified(object sender, StoreItemsUpdatedArgs eventArgs)
        {
            // Replaces the whole list reference instead of merging, so later lookups see only the
            // latest catalog.
            StoreItems = eventArgs.StoreItems;
        }

        void IObserver<IAPItemsUpdatedArgs>.OnNotified(object sender, IAPItemsUpdatedArgs eventArgs)
        {
            IAPItems = eventArgs.IAPItems;
        }

        void IObserver<IAPPurchaseCompletedArgs>.OnNotified(object sender, IAPPurchaseCompletedArgs eventArgs)
        {
            // A null or empty list of purchased ids does nothing.
            if (eventArgs.Items == null || eventArgs.Items.Length == 0)
                return;

            foreach (var itemId in eventArgs.Items)
            {
                var item = StoreItems.Find((storeItem => storeItem.Id == itemId));
                // Ids not in the catalog and items that are already unlocked are skipped, so a
                // repeated notification does not unlock an item twice.
                if(item != null && item.IsLocked)
                   item.Unlock();
            }
        }
    }
}
