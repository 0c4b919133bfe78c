/*
 * Request payload carrying a social platform value and a version string.
 */
using RealBasketball.Network;
using System;
using UnityEngine;

namespace RealBasketball.Core
{
    public class GameSettingsRequest
    {
        public SocialPlatform Platform;
        public string Version;
    }
}
