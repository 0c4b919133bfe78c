/*
 * Carries subscription info, currency code and price; VipController reads only Info from it.
 */
using System;
using UnityEngine.Purchasing;

namespace RealBasketball.Network
{
    public class SubscriptionProductInitializedArgs : EventArgs
    {
        public SubscriptionInfo Info;
        public string CurrencyCode;
        public decimal LocalizedPrice;
    }
}
