/*
 * Keeps one scene-persistent object that starts the Adjust SDK and sends game events to it. Awake
 * stores the first instance in sharedInstance and destroys any later copy, so other scripts reach
 * the tracking methods through that static field. Start configures the SDK with kAppToken in the
 * production environment. Each public method builds an AdjustEvent from one fixed token and sends
 * it with Adjust.trackEvent. Only the purchase event carries extra data.
 */
using UnityEngine;
using com.adjust.sdk;
using UnityEngine.SceneManagement;

public class AdjustManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance to wake and null until then, so callers that run before that Awake
    /// find nothing to call.
    /// </summary>
    public static AdjustManager sharedInstance;

    private const string kAppToken = "YOUR_ADJUST_APP_TOKEN";

    /// <summary>
    /// Each tracking method below builds its event from exactly one of these event tokens.
    /// </summary>
    private const string kGameStartSingleEventToken = "YOUR_GAME_START_SINGLE_EVENT_TOKEN";
    private const string kGameStartMultiEventToken = "YOUR_GAME_START_MULTI_EVENT_TOKEN";

    private const string kIapPackageClickMoneyEventToken = "YOUR_IAP_MONEY_CLICK_EVENT_TOKEN";
    private const string kIapPackageClickTicketEventToken = "YOUR_IAP_TICKET_CLICK_EVENT_TOKEN";

    private const string kPurchaseEventToken = "YOUR_PURCHASE_EVENT_TOKEN";

    private const string kTrackLoginEventToken = "YOUR_LOGIN_EVENT_TOKEN";

    private const string kTrackAdAdmobBannerEventToken = "YOUR_ADMOB_BANNER_EVENT_TOKEN";
    private const string kTrackAdAdmobInsterstitialEventToken = "YOUR_ADMOB_INTERSTITIAL_EVENT_TOKEN";
    private const string kTrackAdUnityInsterstitialEventToken = "YOUR_UNITY_INTERSTITIAL_EVENT_TOKEN";
    
    void Awake()
    {
        // A later copy, for example one created when the scene holding this object loads again,
        // destroys its whole GameObject so only one tracker remains.
        if (AdjustManager.sharedInstance != null) {
            Destroy(gameObject);
        } else {
            // Lets the first instance survive scene loads so sharedInstance keeps pointing at a
            // live object.
            DontDestroyOnLoad(transform.gameObject);
            AdjustManager.sharedInstance = this;
        }
    }

	// Use this for initialization
	void Start ()
    {
        AdjustConfig adjustConfig = new AdjustConfig(kAppToken, AdjustEnvironment.Production);
        adjustConfig.setLogLevel(AdjustLogLevel.Verbose);
        Adjust.start(adjustConfig);
    }
	
    public void OnGameStart_Single()
    {
        AdjustEvent adjustEvent = new AdjustEvent(kGameStartSingleEventToken);
        Adjust.trackEvent(adjustEvent);
    }

    public void OnGameStart_Multi()
    {
        AdjustEvent adjustEvent = new AdjustEvent(kGameStartMultiEventToken);
        Adjust.trackEvent(adjustEvent);
    }

    /// <summary>
    /// The amount is converted to double for setRevenue, so 4.99m with "USD" is sent as revenue
    /// 4.99 USD. The transaction id lets Adjust recognise repeated reports of the same purchase.
    /// </summary>
    public void OnPurchaseSuccess(decimal amount, string isoCurrencyCode, string transactionId)
    {
        AdjustEvent adjustEvent = new AdjustEvent(kPurchaseEventToken);
        adjustEvent.setRevenue((double)amount, isoCurrencyCode);
        adjustEvent.setTransactionId(transactionId);
        Adjust.trackEvent(adjustEvent);
    }

    public void TrackCoinPackageClick()
    {
        AdjustEvent adjustEvent = new AdjustEvent(kIapPackageClickMoneyEventToken);
        Adjust.trackEvent(adjustEvent);
    }

    public void TrackTicketPackageClick()
    {
        AdjustEvent adjustEvent = new AdjustEvent(kIapPackageClickTicketEventToken);
        Adjust.trackEvent(adjustEvent);
    }

    public void TrackGuestLogin()
    {
        AdjustEvent adjustEvent = new AdjustEvent(kTrackLoginEventToken);
        Adjust.trackEvent(adjustEvent);
    }

    public void TrackAdmobBanner()
    {
        AdjustEvent adjustEvent = new AdjustEvent(kTrackAdAdmobBannerEventToken);
        Adjust.trackEvent(adjustEvent);
    }

    public void TrackAdmobInterstitial()
    {
        AdjustEvent adjustEvent = new AdjustEvent(kTrackAdAdmobInsterstitialEventToken);
        Adjust.trackEvent(adjustEvent);
    }

    public void TrackUnityInterstitial()
    {
        AdjustEvent adjustEvent = new AdjustEvent(kTrackAdUnityInsterstitialEventToken);
        Adjust.trackEvent(adjustEvent);
    }

    /// <summary>
    /// Sends the same token as TrackUnityInterstitial, so the two calls produce identical events.
    /// </summary>
    public void TrackUnity()
    {
        AdjustEvent adjustEvent = new AdjustEvent(kTrackAdUnityInsterstitialEventToken);
        Adjust.trackEvent(adjustEvent);
    }
}
