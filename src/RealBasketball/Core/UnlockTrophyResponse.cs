/*
 * Holds a string Id and a long Value, filled from JSON by field name.
 */
namespace RealBasketball.Core
{
    public class UnlockTrophyResponse
    {
        public string Id;
        public long Value;
    }
}
