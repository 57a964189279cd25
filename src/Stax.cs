/*
 * Acts as the persistent hub for the game's service controllers. The constructor creates each
 * controller and registers it in m_controllers, and that list's order is the order in which
 * Initialize, LoadContent and Update reach them. Callers are expected to run Initialize and then
 * LoadContent. Update passes per-frame ticks to the controllers only after LoadContent sets
 * LoadComplete. Login chains the authenticator with an inventory and user refresh, and ShowAd
 * wraps Unity Ads with analytics reporting.
 */
using Reactor5.Platforms.SSG;
using UnityEngine;
using Reactor5.Core;

using Opencoding.CommandHandlerSystem;
using UnityEngine.Advertisements;
using UnityEngine.Analytics;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using Reactor5.Library.Inventory;

public class Stax : MonoBehaviour
{
    /// <summary>
    /// Set in Awake so that Get can return the instance that survives scene loads.
    /// </summary>
    private static Stax _self;

    public GameCanvas m_GameCanvas;
    public WalletUI m_WalletUI;

    public AudioManager m_audioManager;
    public Authenticator m_authenticator;
    public Leaderboards m_leaderboards;
    public FacebookManager m_facebookManager;
    public Analytics m_analytics;
    public User m_user;
    public PetDataController m_pets;
    public StaxDataController m_data;
    public Inventory m_inventory;
    public IAP m_iap;
    public Prizes m_prizes;
    public GameModes m_gameModes;



    /// <summary>
    /// The field initializer runs before the constructor body, so the list already exists when
    /// RegisterController is first called.
    /// </summary>
    public List<ReactorController> m_controllers = new List<ReactorController>();

    /// <summary>
    /// Counts down from 1 at 0.25 per second to drive GetLoadPercent, so the load bar fills over
    /// about four seconds.
    /// </summary>
    private float fakeLoadTime = 1f;

    public int m_launchCount { get; private set;}

    public bool LoadComplete { get; private set; }

    public Stax()
    {
        // Inventory receives GetUserID as a delegate, which reads m_authenticator only when it is
        // called, so the authenticator can be created later in this constructor. m_data is created
        // before PetDataController, Prizes and GameModes because each of them takes it, and Prizes
        // is created before GameModes for the same reason.
        RegisterController(m_inventory = new Inventory(new Inventory.GetUserID(GetUserID)));

        RegisterController(m_data = new StaxDataController());

        RegisterController(m_user = new User(m_inventory));
        RegisterController(m_authenticator = new Authenticator());
        RegisterController(m_leaderboards = new Leaderboards());
        RegisterController(m_analytics = new Analytics());
        RegisterController(m_facebookManager = new FacebookManager());
        RegisterController(m_pets = new PetDataController(m_data));
        RegisterController(m_iap = new IAP());

        RegisterController(m_prizes = new Prizes(m_data));
        RegisterController(m_gameModes = new GameModes(m_data, m_prizes));

        LoadComplete = false;
    }

    public static Stax Get()
    {
        // When no instance has woken yet, the Startup scene is requested. The scene loads later,
        // so this call still returns null.
        if (_self == null)
        {
            SceneManager.LoadScene("Startup");
        }
        return _self;
    }

    private void Awake()
    {
        _self = this;
        DontDestroyOnLoad(gameObject);
    }

    public void RegisterController(ReactorController controller)
    {
        m_controllers.Add(controller);
    }


    public void Initialize()
    {
        Debug.unityLogger.filterLogType = LogType.Exception;

        Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID");

        InitAppsFlyer();

        RemoteSettings.Updated += SettingsUpdated;
        RemoteSettings.ForceUpdate();

        foreach (ReactorController controller in m_controllers)
        {
            controller.Initialize();
        }

        // Read, increment and store: the first launch records 1 and the next records 2.
        m_launchCount = PlayerPrefs.GetInt("launch_count", 0);
        m_launchCount++;
        PlayerPrefs.SetInt("launch_count", m_launchCount);

        m_analytics.OnAppStart();

        RemoteSettings.Updated += RemoteSettingsUpdated;

        CommandHandlers.RegisterCommandHandlers(typeof(TouchConsoleCommands));
    }


