/*
 * Carries the player's consent answer, which GDPR_Controller sends to its observers.
 */
using System;

namespace RealBasketball.Network
{
    public class ConsentValueChangeArgs : EventArgs
    {
        public bool IsConsentGiven;
    }
}
