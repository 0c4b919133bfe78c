/*
 * An enum with no named members, used as the game-mode argument of analytic logs.
 */
namespace RealBasketball.Analytic
{
    public enum GameModes
    {
    }
}
