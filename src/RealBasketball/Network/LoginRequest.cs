/*
 * Payload for the login call: the id of the player to log in as.
 */
using UnityEngine;

namespace RealBasketball.Network
{
    public class LoginRequest
    {
        public string Id;
    }
}
