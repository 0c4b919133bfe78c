/*
 * Event payload carrying purchasing-library subscription details to relay observers.
 */
using System;
using UnityEngine.Purchasing;

namespace RealBasketball.Network
{
    public class IAPSubscriptionInfoReceivedArgs: EventArgs
    {
        public SubscriptionInfo Info;
    }
}