    public void LoadContent()
    {
        foreach (ReactorController controller in m_controllers)
        {
            controller.LoadContent();
        }
        LoadComplete = true;
        OnContentLoaded();
    }

    public void OnContentLoaded()
    {
        // Runs only after every controller has loaded, so the data store's IAP product entities
        // are available for setting up purchases.
        m_iap.SetupProducts(m_data.m_dataStore.IAPProducts.GetEntities());
    }



    public string GetUserID()
    {
        return m_authenticator.UserID;
    }

    public void RemoteSettingsUpdated ()
    {
        Debug.LogError("Remote settings updated");
    }

    public void Login(System.Action<bool> onComplete)
    {
        // The inventory and account refresh run whether or not the login succeeded, and only then
        // is the caller told the result.
        m_authenticator.Login((success) =>
        {
            m_inventory.OnUserIDChanged();
            m_user.RefreshAccountDetails(null);
            
            if (onComplete != null) onComplete(success);
            
        });
    }

    public void RebootGame()
    {
        SceneManager.LoadScene("Startup");
    }

    private void SettingsUpdated()
    {
        Debug.LogError("Remote update");
    }

    private void InitAppsFlyer()
    {
        AppsFlyer.setAppsFlyerKey("YOUR_APPSFLYER_KEY");
        AppsFlyer.setAppID(Application.identifier);
        AppsFlyer.init("YOUR_APPSFLYER_DEV_KEY", "AppsFlyerTrackerCallbacks");
    }

    public void ShowAd(System.Action<ShowResult> onComplete, bool rewarded)
    {
        // Rewarded ads use the rewardedVideo placement and others use video. The same name is
        // reported with each analytics event.
        string placement = "video";
        if (rewarded) placement = "rewardedVideo";

        var showOptions = new ShowOptions();
        showOptions.gamerSid = m_authenticator.UserID;
        showOptions.resultCallback = result =>
        {
            switch (result)
            {
                case ShowResult.Finished:
                    m_analytics.OnAdComplete(rewarded, AdvertisingNetwork.UnityAds, placement);
                    break;
                case ShowResult.Skipped:
                    m_analytics.OnAdSkip(rewarded, AdvertisingNetwork.UnityAds, placement);
                    break;
                default:
                    AnalyticsEvent.Custom("ad_not_available");
                    break;
            }

            if (onComplete != null) onComplete(result);
        };

        if (Advertisement.IsReady(placement))
        {
            Advertisement.Show(placement, showOptions);
            m_analytics.OnAdShow(rewarded, placement);
        }
        else
        {
            // When the placement is not ready, the callback is called directly with Failed. This
            // lands in the default branch, which logs ad_not_available and then forwards Failed to
            // the caller.
            showOptions.resultCallback(ShowResult.Failed);
        }
    }


    public void LoginWithFacebook(System.Action<bool> onLoginComplete)
    {
        // An account that is already linked reports success at once, without logging in again.
        if (m_authenticator.IsSocialConnected())
        {
            if (onLoginComplete != null) onLoginComplete(true);

        }
        else
        {            
            Debug.Log("FB:Login");

            System.Action onComplete = () => 
            {
                Login(onLoginComplete);
            };


            // The Facebook callback carries no result, so whenever it fires the authenticator
            // login runs, and that login's outcome is what reaches onLoginComplete.
            m_facebookManager.Login(onComplete);
        }
    }


    public float GetLoadPercent()
    {
        // Clamping keeps the result between 0 and 1. After two seconds fakeLoadTime is 0.5 and the
        // percent is 0.5. Once the timer drops below zero, the percent stays at 1.
        return 1.0f - Mathf.Clamp(fakeLoadTime, 0f, 1f);
    }

    void Update()
    {
        // Decrementing stops once the timer goes negative, so it settles just below zero.
        if (fakeLoadTime >= 0f)
        {
            fakeLoadTime -= Time.deltaTime * 0.25f;
        }

        // Controllers are ticked only after LoadContent, so none of them updates with unloaded
        // content.
        if (!LoadComplete) return;
        foreach (ReactorController controller in m_controllers)
        {
            controller.Update(Time.deltaTime);
        }
    }


}
