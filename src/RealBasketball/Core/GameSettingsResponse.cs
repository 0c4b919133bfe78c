/*
 * Has no fields, so a JSON answer parsed into it keeps nothing.
 */
namespace RealBasketball.Core
{
    public class GameSettingsResponse
    {
    }
}
