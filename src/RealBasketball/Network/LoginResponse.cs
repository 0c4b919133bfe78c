/*
 * Login answer fields, filled from JSON by name; RegisterResponse adds an Id to them.
 */
using System.Collections.Generic;
using RealBasketball.Core;

namespace RealBasketball.Network
{
    public class LoginResponse
    {
        public string Token;
        public Player Player;
        public GameFeatures GameFeatures;
        public List<PurchasableItem> StoreItems;
        public List<IAPProduct> IAPItems;
    }
}
