/*
 * A persistent singleton that listens to the backend services for five kinds of events and
 * re-broadcasts each one to its own subscribers, so other components can attach here instead of to
 * the backend. Awake keeps the first instance, destroys later duplicates and attaches to the
 * backend. Start checks connectivity and then either shows an error box whose OK button calls Init
 * again, or starts the login coroutine. A successful login triggers ad setup, a session log and
 * IAP initialization, and the latest game features are cached in Features.
 */
using UnityEngine;
using System;

namespace RealBasketball.Core
{
    public class GameController : MonoBehaviour, IObservable<PlayerDataUpdatedArgs>, IObserver<PlayerDataUpdatedArgs>, IObservable<GameFeaturesUpdatedArgs>, IObserver<GameFeaturesUpdatedArgs>, IObservable<Network.LoginSucceedArgs>, IObserver<Network.LoginSucceedArgs>, IObservable<Network.SocialAccountAuthenticatedArgs>, IObserver<Network.SocialAccountAuthenticatedArgs>, IObservable<Network.LinkAccountSucceedArgs>, IObserver<Network.LinkAccountSucceedArgs>
    {
        /// <summary>
        /// There is one event per relayed argument type. Attach and Detach add or remove an
        /// observer's OnNotified handler, and Notify raises the event only when a handler is
        /// attached.
        /// </summary>
        private event EventHandler<PlayerDataUpdatedArgs> _playerDataUpdated;
        private event EventHandler<GameFeaturesUpdatedArgs> _gameFeaturesUpdated;
        private event EventHandler<Network.LoginSucceedArgs> _loginSucceed;
        private event EventHandler<Network.SocialAccountAuthenticatedArgs> _socialAccountAuthenticated;
        private event EventHandler<Network.LinkAccountSucceedArgs> _linkAccountSucceed;

        /// <summary>
        /// Set by the first GameController to reach Awake; later copies destroy themselves before
        /// touching it.
        /// </summary>
        public static GameController Instance { get; private set; }
        /// <summary>
        /// Stays null until the backend sends a GameFeaturesUpdatedArgs, and
        /// InitializeAdvertiseScripts reads Features.NoAds from it.
        /// </summary>
        public GameFeatures Features { get; private set; }

        public bool isAlwaysFlawless;

        private void Awake()
        {
            if (Instance == null)
            {
                Instance = this;
            }
            else if (Instance != this)
            {
                // The duplicate is destroyed and the return skips DontDestroyOnLoad and backend
                // registration, so the backend gets this controller attached only once.
                Destroy(gameObject);
                return;
            }
            DontDestroyOnLoad(gameObject);
            // Runs in Awake so the backend subscriptions exist before Start begins the login flow.
            InitializeBackendServices();
        }

        private void Start()
        {
            Init();
        }

        private void Init()
        {
            if (!Network.WebConnection.Instance.HasConnection)
            {
                ShowConnectionError();
                return;
            }
            StartLoginFlow();
        }

        private void InitializeBackendServices()
        {
            // The backend is initialized before attaching, and each cast picks which of its
            // IObservable implementations receives this controller.
            Network.BackendServices.Instance.Init();
            ((IObservable<PlayerDataUpdatedArgs>)Network.BackendServices.Instance).Attach(this);
            ((IObservable<GameFeaturesUpdatedArgs>)Network.BackendServices.Instance).Attach(this);
            ((IObservable<Network.SocialAccountAuthenticatedArgs>)Network.BackendServices.Instance).Attach(this);
            ((IObservable<Network.LoginSucceedArgs>)Network.BackendServices.Instance).Attach(this);
            ((IObservable<Network.LinkAccountSucceedArgs>)Network.BackendServices.Instance).Attach(this);
        }

        private void InitializeAdvertiseScripts()
        {
            // No ad object is created when the features say no ads or the player is VIP.
            if (Features.NoAds || Network.BackendServices.Instance.VIP)
            {
                return;
            }

            // The lookup by name stops a second login from creating another Interstitials object;
            // the clone is renamed because Instantiate appends "(Clone)" to its name.
            if (GameObject.Find("Interstitials") == null)
            {
                var interstitialPref = Resources.Load("Interstitials");
                var interstitials = Instantiate(interstitialPref);
                interstitials.name = "Interstitials";
            }
        }


        private void ShowConnectionError()
        {
            StartCoroutine(ShowConnectionErrorRoutine());
        }

        private System.Collections.IEnumerator ShowConnectionErrorRoutine()
        {
            // Yielding null delays the message box by one frame.
            yield return null;
            MessageBox.Show("No internet connection. Make sure that WiFi or Mobile Data is turned on, then try again.", MessageType.OnlyOk, AlertType.Info);
            // Pressing OK runs Init again, which re-checks the connection and starts login if it
            // is back.
            MessageBox.messageOk += Init;
        }

        private void StartLoginFlow()
        {
            StartCoroutine(StartLoginFlowRoutine());
        }

        private System.Collections.IEnumerator StartLoginFlowRoutine()
        {
            yield return null;
            MessageBox.ShowWaitMessage();
            // The GDPR panel is requested only when a Tutorial key already exists in user prefs.
            if (UserPrefs.HasKey("Tutorial"))
            {
                Network.GDPR_Controller.Instance.PopGDPRPanelFromStart();
            }

            Network.BackendServices.Instance.StartLoginProcess();
        }

