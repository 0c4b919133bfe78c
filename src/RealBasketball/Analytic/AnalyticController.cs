/*
 * Builds a session record from the logged-in player, serializes it with JsonUtility and wraps it
 * with its type name. It posts the record to the analytic path through WebConnection with the
 * access token and no callbacks, so the answer is dropped and a failure is only logged there. Ad,
 * payment and consent calls loop over the strategy list, which holds one AdjustAnalyticStrategy,
 * so each of them reaches Adjust.
 */
using System;
using System.Collections.Generic;
using RealBasketball.Network;
using UnityEngine;

namespace RealBasketball.Analytic
{
    /// <summary>
    /// Sends the session log to the game server and forwards every other log to the analytic
    /// strategies.
    /// </summary>
    public class AnalyticController
    {
        private readonly string API_ANALYTIC = "analytic";

        private readonly List<IAnalyticStrategy> _strategies = new List<IAnalyticStrategy> { new AdjustAnalyticStrategy() };

        public void SendSessionLog()
        {
            // A login must already have set Player: a null player throws at player.Id before
            // anything is sent.
            var player = BackendServices.Instance.Player;
            var session = new SessionDBO
            {
                userid = player.Id,
                starttime = DateTimeOffset.UtcNow.ToUnixTimeSeconds(),
                platform = Application.platform.ToString(),
                chipamount = player.SoftCurrencyAmount,
                ticketamount = player.HardCurrencyAmount,
                rank = player.Rank,
                language = UserPrefs.GetString("Language")
            };
            var data = new AnalyticDataObject { ClassName = typeof(SessionDBO).Name, Data = JsonUtility.ToJson(session) };
            WebConnection.Instance.PostRequest<AnalyticDataObject, AnalyticDataObject>(API_ANALYTIC, data, null, null, BackendServices.Instance.AccessToken);
        }

        public void SendAdLog(string adType, string adLocation, string adProvider)
        {
            foreach (var strategy in _strategies)
                strategy.SendAdLog(adType, adLocation, adProvider);
        }

        public void SendPaymentLog(UnityEngine.Purchasing.Product product)
        {
            // Every payment passes TransactionSource.Purchase as its source, and the caller cannot
            // choose another.
            foreach (var strategy in _strategies)
                strategy.SendPaymentLog(product, TransactionSource.Purchase.ToString());
        }

        public void ConsentChanged(bool isConsentGiven)
        {
            foreach (var strategy in _strategies)
                strategy.ChangeConsent(isConsentGiven);
        }
    }
}
