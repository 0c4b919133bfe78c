/*
 * Event arguments that carry a new access token string to observers.
 */
using System;

namespace RealBasketball.Network
{
    public class AccessTokenUpdatedArgs : EventArgs
    {
        public string AccessToken;
    }
}
