/*
 * Payload wrapping the social account details that LoginController posts when linking.
 */
using RealBasketball.Core;

namespace RealBasketball.Network
{
    public class LinkAccountRequest
    {
        public LinkedAccountInfo AccountInfo;
    }
}
