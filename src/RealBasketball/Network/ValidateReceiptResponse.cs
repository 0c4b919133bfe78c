/*
 * The updated player and features, plus the granted item ids and product ids, filled from JSON.
 */
using RealBasketball.Core;

namespace RealBasketball.Network
{
    public class ValidateReceiptResponse
    {
        public Player Player;
        public GameFeatures GameFeatures;
        public string[] Items;
        public string[] ProductIds;
    }
}
