/*
 * Payload posted by Player.UnlockTrophy: the trophy id and the value credited on success.
 */
using RealBasketball.Core;

namespace RealBasketball.Core { 
    public class UnlockTrophyRequest
    {
        public string Id;
        public long Value;
    }
}
