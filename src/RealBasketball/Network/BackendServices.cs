/*
 * Acts as the game's single hub between backend controllers and the rest of the game. One eagerly
 * created instance owns the player, login, store, analytics and IAP controllers and wires them
 * together through typed observer interfaces. Controllers notify this object, which mostly
 * re-raises the same event to its own observers: LoginController's login and link results reach
 * PlayerController, and its store and IAP item lists reach StoreController. A few events are
 * handled here instead: the access token is stored, purchase completions are logged to analytics
 * and followed by a game-features update, and restore and consent events go to the IAP and
 * analytics controllers. Init must run before login, store or analytics calls, and
 * InitializeIAPController before any IAP call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SocialPlatforms;
using RealBasketball.Analytic;
using RealBasketball.Screens.Vip;

namespace RealBasketball.Network
{
    using RealBasketball.Core;

    /// <summary>
    /// Most event types appear twice, as observable and as observer, because the class listens to a
    /// controller and re-raises the same args to its own subscribers. AccessTokenUpdatedArgs,
    /// RestoreTransactionsButtonPressedArgs and ConsentValueChangeArgs are only observed, so they
    /// stop here. Every interface member is implemented explicitly, so callers must cast to the
    /// specific generic interface to attach or notify.
    /// </summary>
    public class BackendServices : IObservable<LoginSucceedArgs>,
                                   IObserver<LoginSucceedArgs>,
                                   IObservable<PlayerDataUpdatedArgs>,
                                   IObserver<PlayerDataUpdatedArgs>,
                                   IObservable<LinkAccountSucceedArgs>,
                                   IObserver<LinkAccountSucceedArgs>,
                                   IObserver<AccessTokenUpdatedArgs>,
                                   IObservable<GameFeaturesUpdatedArgs>,
                                   IObserver<GameFeaturesUpdatedArgs>,
                                   IObservable<StoreItemsUpdatedArgs>,
                                   IObserver<StoreItemsUpdatedArgs>,
                                   IObservable<IAPItemsUpdatedArgs>,
                                   IObserver<IAPItemsUpdatedArgs>,
                                   IObservable<IAPPurchaseCompletedArgs>,
                                   IObserver<IAPPurchaseCompletedArgs>,
                                   IObservable<SocialAccountAuthenticatedArgs>,
                                   IObserver<SocialAccountAuthenticatedArgs>,
        IObservable<IAPControllersInitializedArg>,
        IObserver<IAPControllersInitializedArg>,
                                   IObservable<IAPSubscriptionInfoReceivedArgs>,
                                   IObserver<IAPSubscriptionInfoReceivedArgs>,
                                   IObservable<SubscriptionProductInitializedArgs>,
        IObserver<SubscriptionProductInitializedArgs>,
        IObserver<RestoreTransactionsButtonPressedArgs>,
        IObserver<ConsentValueChangeArgs>
    {
        #region Singleton

        // Created when the type is first initialized, before Init has run. The constructor does
        // nothing, so every controller field stays null until Init or InitializeIAPController
        // fills it.
        private static BackendServices _instance = new BackendServices();

        #endregion

        // Only its presence decides between registering and logging in inside StartLoginProcess;
        // an empty or missing entry counts as a new user.
        public static readonly string USER_ID_PREF_KEY = "StoredUserId";
        // Removed by LinkAccountToSocialPlatform when force is true; this class never writes it.
        public static readonly string USER_CANCEL_LINK = "UserCancelLink";

        private PlayerController            _playerController;
        private LoginController             _loginController;
        private AnalyticController          _analyticController;
        private StoreController             _storeController;
        private IAPController _iapController;

        private LoginSucceedArgs       _loginSucceedArgs;
        private LinkAccountSucceedArgs _linkAccountSucceedArgs;

        // Holds the success flag of the last IAPControllersInitializedArg relayed through this
        // object, and stays false until the IAP controller reports.
        private bool isInAppPurchaseInitialized = false;

        private BackendServices()
        {
        }

        public static BackendServices Instance
        {
            get { return _instance; }
        }

        public bool IsInAppPurchaseInitialized { get { return isInAppPurchaseInitialized; } }

        // Set only by the AccessTokenUpdatedArgs handler. It stays null until LoginController
        // reports a token, and link requests pass it on unchanged.
        public string            AccessToken { get; private set; }
        // Player, StoreItems and IAPItems return null, rather than throwing, until Init creates
        // their controllers.
        public Player            Player      { get { return _playerController != null ? _playerController.Player : null; } }
        public List<PurchasableItem> StoreItems  { get { return _storeController != null ? _storeController.StoreItems : null; } }
        public List<IAPProduct>  IAPItems    { get { return _storeController != null ? _storeController.IAPItems : null; } }

        public AnalyticController AnalyticController
        {
            // Null until Init has run, because the analytics controller is created there.
            get { return _analyticController; }
        }

        // Seeded from UserPrefs in Init and writable by any caller afterwards; this class never
        // writes it back to prefs.
        public bool VIP { get; set; }

        // Reset to false by every Init call and not persisted.
        public bool VIP_PopupShown { get; set; }

        // Order matters. The player controller is attached to this object's login, link and
        // purchase events before the login controller that produces them is created. The analytics
        // controller is created last, yet the purchase and consent handlers use it, so those
        // handlers depend on Init having returned. VIP becomes true only when VIP_SUB holds
        // exactly 1; a missing key reads as the default 0.
        public void Init()
        {
            VIP = UserPrefs.GetInt("VIP_SUB", 0) == 1;
            VIP_PopupShown = false;
            InitializePlayerController();
            InitializeLoginController();
            InitializeStoreController();
            _analyticController = new AnalyticController();
        }

        public void UnlockTrophy(string id, long value)
        {
            // Needs a loaded Player, because the Player property is null before Init.
            Player.UnlockTrophy(id, value);
        }

        public void RequestGameSettings(Action<GameSettingsResponse> onDataFecthed)
        {
            string                                 serverUrl = "game/settings";
            // Platform and version are fixed values here and are not read from the device;
            // WebConnection delivers the response to onDataFecthed.
            GameSettingsRequest request   = new GameSettingsRequest
                                            {
                                                Platform = SocialPlatform.GooglePlay,
                                                Version  = "213"
                                            };

            WebConnection.Instance.PostRequest(serverUrl, request, onDataFecthed);
        }

        #region Login

        public void StartLoginProcess()
        {
            // A missing key yields string.Empty, so both a first launch and a cleared id take the
            // register branch, while a stored id such as "abc" sends a login request. The stored
            // id itself is not passed along from here.
            string storedUserId = UserPrefs.GetString(USER_ID_PREF_KEY, string.Empty);
            if (storedUserId == string.Empty)
            {
                _loginController.SendRegisterRequest();
            }
            else
            {
                _loginController.SendLoginRequest();
            }
        }

        public void LinkAccountToSocialPlatform(bool force = false)
        {
            // No link request is sent before the player data has loaded.
            if (Player == null)
            {
                return;
            }

            List<LinkedAccountInfo> linkedAccounts = Player.LinkedAccounts;
            
            // Skips the request when any linked account already carries the current local social
            // user's id. For example, accounts with SocialIds X and Y and a local user Y return
            // early, while a null or empty list always goes on to the request.
            if (linkedAccounts != null && linkedAccounts.Count > 0)
            {
                if (linkedAccounts.Any(acc => acc.SocialId == Social.localUser.id ))
                {
                    return;
                }
            }

            // force only clears the stored USER_CANCEL_LINK entry; the request below is sent
            // whether or not force is set.
            if (force)
            {
                UserPrefs.DeleteKey(USER_CANCEL_LINK);
            }

            // Sends whatever AccessToken holds at this moment, which is null if no token update
            // has arrived yet.
            _loginController.SendLinkAccountRequest(AccessToken);
        }

        public void LoginWithSocial(Action<bool> callback)
        {
            _loginController.LoginWithSocial(callback);
        }

        #endregion
        #region Analytic

        // The three ad-log methods differ only in the ad-type constant passed to SendAdLog. All of
        // them need Init to have created the analytics controller.
        public void SendBannerLog(string adLocation, string adProvider)
        {
            _analyticController.SendAdLog(WebSettings.GameAnalyticsItem.AD_TYPE_BANNER, adLocation, adProvider);
        }

        public void SendInterstitialLog(string adLocation, string adProvider)
        {
            _analyticController.SendAdLog(WebSettings.GameAnalyticsItem.AD_TYPE_INTERSTITIAL, adLocation, adProvider);
        }

        public void SendRewardedLog(string adLocation, string adProvider)
        {
            _analyticController.SendAdLog(WebSettings.GameAnalyticsItem.AD_TYPE_REWARDED, adLocation, adProvider);
        }

        #endregion

        #region Store

        // Virtual-store items go through StoreController, with the caller's callbacks passed
        // straight through.
        public void BuyItem(string itemId, Action onSucceed = null, Action onFailed = null)
        {
            _storeController.BuyItem(itemId, onSucceed, onFailed);
        }

        // Real-money products go through IAPController, so this method and GetProductPrice need
        // InitializeIAPController to have run first.
        public void BuyProduct(string productId, Action onSucceed = null, Action onFailed = null)
        {
            _iapController.BuyProduct(productId, onSucceed, onFailed);
        }

        // Soft and hard currency changes are delegated to PlayerController together with the
        // caller's callbacks.
        public void MakeTransaction(TransactionSource source, long softCurrencyAmount, long hardCurrencyAmount, Action onSucceed = null, Action onFailed = null)
        {
            _playerController.MakeTransaction(source, softCurrencyAmount, hardCurrencyAmount, onSucceed, onFailed);
        }

        public string GetProductPrice(string productId)
        {
            return _iapController.GetProductPrice(productId);
        }

        #endregion

        #region IAP

        // Idempotent: a second call returns at once, so no observer is attached twice. The three
        // initialization-related subscriptions are made before the controller's Init, so any init,
        // subscription-info or subscription-product events raised during Init are relayed. The
        // purchase subscription is added only after Init returns.
        public void InitializeIAPController()
        {
            if (_iapController != null) { return; }

            _iapController = new IAPController();
            // VipController.Instance.Init runs before the IAP controller's own Init.
            VipController.Instance.Init();
            ((IObservable<SubscriptionProductInitializedArgs>) _iapController).Attach(this);
            ((IObservable<IAPControllersInitializedArg>) _iapController).Attach(this);
            ((IObservable<IAPSubscriptionInfoReceivedArgs>) _iapController).Attach(this);
            _iapController.Init();

            ((IObservable<IAPPurchaseCompletedArgs>) _iapController).Attach(this);
        }

        #endregion

        #region Controller Initialization Methods

        // Two-way wiring: player data updates flow up into this object, while login, link and
        // purchase results flow down from this object into the player controller.
        private void InitializePlayerController()
        {
            _playerController = new PlayerController();
            ((IObservable<PlayerDataUpdatedArgs>) _playerController).Attach(this);
            ((IObservable<LoginSucceedArgs>) this).Attach(_playerController);
            ((IObservable<LinkAccountSucceedArgs>) this).Attach(_playerController);
            ((IObservable<IAPPurchaseCompletedArgs>) this).Attach(_playerController);
        }

        // The login controller acts only as a source here. This object subscribes to seven of its
        // event kinds, relays six of them and keeps the access token itself.
        private void InitializeLoginController()
        {
            _loginController = new LoginController();
            ((IObservable<AccessTokenUpdatedArgs>) _loginController).Attach(this);
            ((IObservable<LoginSucceedArgs>) _loginController).Attach(this);
            ((IObservable<LinkAccountSucceedArgs>) _loginController).Attach(this);
            ((IObservable<GameFeaturesUpdatedArgs>) _loginController).Attach(this);
            ((IObservable<StoreItemsUpdatedArgs>) _loginController).Attach(this);
            ((IObservable<IAPItemsUpdatedArgs>) _loginController).Attach(this);
            ((IObservable<SocialAccountAuthenticatedArgs>) _loginController).Attach(this);
        }

        // The store controller acts only as a consumer here. It receives item lists and purchase
        // completions relayed through this object and is never attached as a source.
        private void InitializeStoreController()
        {
            _storeController = new StoreController();
            ((IObservable<StoreItemsUpdatedArgs>) this).Attach(_storeController);
            ((IObservable<IAPItemsUpdatedArgs>) this).Attach(_storeController);
            ((IObservable<IAPPurchaseCompletedArgs>) this).Attach(_storeController);
        }

        #endregion

        #region Observer Implementations

        // Relays login success from LoginController to this object's subscribers, PlayerController
        // among them.
        void IObserver<LoginSucceedArgs>.OnNotified(object sender, LoginSucceedArgs eventArgs)
        {
            ((IObservable<LoginSucceedArgs>) this).Notify(eventArgs);
        }

        void IObserver<LinkAccountSucceedArgs>.OnNotified(object sender, LinkAccountSucceedArgs eventArgs)
        {
            ((IObservable<LinkAccountSucceedArgs>) this).Notify(eventArgs);
        }

        // Only the token is kept; this event is not relayed any further.
        void IObserver<AccessTokenUpdatedArgs>.OnNotified(object sender, AccessTokenUpdatedArgs eventArgs)
        {
            AccessToken = eventArgs.AccessToken;
        }

        // Player data changes from PlayerController reach outside observers only through this
        // relay.
        void IObserver<PlayerDataUpdatedArgs>.OnNotified(object sender, PlayerDataUpdatedArgs eventArgs)
        {
            ((IObservable<PlayerDataUpdatedArgs>) this).Notify(eventArgs);
        }

        void IObserver<GameFeaturesUpdatedArgs>.OnNotified(object sender, GameFeaturesUpdatedArgs eventArgs)
        {
            ((IObservable<GameFeaturesUpdatedArgs>) this).Notify(eventArgs);
        }

        void IObserver<StoreItemsUpdatedArgs>.OnNotified(object sender, StoreItemsUpdatedArgs eventArgs)
        {
            ((IObservable<StoreItemsUpdatedArgs>) this).Notify(eventArgs);
        }
        
        void IObserver<IAPItemsUpdatedArgs>.OnNotified(object sender, IAPItemsUpdatedArgs eventArgs)
        {
            ((IObservable<IAPItemsUpdatedArgs>) this).Notify(eventArgs);
        }

        // IsPurchaseTriggeredByUser has the same value for every product. A user purchase of three
        // products therefore sends three payment logs, while an event with the flag false sends
        // none. Purchase observers, which include PlayerController and StoreController, are
        // notified first. After them, a GameFeaturesUpdatedArgs built from the purchase's Features
        // goes to the feature observers.
        void IObserver<IAPPurchaseCompletedArgs>.OnNotified(object sender, IAPPurchaseCompletedArgs eventArgs)
        {
            foreach (Product product in eventArgs.Products)
            {
                if (eventArgs.IsPurchaseTriggeredByUser)
                {
                    _analyticController.SendPaymentLog(product);    
                }
            }
            
            ((IObservable<IAPPurchaseCompletedArgs>) this).Notify(eventArgs);
            ((IObservable<GameFeaturesUpdatedArgs>) this).Notify(new GameFeaturesUpdatedArgs { Features = eventArgs.Features });
        }

        void IObserver<SocialAccountAuthenticatedArgs>.OnNotified(object sender, SocialAccountAuthenticatedArgs eventArgs)
        {
            ((IObservable<SocialAccountAuthenticatedArgs>) this).Notify(eventArgs);
        }

        void IObserver<IAPControllersInitializedArg>.OnNotified(object sender, IAPControllersInitializedArg eventArgs)
        {
            ((IObservable<IAPControllersInitializedArg>) this).Notify(eventArgs);
        }

        void IObserver<IAPSubscriptionInfoReceivedArgs>.OnNotified(object sender, IAPSubscriptionInfoReceivedArgs eventArgs)
        {
            Debug.Log("BackenService:OnNotified:");
            ((IObservable<IAPSubscriptionInfoReceivedArgs>) this).Notify(eventArgs);
        }

        // Requires InitializeIAPController to have run, since _iapController is null until then.
        void IObserver<RestoreTransactionsButtonPressedArgs>.OnNotified(object sender, RestoreTransactionsButtonPressedArgs eventArgs)
        {
            _iapController.RestoreTransactions();
        }

        void IObserver<SubscriptionProductInitializedArgs>.OnNotified(object sender, SubscriptionProductInitializedArgs eventArgs)
        {
            ((IObservable<SubscriptionProductInitializedArgs>) this).Notify(eventArgs);
        }

        // Forwards only the consent flag, and needs the analytics controller created by Init.
        void IObserver<ConsentValueChangeArgs>.OnNotified(object sender, ConsentValueChangeArgs eventArgs)
        {
            _analyticController.ConsentChanged(eventArgs.IsConsentGiven);
        }

        #endregion

        #region Observable Implementations

        // Every event field starts out null, and Notify checks for null because invoking an event
        // with no handlers would throw. Attach adds the observer's OnNotified, so attaching the
        // same observer twice delivers each notification twice; Detach removes one such entry. The
        // other event regions follow the same pattern.
        event EventHandler<LoginSucceedArgs> _loginSucceed;

        void IObservable<LoginSucceedArgs>.Attach(IObserver<LoginSucceedArgs> observer)
        {
            _loginSucceed += observer.OnNotified;
        }

        void IObservable<LoginSucceedArgs>.Detach(IObserver<LoginSucceedArgs> observer)
        {
            _loginSucceed -= observer.OnNotified;
        }

        void IObservable<LoginSucceedArgs>.Notify(LoginSucceedArgs eventArgs)
        {
            if (_loginSucceed != null)
            {
                _loginSucceed(this, eventArgs);
            }
        }

        event EventHandler<LinkAccountSucceedArgs> _linkAccountSucceed;

        void IObservable<LinkAccountSucceedArgs>.Attach(IObserver<LinkAccountSucceedArgs> observer)
        {
            _linkAccountSucceed += observer.OnNotified;
        }

        void IObservable<LinkAccountSucceedArgs>.Detach(IObserver<LinkAccountSucceedArgs> observer)
        {
            _linkAccountSucceed -= observer.OnNotified;
        }

        void IObservable<LinkAccountSucceedArgs>.Notify(LinkAccountSucceedArgs eventArgs)
        {
            if (_linkAccountSucceed != null)
            {
                _linkAccountSucceed(this, eventArgs);
            }
        }

        event EventHandler<PlayerDataUpdatedArgs> _playerDataUpdated;

        void IObservable<PlayerDataUpdatedArgs>.Attach(IObserver<PlayerDataUpdatedArgs> observer)
        {
            _playerDataUpdated += observer.OnNotified;
        }

        void IObservable<PlayerDataUpdatedArgs>.Detach(IObserver<PlayerDataUpdatedArgs> observer)
        {
            _playerDataUpdated -= observer.OnNotified;
        }

        void IObservable<PlayerDataUpdatedArgs>.Notify(PlayerDataUpdatedArgs eventArgs)
        {
            if (_playerDataUpdated != null)
            {
                _playerDataUpdated(this, eventArgs);
            }
        }

        // Raised both when LoginController reports features and after every relayed purchase
        // completion.
        event EventHandler<GameFeaturesUpdatedArgs> _gameFeaturesUpdated;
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

        event EventHandler<StoreItemsUpdatedArgs> _storeItemsUpdated;

        void IObservable<StoreItemsUpdatedArgs>.Attach(IObserver<StoreItemsUpdatedArgs> observer)
        {
            _storeItemsUpdated += observer.OnNotified;
        }

        void IObservable<StoreItemsUpdatedArgs>.Detach(IObserver<StoreItemsUpdatedArgs> observer)
        {
            _storeItemsUpdated -= observer.OnNotified;
        }

        void IObservable<StoreItemsUpdatedArgs>.Notify(StoreItemsUpdatedArgs eventArgs)
        {
            if (_storeItemsUpdated != null)
            {
                _storeItemsUpdated(this, eventArgs);
            }
        }

        event EventHandler<IAPItemsUpdatedArgs> _iapItemsUpdated;

        void IObservable<IAPItemsUpdatedArgs>.Attach(IObserver<IAPItemsUpdatedArgs> observer)
        {
            _iapItemsUpdated += observer.OnNotified;
        }

        void IObservable<IAPItemsUpdatedArgs>.Detach(IObserver<IAPItemsUpdatedArgs> observer)
        {
            _iapItemsUpdated -= observer.OnNotified;
        }

        void IObservable<IAPItemsUpdatedArgs>.Notify(IAPItemsUpdatedArgs eventArgs)
        {
            if (_iapItemsUpdated != null)
            {
                _iapItemsUpdated(this, eventArgs);
            }
        }

        // Subscribers include PlayerController and StoreController, attached in Init, besides any
        // outside observers.
        event EventHandler<IAPPurchaseCompletedArgs> _iapPurchaseCompleted;

        void IObservable<IAPPurchaseCompletedArgs>.Attach(IObserver<IAPPurchaseCompletedArgs> observer)
        {
            _iapPurchaseCompleted += observer.OnNotified;
        }

        void IObservable<IAPPurchaseCompletedArgs>.Detach(IObserver<IAPPurchaseCompletedArgs> observer)
        {
            _iapPurchaseCompleted -= observer.OnNotified;
        }

        void IObservable<IAPPurchaseCompletedArgs>.Notify(IAPPurchaseCompletedArgs eventArgs)
        {
            if (_iapPurchaseCompleted != null)
            {
                _iapPurchaseCompleted(this, eventArgs);
            }
        }

        event EventHandler<SocialAccountAuthenticatedArgs> _socialAccountAuthenticated;

        void IObservable<SocialAccountAuthenticatedArgs>.Attach(IObserver<SocialAccountAuthenticatedArgs> observer)
        {
            _socialAccountAuthenticated += observer.OnNotified;
        }

        void IObservable<SocialAccountAuthenticatedArgs>.Detach(IObserver<SocialAccountAuthenticatedArgs> observer)
        {
            _socialAccountAuthenticated -= observer.OnNotified;
        }

        void IObservable<SocialAccountAuthenticatedArgs>.Notify(SocialAccountAuthenticatedArgs eventArgs)
        {
            if (_socialAccountAuthenticated != null)
            {
                _socialAccountAuthenticated(this, eventArgs);
            }
        }

        // While the handlers run, isInAppPurchaseInitialized still holds its previous value,
        // because Notify stores the new flag only after invoking them.
        event EventHandler<IAPControllersInitializedArg> _iapControllersInitialized;

        void IObservable<IAPControllersInitializedArg>.Attach(IObserver<IAPControllersInitializedArg> observer)
        {
            _iapControllersInitialized += observer.OnNotified;
        }

        void IObservable<IAPControllersInitializedArg>.Detach(IObserver<IAPControllersInitializedArg> observer)
        {
            _iapControllersInitialized -= observer.OnNotified;
        }

        void IObservable<IAPControllersInitializedArg>.Notify(IAPControllersInitializedArg eventArgs)
        {
            if (_iapControllersInitialized != null)
            {
                _iapControllersInitialized(this, eventArgs);
            }
            // Stored after the handlers run, whether or not any handler is attached.
            this.isInAppPurchaseInitialized = eventArgs.success;
        }

        // Receives subscription info relayed from the IAP controller once InitializeIAPController
        // has attached this object.
        event EventHandler<IAPSubscriptionInfoReceivedArgs> _iapSubsctriptionInfoReceived;

        void IObservable<IAPSubscriptionInfoReceivedArgs>.Attach(IObserver<IAPSubscriptionInfoReceivedArgs> observer)
        {
            _iapSubsctriptionInfoReceived += observer.OnNotified;
        }

        void IObservable<IAPSubscriptionInfoReceivedArgs>.Detach(IObserver<IAPSubscriptionInfoReceivedArgs> observer)
        {
            _iapSubsctriptionInfoReceived -= observer.OnNotified;
        }

        void IObservable<IAPSubscriptionInfoReceivedArgs>.Notify(IAPSubscriptionInfoReceivedArgs eventArgs)
        {
            if (_iapSubsctriptionInfoReceived != null)
            {
                _iapSubsctriptionInfoReceived(this, eventArgs);
            }
        }

        // Filled only through the relay from the IAP controller's subscription-product event.
        event EventHandler<SubscriptionProductInitializedArgs> _subscriptionProductInitialized;

        void IObservable<SubscriptionProductInitializedArgs>.Attach(IObserver<SubscriptionProductInitializedArgs> observer)
        {
            _subscriptionProductInitialized += observer.OnNotified;
        }

        void IObservable<SubscriptionProductInitializedArgs>.Detach(IObserver<SubscriptionProductInitializedArgs> observer)
        {
            _subscriptionProductInitialized -= observer.OnNotified;
        }

        void IObservable<SubscriptionProductInitializedArgs>.Notify(SubscriptionProductInitializedArgs eventArgs)
        {
            if (_subscriptionProductInitialized != null)
            {
                _subscriptionProductInitialized(this, eventArgs);
            }
        }

        #endregion
    }
}
