/*
 * Event arguments that carry the logged-in Player to observers.
 */
using System;
using RealBasketball.Core;

namespace RealBasketball.Network
{
    public class LoginSucceedArgs : EventArgs
    {
        public Player Player;
    }
}
