using System;
using RealBasketball.Core;

namespace RealBasketball.Network
{
    public class LinkAccountResponse
    {
        /// <summary>
        /// The player that the social account was already linked with, or null when it was not.
        /// </summary>
        public LinkedPlayer OldPlayer;
        public LinkedPlayer CurrentPlayer;

        [Serializable]
        public class LinkedPlayer
        {
            public string Id;
            public Player Player;
        }
    }
}
