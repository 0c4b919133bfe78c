/*
 * Payload naming the item and item type to equip; Player.SendEquipItemRequest posts it.
 */
using UnityEngine;

namespace RealBasketball.Core
{
    public class EquipItemRequest
    {
        public PurchasableItemType ItemType;
        public string ItemId;
    }
}
