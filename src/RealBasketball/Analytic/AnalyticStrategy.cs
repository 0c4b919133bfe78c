/*
 * Declares the contract an analytics backend implements to log screen views, game mode starts and
 * finishes with a score, store purchases, ad events and consent changes, together with an
 * enumeration naming the game's screens.
 */
namespace RealBasketball.Analytic
{
    public interface IAnalyticStrategy
    {
        /// <summary>
        /// The key is a plain string, not a GameScreen value, so turning a screen into a key is up
        /// to the caller.
        /// </summary>
        void SendScreenLog(string screenEventKey);
        void SendGameModeStartedLog(GameModes mode);
        void SendGameModeFinishedLog(GameModes mode, int score);
        void SendPaymentLog(UnityEngine.Purchasing.Product product, string paymentSource);
        void SendAdLog(string adType, string adLocation, string adProvider);
        /// <summary>
        /// The interface does not say whether logs sent while consent is withheld are dropped.
        /// </summary>
        void ChangeConsent(bool isConsentGiven);
    }
    public enum GameScreen
    {
        MainMenu,
        SpinWheel,
        SingleGameModeSelection,
        MultiplayerRoomSelection,
        Settings,
        InAppTicket,
        InAppMP,
        InAppOffer,
        InAppFreeMP,
        LockerRoom,
        BallCustomization,
        PlayerAndJerseyCustomization,
        Trophies,
        MapSelection,
        InGame,
        GameOver,
        PayToContinue,
        Tutorial,
        Leaderboard,
        DailyBonus
    }
}
