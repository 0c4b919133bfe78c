/*
 * Runs registration, login and social account linking against the backend through WebConnection,
 * then broadcasts results through seven observer channels. Registration sends device details and
 * locally stored progress; on success it saves the new id and continues through the same handler
 * as login. Login success adds three extra ball items to the store list, rebuilds the player's
 * loadout from ids saved in UserPrefs, and then notifies the access token, game features, store
 * items, player and IAP items, in that order. A failed login or registration shows a message box
 * whose OK button retries. Linking can move the device to another player id by saving that id and
 * logging in again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace RealBasketball.Network
{
    using RealBasketball.Core;

    /// <summary>
    /// Each IObservable&lt;T&gt; is implemented explicitly, so Attach, Detach and Notify are
    /// reached only through a cast to that interface, as the class does internally. Each channel is
    /// backed by its own private event below.
    /// </summary>
    public class LoginController : IObservable<AccessTokenUpdatedArgs>, IObservable<LoginSucceedArgs>,
                                   IObservable<LinkAccountSucceedArgs>, IObservable<GameFeaturesUpdatedArgs>,
                                   IObservable<StoreItemsUpdatedArgs>, IObservable<IAPItemsUpdatedArgs>,
                                   IObservable<SocialAccountAuthenticatedArgs>
    {
        /// <summary>
        /// Each event stays null until an observer attaches; the Notify methods check for this.
        /// </summary>
        event EventHandler<LoginSucceedArgs> _loginSucceed;
        event EventHandler<LinkAccountSucceedArgs> _linkAccountSucceed;
        event EventHandler<AccessTokenUpdatedArgs> _accessTokenUpdated;
        event EventHandler<GameFeaturesUpdatedArgs> _gameFeaturesUpdated;
        event EventHandler<StoreItemsUpdatedArgs> _storeItemsUpdated;
        event EventHandler<IAPItemsUpdatedArgs> _iapItemsUpdated;
        event EventHandler<SocialAccountAuthenticatedArgs> _socialAccountAuthenticated;

        /// <summary>
        /// Relative endpoint paths passed to WebConnection.PostRequest.
        /// </summary>
        readonly string API_LOGIN = "login";
        readonly string API_REGISTER = "register";
        readonly string API_LINK_ACCOUNT = "link";

        public LoginController() { }

        #region Public Methods
        /// <summary>
        /// Logs in as the id saved under USER_ID_PREF_KEY; the failure handler resubscribes this
        /// overload, so retries reread the saved id.
        /// </summary>
        public void SendLoginRequest()
        {
            SendLoginRequest(UserPrefs.GetString(BackendServices.USER_ID_PREF_KEY));
        }

        /// <summary>
        /// Each feature flag is true if either of its two pref keys holds 1. For example,
        /// "block_Avl" = 1 with "BlockMode_Avl" = 0 still makes BlockMode true.
        /// </summary>
        public void SendRegisterRequest()
        {
            RegisterRequest request = new RegisterRequest
            {
                DeviceId = SystemInfo.deviceUniqueIdentifier,
                DeviceModel = SystemInfo.deviceModel,
                Version = "2.7.7",
                Platform = Application.platform.ToString(),
                LocalPlayerData = PlayerController.ReadLocalPlayerData(),
                PurchasedItemIDs = PlayerController.ReadPurchasedItemIDs(),
                AchievedTrophyIDs = PlayerController.ReadAchievedTrophyIDs(),
                GameFeatures = new GameFeatures
                {
                    AllStarsMode = UserPrefs.GetInt("AllStarsMode_Avl", 0) == 1 || UserPrefs.GetInt("allstars_Avl", 0) == 1,
                    BlockMode = UserPrefs.GetInt("BlockMode_Avl", 0) == 1 || UserPrefs.GetInt("block_Avl", 0) == 1,
                    NoAds = UserPrefs.GetInt("noads_Avl", 0) == 1 || UserPrefs.GetInt("NoAds", 0) == 1
                }
            };
            // Sent with an empty token, because no account exists yet.
            WebConnection.Instance.PostRequest<RegisterRequest, RegisterResponse>(API_REGISTER, request, OnRegisterSucceed, OnRegisterFailed, string.Empty);
        }

        /// <summary>
        /// The caller supplies the token. The account details come from the active social local
        /// user, and the platform is always labelled with SocialPlatform.GooglePlay.
        /// </summary>
        public void SendLinkAccountRequest(string token)
        {
            LinkAccountRequest request = new LinkAccountRequest
            {
                AccountInfo = new LinkedAccountInfo(Social.Active.localUser.id, Social.Active.localUser.userName, SocialPlatform.GooglePlay.ToString())
            };
            WebConnection.Instance.PostRequest<LinkAccountRequest, LinkAccountResponse>(API_LINK_ACCOUNT, request, OnAccountLinkSucceed, OnAccountLinkFailed, token);
        }

        /// <summary>
        /// If the local user is already authenticated, the callback gets true at once, and no link
        /// request or notification is made. Otherwise authentication runs asynchronously; on
        /// success it asks BackendServices to link the account, tracks a guest login and notifies
        /// observers with null args. The callback, which may be null, then gets the result either
        /// way.
        /// </summary>
        public void LoginWithSocial(Action<bool> callback)
        {

            if (Social.Active.localUser.authenticated)
            {
                if (callback != null)
                    callback(true);
                return;
            }

            Social.Active.localUser.Authenticate((bool result) =>
            {
                    if (result)
                {
                    BackendServices.Instance.LinkAccountToSocialPlatform(false);
                    AdjustManager.sharedInstance.TrackGuestLogin();
                    ((IObservable<SocialAccountAuthenticatedArgs>)this).Notify(null);
                }

                    if (callback != null)
                    callback(result);

            });
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Rebuilds equipped ids from prefs, each defaulting to 0; a saved Ball value of 5 gives
        /// "ball_5". The three extra balls are added before the lookups, so saved ball ids 26 to 28
        /// resolve too. Find returns null when nothing matches, which leaves that loadout slot
        /// null.
        /// </summary>
        void OnLoginSucceed(LoginResponse response)
        {
            MessageBox.Dismiss();

            string arenaId = "arena_" + UserPrefs.GetInt("Arena", 0);
            string ballId = "ball_" + UserPrefs.GetInt("Ball", 0);
            string jerseyId = "forma_" + UserPrefs.GetInt("Forma", 0);
            string playerId = "player_" + UserPrefs.GetInt("Player", 0);

            // A VIP requirement of 0 passes Player.CanBuy for any trophy count, since a count is
            // never below 0.
            response.StoreItems.Add(new PurchasableItem("ball_26", string.Empty,
                                    new List<ItemRequirement>() { new ItemRequirement() { RequirementType = ItemRequirementType.VIP, Value = 0 } },
                                    999999, CurrencyType.MP, PurchasableItemType.Ball,
                                    "ball_gold", false));

            response.StoreItems.Add(new PurchasableItem("ball_27", string.Empty,
                                    new List<ItemRequirement>() { new ItemRequirement() { RequirementType = ItemRequirementType.VIP, Value = 0 } },
                                    999999, CurrencyType.MP, PurchasableItemType.Ball,
                                    "ball_galaxy", false));

            // The third ball is created locked; the first two are not.
            response.StoreItems.Add(new PurchasableItem("ball_28", string.Empty,
                                   new List<ItemRequirement>() { new ItemRequirement() { RequirementType = ItemRequirementType.VIP, Value = 0 } },
                                   999999, CurrencyType.MP, PurchasableItemType.Ball,
                                   "ball_dragon", true));

            // The loadout is set before any notification, so LoginSucceed observers see it. Events
            // run synchronously, so observers of a later notification run after those of earlier
            // ones; the token goes out first.
            response.Player.Loadout = new Loadout
            {
                Arena = response.StoreItems.Find(item => item.Id == arenaId),
                Ball = response.StoreItems.Find(item => item.Id == ballId),
                Jersey = response.StoreItems.Find(item => item.Id == jerseyId),
                PlayerModel = response.StoreItems.Find(item => item.Id == playerId)
            };
            ((IObservable<AccessTokenUpdatedArgs>)this).Notify(new AccessTokenUpdatedArgs { AccessToken = response.Token });
            ((IObservable<GameFeaturesUpdatedArgs>)this).Notify(new GameFeaturesUpdatedArgs { Features = response.GameFeatures });
            ((IObservable<StoreItemsUpdatedArgs>)this).Notify(new StoreItemsUpdatedArgs { StoreItems = response.StoreItems });
            ((IObservable<LoginSucceedArgs>)this).Notify(new LoginSucceedArgs { Player = response.Player });
            ((IObservable<IAPItemsUpdatedArgs>)this).Notify(new IAPItemsUpdatedArgs { IAPItems = response.IAPItems });

        }

        /// <summary>
        /// Pressing OK calls the parameterless SendLoginRequest, which rereads the saved id.
        /// </summary>
        void OnLoginFailed()
        {
            MessageBox.Show("Login failed. Press Ok to try again.", MessageType.OnlyOk, AlertType.Question);
            MessageBox.messageOk += SendLoginRequest;
        }

        /// <summary>
        /// With no old player, the link either confirms the current player (same id as the
        /// in-memory player), or saves the returned id and logs in as it. When the social account
        /// already belongs to another player, the user is asked to switch, unless they cancelled
        /// before.
        /// </summary>
        void OnAccountLinkSucceed(LinkAccountResponse response)
        {

            if (response.OldPlayer == null || response.OldPlayer.Player == null)
            {
                if (response.CurrentPlayer.Id == BackendServices.Instance.Player.Id)
                {
                    ((IObservable<LinkAccountSucceedArgs>)this).Notify(new LinkAccountSucceedArgs { Player = response.CurrentPlayer.Player });
                }
                else
                { 
                    UserPrefs.SetString(BackendServices.USER_ID_PREF_KEY, response.CurrentPlayer.Id);
                    SendLoginRequest(response.CurrentPlayer.Id);
                }
            }

            else
            {
                // Persistent flag, set by Cancel below, that stops this prompt from appearing on
                // later links.
                if (UserPrefs.GetInt(BackendServices.USER_CANCEL_LINK, 0) == 1)
                    return;

                MessageBox.Show("Social account linked with another account. Do you want to switch account?", MessageType.OkCancel, AlertType.Question);
                // Switching saves the old player's id first, so later parameterless logins use it.
                MessageBox.messageOk += () => {

                    UserPrefs.SetString(BackendServices.USER_ID_PREF_KEY, response.OldPlayer.Id);
                    SendLoginRequest(response.OldPlayer.Id);
                };
                MessageBox.messageCancel += () =>
                {
                    UserPrefs.SetInt(BackendServices.USER_CANCEL_LINK, 1);
                };
            }
        }

        /// <summary>
        /// Only warns; unlike login and registration, no retry is offered.
        /// </summary>
        void OnAccountLinkFailed()
        {
            MessageBox.Show("Account Link operation failed.", MessageType.OnlyOk, AlertType.Warning);
        }

        /// <summary>
        /// The id is saved before continuing, so the retries in OnLoginFailed log in as the new
        /// account. The response is passed where a LoginResponse is expected.
        /// </summary>
        void OnRegisterSucceed(RegisterResponse response)
        {
            UserPrefs.SetString(BackendServices.USER_ID_PREF_KEY, response.Id);
            OnLoginSucceed(response);
        }

        void OnRegisterFailed()
        {
            MessageBox.Show("Creating account failed. Press Ok to try again.", MessageType.OnlyOk, AlertType.Question);
            // Pressing OK repeats the whole registration request.
            MessageBox.messageOk += SendRegisterRequest;
        }

        /// <summary>
        /// Logs in as an explicit id, with an empty token, which the link flow uses to switch
        /// players.
        /// </summary>
        void SendLoginRequest(string id)
        {
            LoginRequest request = new LoginRequest { Id = id };
            WebConnection.Instance.PostRequest<LoginRequest, LoginResponse>(API_LOGIN, request, OnLoginSucceed, OnLoginFailed, string.Empty);
        }
        #endregion

        #region IObservable implementation
        /// <summary>
        /// Adds the observer's OnNotified as a handler. Attaching the same observer twice makes it
        /// run twice per notification, and each Detach removes one of those.
        /// </summary>
        void IObservable<AccessTokenUpdatedArgs>.Attach(IObserver<AccessTokenUpdatedArgs> observer)
        {
            _accessTokenUpdated += observer.OnNotified;
        }

        void IObservable<AccessTokenUpdatedArgs>.Detach(IObserver<AccessTokenUpdatedArgs> observer)
        {
            _accessTokenUpdated -= observer.OnNotified;
        }

        /// <summary>
        /// Invokes handlers synchronously with this controller as sender; does nothing when none
        /// are attached. The other six channels below follow the same Attach, Detach and Notify
        /// pattern.
        /// </summary>
        void IObservable<AccessTokenUpdatedArgs>.Notify(AccessTokenUpdatedArgs eventArgs)
        {
            if (_accessTokenUpdated != null)
                _accessTokenUpdated(this, eventArgs);
        }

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
                _loginSucceed(this, eventArgs);
        }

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
                _linkAccountSucceed(this, eventArgs);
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
                _gameFeaturesUpdated(this, eventArgs);
        }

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
                _storeItemsUpdated(this, eventArgs);
        }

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
                _iapItemsUpdated(this, eventArgs);
        }

        void IObservable<SocialAccountAuthenticatedArgs>.Attach(IObserver<SocialAccountAuthenticatedArgs> observer)
        {
            _socialAccountAuthenticated += observer.OnNotified;
        }

        void IObservable<SocialAccountAuthenticatedArgs>.Detach(IObserver<SocialAccountAuthenticatedArgs> observer)
        {
            _socialAccountAuthenticated -= observer.OnNotified;
        }

        /// <summary>
        /// SocialAccountAuthenticated is raised from LoginWithSocial with null args, so its
        /// observers must not rely on eventArgs.
        /// </summary>
        void IObservable<SocialAccountAuthenticatedArgs>.Notify(SocialAccountAuthenticatedArgs eventArgs)
        {
            if (_socialAccountAuthenticated != null)
                _socialAccountAuthenticated(this, eventArgs);
        }        
        #endregion
    }
}

/// <summary>
/// Serializable plain data record declared outside the RealBasketball namespace; it has public
/// fields only and no behaviour.
/// </summary>
[Serializable]
public class GameDBO
{
        public string userid;
        public long starttime;
        public long endtime;
        public int gametype;
        public int gamemode;
        public long bet;
        public int endlevel;
        public bool winstatus;
        public long gameid;
        public string opponentuserid;
        public int shoot;
        public int basket;
        public int target;
        public int score;
        public int difficulty;
        public int stadium;
        public int ball;
        public int jersey;
        public int model;
}
/// <summary>
/// Serializable plain data record in the global namespace, with public fields only.
/// </summary>
[Serializable]
public class PaymentDBO
{
        public string userid;
        public string productid;
        public double price;
        public string currency;
        public string platform;
        public long date;
        public string transactionid;
        public string producttype; 
        public long chipamount;
        public long ticketamount;
        public long finalchipamount;
        public long finalticketamount;
}
/// <summary>
/// Serializable plain data record in the global namespace, with public fields only.
/// </summary>
[Serializable]
public class SessionDBO
{
        public string userid;
        public long starttime;
        public long endtime;
        public string platform;
        public long chipamount;
        public long ticketamount;
        public int rank;
        public string language;
}

/// <summary>
/// Serializable plain data record in the global namespace, with public fields only.
/// </summary>
[Serializable]
public class TransactionDBO
{
        public string userid;
        public string currencytype;
        public long date;
        public string itemname;
        public string source; 
        public string platform;
        public long amount; 
        public long finalamount;
        public long gameid;
}

/// <summary>
/// Serializable plain data record in the global namespace, with public fields only.
/// </summary>
[Serializable]
public class TutorialDBO
{
        public string userid;
        public long starttime;
        public long endtime;
        public int step;
        public bool finished;
        public long step1completeduration;
        public long step2completeduration;
        public long step3completeduration;
}
