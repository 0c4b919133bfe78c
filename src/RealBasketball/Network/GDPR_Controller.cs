/*
 * Shows the consent panel only while no answer is stored under CONSENT_PREF_KEY. A button press
 * stores 1 or 0, hides the panel and notifies observers with the answer. Awake records the
 * instance and attaches BackendServices as an observer, so each answer reaches its OnNotified.
 * Attach and Detach add or remove that method on a private event, and Notify does nothing when no
 * handler is attached.
 */
using System;
using UnityEngine;

namespace RealBasketball.Network
{
    using RealBasketball.Core;

    /// <summary>
    /// Asks once for the player's consent to analytics and tells BackendServices the answer.
    /// </summary>
    public class GDPR_Controller : MonoBehaviour, IObservable<ConsentValueChangeArgs>
    {
        public static readonly string CONSENT_PREF_KEY = "GDPR_Consent";

        public static GDPR_Controller Instance { get; private set; }

        public GameObject panel;

        private event EventHandler<ConsentValueChangeArgs> _consentValueChange;

        private void Awake()
        {
            // A GDPR_Controller that wakes later replaces this Instance.
            Instance = this;
            ((IObservable<ConsentValueChangeArgs>)this).Attach(BackendServices.Instance);
        }

        // Shown only while the player has not answered.
        public void PopGDPRPanelFromStart()
        {
            if (!UserPrefs.HasKey(CONSENT_PREF_KEY))
            {
                panel.SetActive(true);
            }
        }

        public void BtnAccept()
        {
            Answer(true);
        }

        public void BtnDecline()
        {
            Answer(false);
        }

        private void Answer(bool isConsentGiven)
        {
            // The key is written first, so later starts skip the panel even if an observer throws
            // during Notify.
            UserPrefs.SetInt(CONSENT_PREF_KEY, isConsentGiven ? 1 : 0);
            panel.SetActive(false);
            ((IObservable<ConsentValueChangeArgs>)this).Notify(new ConsentValueChangeArgs { IsConsentGiven = isConsentGiven });
        }

        void IObservable<ConsentValueChangeArgs>.Attach(IObserver<ConsentValueChangeArgs> observer)
        {
            _consentValueChange += observer.OnNotified;
        }

        void IObservable<ConsentValueChangeArgs>.Detach(IObserver<ConsentValueChangeArgs> observer)
        {
            _consentValueChange -= observer.OnNotified;
        }

        void IObservable<ConsentValueChangeArgs>.Notify(ConsentValueChangeArgs eventArgs)
        {
            if (_consentValueChange != null)
            {
                _consentValueChange(this, eventArgs);
            }
        }
    }
}
