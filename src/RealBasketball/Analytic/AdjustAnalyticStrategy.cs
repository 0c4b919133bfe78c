using com.adjust.sdk;
using RealBasketball.Network;

namespace RealBasketball.Analytic
{
    /// <summary>
    /// Sends payments and ads to Adjust through AdjustManager. Screen and game mode logs are not
    /// sent to Adjust.
    /// </summary>
    public class AdjustAnalyticStrategy : IAnalyticStrategy
    {
        public void SendScreenLog(string screenEventKey)
        {
        }

        public void SendGameModeStartedLog(GameModes mode)
        {
        }

        public void SendGameModeFinishedLog(GameModes mode, int score)
        {
        }

        public void SendPaymentLog(UnityEngine.Purchasing.Product product, string paymentSource)
        {
            AdjustManager.sharedInstance.OnPurchaseSuccess(product.metadata.localizedPrice, product.metadata.isoCurrencyCode, product.transactionID);
        }

        // Interstitials are told apart by provider: Unity's, or AdMob's for any other.
        public void SendAdLog(string adType, string adLocation, string adProvider)
        {
            if (adType == WebSettings.GameAnalyticsItem.AD_TYPE_BANNER)
                AdjustManager.sharedInstance.TrackAdmobBanner();
            else if (adType == WebSettings.GameAnalyticsItem.AD_TYPE_REWARDED)
                AdjustManager.sharedInstance.TrackUnity();
            else if (adProvider != null && adProvider.ToLower().Contains("unity"))
                AdjustManager.sharedInstance.TrackUnityInterstitial();
            else
                AdjustManager.sharedInstance.TrackAdmobInterstitial();
        }

        public void ChangeConsent(bool isConsentGiven)
        {
            Adjust.setEnabled(isConsentGiven);
        }
    }
}
