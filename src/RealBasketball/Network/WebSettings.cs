namespace RealBasketball.Network
{
    public static class WebSettings
    {
        /// <summary>
        /// The game server's base address; every API path is appended to it.
        /// </summary>
        public static string ServerUrl = "http://127.0.0.1:8080/";

        public static class GameAnalyticsItem
        {
            public const string AD_TYPE_BANNER = "banner";
            public const string AD_TYPE_INTERSTITIAL = "interstitial";
            public const string AD_TYPE_REWARDED = "rewarded";
        }
    }
}
