/*
 * A single instance, created by the static initializer, observes BackendServices for two kinds of
 * subscription events once Init attaches it; nothing is received before Init. Both handlers pass
 * the event's Info to UpdateVip, so the latest event decides the VIP flag and the stored pref.
 */
using RealBasketball.Core;
using RealBasketball.Network;
using UnityEngine.Purchasing;

namespace RealBasketball.Screens.Vip
{
    /// <summary>
    /// Keeps BackendServices.VIP and the "VIP_SUB" pref in step with the VIP subscription.
    /// </summary>
    public class VipController : IObserver<SubscriptionProductInitializedArgs>, IObserver<IAPSubscriptionInfoReceivedArgs>
    {
        private static VipController _instance = new VipController();

        private VipController()
        {
        }

        public static VipController Instance
        {
            get { return _instance; }
        }

        public void Init()
        {
            ((IObservable<SubscriptionProductInitializedArgs>)BackendServices.Instance).Attach(this);
            ((IObservable<IAPSubscriptionInfoReceivedArgs>)BackendServices.Instance).Attach(this);
        }

        // A missing or lapsed subscription turns VIP off.
        private void UpdateVip(SubscriptionInfo info)
        {
            // Only Result.True counts: False and Unsupported both turn VIP off, and the pref then
            // stores 0 instead of 1.
            bool isSubscribed = info != null && info.isSubscribed() == Result.True;
            BackendServices.Instance.VIP = isSubscribed;
            UserPrefs.SetInt("VIP_SUB", isSubscribed ? 1 : 0);
        }

        void IObserver<SubscriptionProductInitializedArgs>.OnNotified(object sender, SubscriptionProductInitializedArgs eventArgs)
        {
            UpdateVip(eventArgs.Info);
        }

        void IObserver<IAPSubscriptionInfoReceivedArgs>.OnNotified(object sender, IAPSubscriptionInfoReceivedArgs eventArgs)
        {
            UpdateVip(eventArgs.Info);
        }
    }
}
