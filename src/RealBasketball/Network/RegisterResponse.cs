/*
 * A login answer plus the new player's Id string.
 */
namespace RealBasketball.Network
{
    public class RegisterResponse : LoginResponse
    {
        public string Id;
    }
}
