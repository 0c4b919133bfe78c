/*
 * Groups the four purchasable items a player has equipped: ball, jersey, arena and player model.
 */
using UnityEngine;

namespace RealBasketball.Core
{
    public class Loadout
    {
        public PurchasableItem Ball { get; set; }
        public PurchasableItem Jersey { get; set; }
        public PurchasableItem Arena { get; set; }
        public PurchasableItem PlayerModel { get; set; }
    }
}
