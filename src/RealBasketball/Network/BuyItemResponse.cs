/*
 * Holds only a string Id, filled from a JSON answer by field name.
 */
namespace RealBasketball.Network
{
    public class BuyItemResponse
    {
        public string Id;
    }
}
