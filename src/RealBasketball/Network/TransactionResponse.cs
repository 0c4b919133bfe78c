/*
 * Holds the soft and hard currency totals after a transaction.
 */
namespace RealBasketball.Network
{
    public class TransactionResponse
    {
        public long FinalSoftCurrencyAmount;
        public long FinalHardCurrencyAmount;
    }
}
