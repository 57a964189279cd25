/*
 * Reports game, ad, login, purchase and UI events to analytics services. Each public method builds
 * a parameter dictionary from its arguments and sends it to Unity Analytics and, through
 * ToFirebase, to Firebase Analytics. Ad completion and successful purchases also go to AppsFlyer.
 * The methods share no state and can be called in any order; Authenticator.OnLoginComplete, for
 * example, reaches them through Stax.Get().m_analytics. In several methods the event name differs
 * between services, so one action can appear under a different name on each.
 */
using System.Collections.Generic;
using Firebase.Analytics;
using Tellebex.Core;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.Purchasing;

public class Analytics : ReactorController
{
    /// <summary>
    /// Converts each entry into a typed Firebase parameter according to the value's runtime type.
    /// An int widens to long, float and double become double, and strings pass through unchanged. A
    /// bool or any other type is sent as its ToString text, so true arrives as "True" and a decimal
    /// price arrives as text. A null value makes GetType throw NullReferenceException, so every
    /// value must be non-null.
    /// </summary>
    protected static Firebase.Analytics.Parameter[] ToFirebase(Dictionary<string, object> data)
    {
        List<Firebase.Analytics.Parameter> parameters = new List<Firebase.Analytics.Parameter>();
        foreach (string key in data.Keys)
        {
            // The exact type is compared, so a long or short value is not widened; it falls
            // through to the ToString branch.
            System.Type type  = data[key].GetType();
            Firebase.Analytics.Parameter param = null;

            if(type == typeof(int))
            {
                // The value is unboxed to int before the cast, because casting a boxed int
                // straight to long would throw InvalidCastException.
                param = new Firebase.Analytics.Parameter(key, (long)((int)data[key]));
            }
            else if(type == typeof(float) || type == typeof(double))
            {
                param = new Firebase.Analytics.Parameter(key, System.Convert.ToDouble(data[key]));
            }
            else if(type == typeof(string))
            {
                param = new Firebase.Analytics.Parameter(key, (string)data[key]);
            }
            else if(type == typeof(bool))
            {
                param = new Firebase.Analytics.Parameter(key, data[key].ToString());
            }
            else
            {
                param = new Firebase.Analytics.Parameter(key, data[key].ToString());
            }

            parameters.Add(param);
        }

        return parameters.ToArray();
    }

    /// <summary>
    /// The caller chooses eventName, so the same name is used on both services, with petName and
    /// action as text parameters.
    /// </summary>
    public void LogPetAction(string eventName, string petName, string action)
    {
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters.Add("petName", petName);
        parameters.Add("action", action);

        FirebaseAnalytics.LogEvent(eventName, ToFirebase(parameters));
        UnityEngine.Analytics.AnalyticsEvent.Custom(eventName, parameters);
    }
    /// <summary>
    /// Logs appStart with the device model, the device name and the unique identifier, all read
    /// from SystemInfo at call time.
    /// </summary>
    public void OnAppStart()
    {
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters.Add("deviceModel", SystemInfo.deviceModel);
        parameters.Add("deviceName", SystemInfo.deviceName);
        parameters.Add("deviceUniqueIdentifier", SystemInfo.deviceUniqueIdentifier);

        FirebaseAnalytics.LogEvent("appStart", ToFirebase(parameters));
        UnityEngine.Analytics.AnalyticsEvent.Custom("appStart", parameters);
    }

    /// <summary>
    /// Called from Authenticator.OnLoginComplete after each login response. Unity receives the
    /// fixed event "login", while the Firebase event is named after the auth type, such as
    /// "Facebook" or "Device". Both carry the two enum names as text.
    /// </summary>
    public void OnLogin(Authenticator.AuthType authType, Authenticator.Status status)
    {
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters.Add("authType", authType.ToString());
        parameters.Add("status", status.ToString());
        UnityEngine.Analytics.AnalyticsEvent.Custom("login", parameters);
        FirebaseAnalytics.LogEvent(authType.ToString(), ToFirebase(parameters));
    }

    /// <summary>
    /// Logs open_window on both services with the window name as the only parameter.
    /// </summary>
    public void OnWindowShown(string windowName)
    {
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters.Add("windowName", windowName);
        UnityEngine.Analytics.AnalyticsEvent.Custom("open_window", parameters);
        FirebaseAnalytics.LogEvent("open_window", ToFirebase(parameters));
    }

    /// <summary>
    /// Unity's AdStart gets the network fixed as "unity" plus the placement. Firebase gets only a
    /// "rewarded" parameter, valued "True" or "False", and no placement.
    /// </summary>
    public void OnAdShow(bool rewarded, string placementId)
    {
        UnityEngine.Analytics.AnalyticsEvent.AdStart(rewarded, "unity", placementId, null);
        FirebaseAnalytics.LogEvent("on_ad_show", "rewarded", rewarded.ToString());
    }

