/*
 * A receipt string with its product id and platform, sent as JSON.
 */
namespace RealBasketball.Network
{
    public class ValidateReceiptRequest
    {
        public string Receipt;
        public string ProductId;
        public SocialPlatform Platform;
    }
}