        void IObserver<PlayerDataUpdatedArgs>.OnNotified(object sender, PlayerDataUpdatedArgs eventArgs)
        {
            ((IObservable<PlayerDataUpdatedArgs>)this).Notify(eventArgs);
        }

        void IObserver<GameFeaturesUpdatedArgs>.OnNotified(object sender, GameFeaturesUpdatedArgs eventArgs)
        {
            // Features is stored before subscribers are notified, so their handlers already see
            // the new value.
            Features = eventArgs.Features;
            ((IObservable<GameFeaturesUpdatedArgs>)this).Notify(eventArgs);
        }

        void IObserver<Network.LoginSucceedArgs>.OnNotified(object sender, Network.LoginSucceedArgs eventArgs)
        {
            ((IObservable<Network.LoginSucceedArgs>)this).Notify(eventArgs);
            // Subscribers hear about the login first, and then ad setup, the session log and IAP
            // initialization run in that order.
            InitializeAdvertiseScripts();
            Network.BackendServices.Instance.AnalyticController.SendSessionLog();
            Network.BackendServices.Instance.InitializeIAPController();
        }

        void IObserver<Network.SocialAccountAuthenticatedArgs>.OnNotified(object sender, Network.SocialAccountAuthenticatedArgs eventArgs)
        {
            ((IObservable<Network.SocialAccountAuthenticatedArgs>)this).Notify(eventArgs);
        }

        void IObserver<Network.LinkAccountSucceedArgs>.OnNotified(object sender, Network.LinkAccountSucceedArgs eventArgs)
        {
            ((IObservable<Network.LinkAccountSucceedArgs>)this).Notify(eventArgs);
        }

        void IObservable<PlayerDataUpdatedArgs>.Attach(IObserver<PlayerDataUpdatedArgs> observer)
        {
            // Attaching the same observer twice adds its handler twice, so each Notify calls it
            // twice; one Detach removes one copy.
            _playerDataUpdated += observer.OnNotified;
        }

        void IObservable<PlayerDataUpdatedArgs>.Detach(IObserver<PlayerDataUpdatedArgs> observer)
        {
            _playerDataUpdated -= observer.OnNotified;
        }

        void IObservable<PlayerDataUpdatedArgs>.Notify(PlayerDataUpdatedArgs eventArgs)
        {
            // The null check covers the case with no subscribers, where invoking the event would
            // throw.
            if (_playerDataUpdated != null)
            {
                _playerDataUpdated(this, eventArgs);
            }
        }

        void IObservable<GameFeaturesUpdatedArgs>.Attach(IObserver<GameFeaturesUpdatedArgs> observer)
        {
            _gameFeaturesUpdated += observer.OnNotified;
        }

        void IObservable<GameFeaturesUpdatedArgs>.Detach(IObserver<GameFeaturesUpdatedArgs> observer)
        {
            _gameFeaturesUpdated -= observer.OnNotified;
        }

        void IObservable<GameFeaturesUpdatedArgs>.Notify(GameFeaturesUpdatedArgs eventArgs)
        {
            if (_gameFeaturesUpdated != null)
            {
                _gameFeaturesUpdated(this, eventArgs);
            }
        }

        void IObservable<Network.LoginSucceedArgs>.Attach(IObserver<Network.LoginSucceedArgs> observer)
        {
            _loginSucceed += observer.OnNotified;
        }

        void IObservable<Network.LoginSucceedArgs>.Detach(IObserver<Network.LoginSucceedArgs> observer)
        {
            _loginSucceed -= observer.OnNotified;
        }

        void IObservable<Network.LoginSucceedArgs>.Notify(Network.LoginSucceedArgs eventArgs)
        {
            if (_loginSucceed != null)
            {
                _loginSucceed(this, eventArgs);
            }
        }

        void IObservable<Network.SocialAccountAuthenticatedArgs>.Attach(IObserver<Network.SocialAccountAuthenticatedArgs> observer)
        {
            _socialAccountAuthenticated += observer.OnNotified;
        }

        void IObservable<Network.SocialAccountAuthenticatedArgs>.Detach(IObserver<Network.SocialAccountAuthenticatedArgs> observer)
        {
            _socialAccountAuthenticated -= observer.OnNotified;
        }

        void IObservable<Network.SocialAccountAuthenticatedArgs>.Notify(Network.SocialAccountAuthenticatedArgs eventArgs)
        {
            if (_socialAccountAuthenticated != null)
            {
                _socialAccountAuthenticated(this, eventArgs);
            }
        }

        void IObservable<Network.LinkAccountSucceedArgs>.Attach(IObserver<Network.LinkAccountSucceedArgs> observer)
        {
            _linkAccountSucceed += observer.OnNotified;
        }

        void IObservable<Network.LinkAccountSucceedArgs>.Detach(IObserver<Network.LinkAccountSucceedArgs> observer)
        {
            _linkAccountSucceed -= observer.OnNotified;
        }

        void IObservable<Network.LinkAccountSucceedArgs>.Notify(Network.LinkAccountSucceedArgs eventArgs)
        {
            if (_linkAccountSucceed != null)
            {
                _linkAccountSucceed(this, eventArgs);
            }
        }
    }
}
