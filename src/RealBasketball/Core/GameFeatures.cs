/*
 * A serializable set of three on/off game switches; GameController caches it and reads NoAds when
 * deciding on ads.
 */
namespace RealBasketball.Core
{
    [System.Serializable]
    public class GameFeatures
    {
        public bool NoAds;
        public bool BlockMode;
        public bool AllStarsMode;
    }
}
