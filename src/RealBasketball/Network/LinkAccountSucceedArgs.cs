/*
 * Event arguments that carry one Player to observers of account linking.
 */
using System;
using RealBasketball.Core;

namespace RealBasketball.Network
{
    public class LinkAccountSucceedArgs : EventArgs
    {
        public Player Player;
    }
}
