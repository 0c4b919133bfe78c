/*
 * Event arguments with no data; only the event itself carries meaning.
 */
using System;

namespace RealBasketball.Network
{
    public class SocialAccountAuthenticatedArgs : EventArgs
    {
    }
}
