/*
 * Payload pairing soft and hard currency amounts with a source string.
 */
using UnityEngine;

namespace RealBasketball.Network
{
    public class TransactionRequest
    {
        public long SoftCurrencyAmount;
        public long HardCurrencyAmount;
        public string Source;
    }
}
