/*
 * Describes one store item: id, description id, purchase requirements, price in a given currency,
 * item type, a separate product id and a locked flag. The locked flag is the only state that can
 * change after construction, and only toward unlocked through Unlock. Ids follow a "prefix_number"
 * form, such as "ball_5". Player.EquipItem parses this form, and LoginController.OnLoginSucceed
 * rebuilds it to find equipped items.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace RealBasketball.Core
{
    [Serializable]
    public class PurchasableItem
    {
        [SerializeField]
        string _id;
        [SerializeField]
        string _descriptionId;
        /// <summary>
        /// May be null; Player.CanBuy treats null as no requirements.
        /// </summary>
        [SerializeField]
        List<ItemRequirement> _requirements;
        [SerializeField]
        long _price;
        [SerializeField]
        CurrencyType _priceType;
        [SerializeField]
        PurchasableItemType _type;
        /// <summary>
        /// Kept apart from Id; LoginController gives its extra balls product ids such as
        /// "ball_gold" while their Ids stay numeric.
        /// </summary>
        [SerializeField]
        string _productId;
        [SerializeField]
        bool _locked;

        public PurchasableItem(string id, string descriptionId, List<ItemRequirement> requirements, long price, CurrencyType priceType, PurchasableItemType type, string productId, bool locked)
        {
            _id = id;
            _descriptionId = descriptionId;
            _requirements = requirements;
            _price = price;
            _priceType = priceType;
            _type = type;
            _productId = productId;
            _locked = locked;
        }

        public string Id { get { return _id; } }
        public string DescriptionId { get { return _descriptionId; } }
        public List<ItemRequirement> Requirements { get { return _requirements; } }
        public long Price { get { return _price; } }
        public CurrencyType PriceType { get { return _priceType; } }
        public PurchasableItemType Type { get { return _type; } }
        public string ProductId { get { return _productId; } }

        public bool IsLocked { get { return _locked; } }

         /// <summary>
         /// One-way: no member sets the flag back to locked.
         /// </summary>
         public void Unlock()
        {
            _locked = false;
        }
    }
}
