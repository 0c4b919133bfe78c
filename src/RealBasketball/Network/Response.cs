/*
 * Network-layer codes for server errors, transaction sources and social login platforms, plus a
 * struct that carries analytic data as a class name and a data string.
 */
namespace RealBasketball.Network
{
    public enum ResponseErrorCode
    {
        CANT_GET_AUTH,
        ACCOUNT_NOT_FOUND,
        CANT_GET_PRODUCTS,
        ITEM_NOT_FOUND,
        NOT_ENOUGHT_CURRENCY,
        DATA_CANT_STORED,
        TROPHY_ALREADY_UNLOCK,
        INVALID_SOCIAL_KEY,
        CANT_LINK_ACCOUNT
    }
    /// <summary>
    /// Its first nine members match ResponseErrorCode in name and order, so casts between the two
    /// keep their meaning.
    /// </summary>
    public enum ErrorCode
    {
        CANT_GET_AUTH,
        ACCOUNT_NOT_FOUND,
        CANT_GET_PRODUCTS,
        ITEM_NOT_FOUND,
        NOT_ENOUGHT_CURRENCY,
        DATA_CANT_STORED,
        TROPHY_ALREADY_UNLOCK,
        INVALID_SOCIAL_KEY,
        CANT_LINK_ACCOUNT,
        PURCHASE_REJECTED,
        TRANSACTION_ALREADY_VERIFIED,
        ERROR_ON_PRODUCT_HANDLE,
        /// <summary>Error for request that may be take too much time</summary>
        REQUEST_TIMED_OUT = 99
    }
    public enum TransactionSource
    {
        DailyBonus,
        EarnCup,
        Purchase,
        SpinWheel,
        MultiPlayerBet,
        MultiPlayerPrize,
        TournamentContinue,
        ExtraTimeOrBall,
        Store
    }

    public enum SocialPlatform
    {
        /// <summary>
        /// With Editor at -1, GooglePlay and GameCenter keep the values 0 and 1.
        /// </summary>
        Editor = -1,
        GooglePlay,
        GameCenter,
    }
}

namespace RealBasketball.Network
{
    /// <summary>
    /// Use this struct for sending analytic data to network
    /// </summary>
    public struct AnalyticDataObject
    {
        public string ClassName;
        public string Data;
    }
}