    /// <summary>
    /// Follows the same pattern as OnAdShow, but passes the caller's network to Unity's AdSkip.
    /// </summary>
    public void OnAdSkip(bool rewarded, AdvertisingNetwork network, string placementId)
    {
        UnityEngine.Analytics.AnalyticsEvent.AdSkip(rewarded, network, placementId, null);
        FirebaseAnalytics.LogEvent("on_ad_skip", "rewarded", rewarded.ToString());
    }

    /// <summary>
    /// Firebase receives the data string through the single-parameter LogEvent overload rather than
    /// ToFirebase. The result is the same "data" string parameter.
    /// </summary>
    public void LogGeneric(string eventName, string data)
    {
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters.Add("data", data);
        UnityEngine.Analytics.AnalyticsEvent.Custom(eventName, parameters);
        FirebaseAnalytics.LogEvent(eventName, "data", data);
    }

    /// <summary>
    /// Reports a completed ad three ways: an AppsFlyer rich event with fixed content ID, currency
    /// and revenue strings; Unity's AdComplete; and a Firebase event with value, currency and
    /// reward type. rewarded false gives the reward type "video", and true gives "rewardedVideo".
    /// </summary>
    public void OnAdComplete(bool rewarded, AdvertisingNetwork network, string placementId)
    {
        Dictionary<string, string> af_parameters = new Dictionary<string, string>();
        af_parameters.Add("af_content_id", "AD_VIEW");
        af_parameters.Add("af_currency", "USD");
        af_parameters.Add("af_revenue", "0.01");

        AppsFlyer.trackRichEvent("ad_shown", af_parameters);

        UnityEngine.Analytics.AnalyticsEvent.AdComplete(rewarded, network, placementId, null);

        string rewardType = "video";
        if (rewarded)
        {
            rewardType = "rewardedVideo";
        }

        Dictionary<string, object> parameters = new Dictionary<string, object>();
        // The float 0.01f passes through ToFirebase's double branch, so Firebase receives it as a
        // double.
        parameters.Add("value", 0.01f);
        parameters.Add("currency", "USD");
        parameters.Add("reward", rewardType);

        FirebaseAnalytics.LogEvent("on_ad_complete", ToFirebase(parameters));
    }

    /// <summary>
    /// Logs a currency or item change. It sends fixed keys for type, source and the soft-currency
    /// balances before and after, then one int parameter per entry in items. For example, items
    /// {"gems": 5} adds "gems" = 5, which reaches Firebase as a long.
    /// </summary>
    public void LogTransaction(string type, string source, Dictionary<string, int> items, int beforeSoftCurrency, int afterSoftCurrency)
    {
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters.Add("type", type);
        parameters.Add("source", source);
        parameters.Add("beforeSoftCurrency", beforeSoftCurrency);
        parameters.Add("afterSoftCurrency", afterSoftCurrency);

        // Item names share the dictionary with the four fixed keys. An item named "type", "source"
        // or either balance key therefore makes Add throw ArgumentException, and items itself must
        // be non-null.
        foreach (string key in items.Keys)
        {
            parameters.Add(key, items[key]);
        }

        UnityEngine.Analytics.AnalyticsEvent.Custom("transaction", parameters);
        FirebaseAnalytics.LogEvent("transaction", ToFirebase(parameters));
    }

    /// <summary>
    /// Reads the challenge's reference and name, so a null challenge throws NullReferenceException
    /// before anything is sent.
    /// </summary>
    public void OnChallengeComplete(GDChallenge challenge)
    {
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters.Add("reference", challenge.reference);
        parameters.Add("challengeName", challenge.challengeName);
        UnityEngine.Analytics.AnalyticsEvent.Custom("OnChallengeComplete", parameters);
        FirebaseAnalytics.LogEvent("OnChallengeComplete", ToFirebase(parameters));
    }

    /// <summary>
    /// Sends the event with no parameters; Firebase uses its name-only overload.
    /// </summary>
    public void OnRatingPrompt()
    {
        UnityEngine.Analytics.AnalyticsEvent.Custom("show_rating_prompt", null);
        FirebaseAnalytics.LogEvent("show_rating_prompt");
    }

    /// <summary>
    /// easyMode stays a bool for Unity but reaches Firebase as "True" or "False" text through
    /// ToFirebase.
    /// </summary>
    public void OnStartGame(bool easyMode)
    {
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters.Add("easyMode", easyMode);
        UnityEngine.Analytics.AnalyticsEvent.Custom("ui_game_start", parameters);
        FirebaseAnalytics.LogEvent("ui_game_start", ToFirebase(parameters));
    }

