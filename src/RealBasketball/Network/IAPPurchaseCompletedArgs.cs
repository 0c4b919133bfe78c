using System;
using System.Collections.Generic;
using RealBasketball.Core;
using UnityEngine.Purchasing;

namespace RealBasketball.Network
{
    public class IAPPurchaseCompletedArgs : EventArgs
    {
        /// <summary>
        /// Each product is logged as a payment when IsPurchaseTriggeredByUser is true. Must not be
        /// null.
        /// </summary>
        public List<Product> Products;
        public Player        Player;

        /// <summary>
        /// Re-published by BackendServices as a GameFeaturesUpdatedArgs after the purchase event.
        /// </summary>
        public GameFeatures Features;

        // If this flag is set, the purchase event were triggered by an operation coming from user.
        public bool IsPurchaseTriggeredByUser;
        
        public string[] Items ;
    }
}
