/*
 * Describes one in-app purchase product in a form Unity can serialize. The constructor copies
 * every argument into a private serialized field, and each read-only property returns one of them.
 * After construction the values change only if Unity deserializes into the object.
 */
using UnityEngine;

namespace RealBasketball.Core
{
    [System.Serializable]
    public class IAPProduct
    {
        /// <summary>
        /// SerializeField lets Unity save and restore these private fields even though the class
        /// has no setters.
        /// </summary>
        [SerializeField] private string _id;
        /// <summary>
        /// Price and the two currency amounts are copied unchanged, and no range or sign check is
        /// made.
        /// </summary>
        [SerializeField] private long _price;
        [SerializeField] private bool _noAds;
        [SerializeField] private IAPProductType _type;
        [SerializeField] private string _promoTitle;
        [SerializeField] private string _title;
        [SerializeField] private long _softCurrencyAmount;
        [SerializeField] private long _hardCurrencyAmount;
        [SerializeField] private string _productId;

        public IAPProduct(string id, long price, bool noAds, IAPProductType type, string promoTitle, string title, long softCurrencyAmount, long hardCurrencyAmount, string productId)
        {
            _id = id;
            _price = price;
            _noAds = noAds;
            _type = type;
            _promoTitle = promoTitle;
            _title = title;
            _softCurrencyAmount = softCurrencyAmount;
            _hardCurrencyAmount = hardCurrencyAmount;
            _productId = productId;
        }

        public string Id
        {
            get { return _id; }
        }

        public long Price
        {
            get { return _price; }
        }

        public bool NoAds
        {
            get { return _noAds; }
        }

        public IAPProductType Type
        {
            get { return _type; }
        }

        public string PromoTitle
        {
            get { return _promoTitle; }
        }

        public string Title
        {
            get { return _title; }
        }

        public long SoftCurrencyAmount
        {
            get { return _softCurrencyAmount; }
        }

        public long HardCurrencyAmount
        {
            get { return _hardCurrencyAmount; }
        }

        public string ProductId
        {
            get { return _productId; }
        }
    }
}