    /// <summary>
    /// Snapshots the session's jump and combo counts, difficulty, starting pet count, block,
    /// autoplay flag and speed. With no active challenge, both challenge fields read "none";
    /// otherwise they hold the challenge's name and reference.
    /// </summary>
    public void OnGameStart(GameController.GameSessionData gameSession)
    {
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters.Add("goodJumps", gameSession.goodJumps);
        parameters.Add("perfectCombos", gameSession.perfectCombos);
        parameters.Add("perfectJumps", gameSession.perfectJumps);
        parameters.Add("m_fDifficultyScale", gameSession.m_fDifficultyScale);
        parameters.Add("startingPetCount", gameSession.startingPetCount);
        if (gameSession.m_currentChallenge != null)
        {
            parameters.Add("m_currentChallenge", gameSession.m_currentChallenge.challengeName);
        }
        else
        {
            parameters.Add("m_currentChallenge", "none");
        }
        parameters.Add("m_currentBlock", gameSession.m_currentBlock);
        if (gameSession.m_currentChallenge != null)
        {
            parameters.Add("m_challengeLevel", gameSession.m_currentChallenge.reference);
        }
        else
        {
            parameters.Add("m_challengeLevel", "none");
        }
        parameters.Add("m_bAutoPlay", gameSession.m_bAutoPlay);
        parameters.Add("currentSpeed", gameSession.m_currentSpeed);

        // The "level" key is added only after Unity's GameStart call has been made with this
        // dictionary, so it belongs to the Firebase payload alone.
        UnityEngine.Analytics.AnalyticsEvent.GameStart(parameters);

        parameters.Add("level", "tower");
        FirebaseAnalytics.LogEvent("on_game_start", ToFirebase(parameters));
    }

    /// <summary>
    /// Logs the product ID, localized price and ISO currency code when a purchase begins.
    /// localizedPrice is a decimal, so Firebase receives it as text.
    /// </summary>
    public void OnIAPStart(Product product)
    {
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters.Add("productID", product.definition.id);
        parameters.Add("localizedPrice", product.metadata.localizedPrice);
        parameters.Add("isoCurrencyCode", product.metadata.isoCurrencyCode);

        UnityEngine.Analytics.AnalyticsEvent.Custom("iap_start", parameters);
        FirebaseAnalytics.LogEvent("iap_start", ToFirebase(parameters));
    }

    /// <summary>
    /// Logs a purchase outcome with the same product fields plus status and the failure reason's
    /// enum name; the reason is sent even when success is true. Only a successful purchase also
    /// sends an AppsFlyer "iap_purchase" event.
    /// </summary>
    public void OnIAPComplete(bool success, Product product, PurchaseFailureReason reason)
    {
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters.Add("productID", product.definition.id);
        parameters.Add("localizedPrice", product.metadata.localizedPrice);
        parameters.Add("isoCurrencyCode", product.metadata.isoCurrencyCode);
        parameters.Add("status", success);
        parameters.Add("reason", reason.ToString());

        UnityEngine.Analytics.AnalyticsEvent.Custom("on_iap_complete", parameters);
        FirebaseAnalytics.LogEvent("on_iap_complete", ToFirebase(parameters));

        if(success == true)
        {
            Dictionary<string, string> af_parameters = new Dictionary<string, string>();
            af_parameters.Add("af_content_id", product.definition.id);
            af_parameters.Add("af_currency", product.metadata.isoCurrencyCode);
            // Revenue is the localized price as text, paired with the store's ISO currency code
            // rather than a fixed USD.
            af_parameters.Add("af_revenue", product.metadata.localizedPrice.ToString());

            AppsFlyer.trackRichEvent("iap_purchase", af_parameters);
        }
        
    }

    /// <summary>
    /// Sends mostly the same session fields as OnGameStart, without the challenge reference but
    /// with the round time. Unity's GameOver name is built from the sequence, so currentSequence 3
    /// gives "sequence_3", while Firebase always uses "on_game_end".
    /// </summary>
    public void OnGameEnd(GameController.GameSessionData gameSession)
    {
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters.Add("goodJumps", gameSession.goodJumps);
        parameters.Add("perfectCombos", gameSession.perfectCombos);
        parameters.Add("perfectJumps", gameSession.perfectJumps);
        parameters.Add("m_fDifficultyScale", gameSession.m_fDifficultyScale);
        parameters.Add("startingPetCount", gameSession.startingPetCount);
        if (gameSession.m_currentChallenge != null)
        {
            parameters.Add("m_currentChallenge", gameSession.m_currentChallenge.challengeName);
        }
        else
        {
            parameters.Add("m_currentChallenge", "none");
        }
        parameters.Add("m_currentBlock", gameSession.m_currentBlock);
        parameters.Add("m_bAutoPlay", gameSession.m_bAutoPlay);
        parameters.Add("currentSpeed", gameSession.m_currentSpeed);
        parameters.Add("roundTime", gameSession.m_fRoundTime);

        UnityEngine.Analytics.AnalyticsEvent.GameOver("sequence_" + gameSession.currentSequence, parameters);
        FirebaseAnalytics.LogEvent("on_game_end", ToFirebase(parameters));
    }
}
