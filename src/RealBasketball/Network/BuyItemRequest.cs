/*
 * Payload naming, by id alone, the item to buy.
 */
using UnityEngine;

namespace RealBasketball.Network
{
    public class BuyItemRequest {
        public string Id;
    }
}
