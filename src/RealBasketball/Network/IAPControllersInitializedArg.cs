/*
 * Event payload telling observers whether IAP controller initialization succeeded.
 */
using System;
using UnityEngine.Purchasing;

namespace RealBasketball.Network
{
    public class IAPControllersInitializedArg : EventArgs
    {
        public bool success;

    }
}
