/*
 * Event arguments that carry the current list of purchasable store items.
 */
using System;
using System.Collections.Generic;
using RealBasketball.Core;

namespace RealBasketball.Network
{
    public class StoreItemsUpdatedArgs : EventArgs
    {
        public List<PurchasableItem> StoreItems;
    }
}
