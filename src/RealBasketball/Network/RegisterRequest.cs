/*
 * Payload that LoginController.SendRegisterRequest fills with device details, version, platform,
 * and locally stored player data, purchased item ids, trophy ids and feature flags.
 */
using RealBasketball.Core;
using System;
using System.Collections.Generic;

namespace RealBasketball.Network
{
    public class RegisterRequest
    {
        public string DeviceId;
        public string DeviceModel;
        public string Version;
        public string Platform;
        /// <summary>
        /// Holds the Player object that PlayerController.ReadLocalPlayerData returns.
        /// </summary>
        public Player LocalPlayerData;
        public List<string> PurchasedItemIDs;
        public List<string> AchievedTrophyIDs;
        public GameFeatures GameFeatures;
    }
}
