/*
 * Keeps per-player state for a Unity game and decides when ads show. High score and round count
 * live in PlayerPrefs, purchase history lives in an inventory metadata item, and account data
 * comes from GameSparks requests. RefreshAccountDetails caches the server time alongside a local
 * realtime stamp, so GetTime can extrapolate from it and falls back to the device UTC clock before
 * any sync. ShouldShowAd combines spend history, jump count and the round counter that RecordGame
 * advances. ClaimDailyBonus credits soft currency locally only after the server accepts the event,
 * then chains into RefreshAccountDetails.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using GameSparks.Api.Responses;
using GameSparks.Api.Requests;
using BaseReactorItems;
using Reactor5.Core;
using Reactor5.Library.Inventory;

public class User : ReactorController {
    private const string iapMetadata = "IAP_METADATA";

    private readonly Reactor5.Library.Inventory.Inventory m_inventory;

    /// <summary>
    /// Realtime-since-startup of the last server time sync; zero means no sync yet, which makes
    /// GetTime use the device clock.
    /// </summary>
    private float serverSyncTimeStamp = 0;

    /// <summary>
    /// Recomputed on every read from the soft-currency quantity in the inventory reached through
    /// Stax.Get().
    /// </summary>
    public int softCurrency { get { return Stax.Get().m_inventory.Quantity(Stax.Get().m_inventory.SoftCurrency()); } }

    /// <summary>
    /// Seconds, from the server's millisecond value divided by 1000; zero when the server sends
    /// none.
    /// </summary>
    public int lastDailyBonusClaim { get; private set; }
    public int dailyBonusTime { get; private set; }
    public int dailyBonusAmount { get; private set; }

    public int serverTime { get; private set; }


    public List<PetData> SelectedPets = new List<PetData>();

    /// <summary>
    /// Virtual-good counts by short code, overwritten on each refresh; codes missing from a later
    /// response keep their old count.
    /// </summary>
    private Dictionary<string, int> m_virtualGoods = new Dictionary<string, int>();


    public User(Reactor5.Library.Inventory.Inventory inventory)
    {
        m_inventory = inventory;
    }

    public static void SetHighScore(int jumpCount)
    {
        PlayerPrefs.SetInt("jump_score", jumpCount);
    }

    public static int GetHighScore()
    {
        return PlayerPrefs.GetInt("jump_score", 0);
    }

    /// <summary>
    /// Increments the stored count, e.g. 1 becomes 2; ShouldShowAd sets it back to zero when it
    /// shows an ad.
    /// </summary>
    public static void RecordGame()
    {
        int roundCount = GetRoundCount();
        roundCount++;
        PlayerPrefs.SetInt("games_played", roundCount);
    }

    public static void ResetRoundCount()
    {
        PlayerPrefs.SetInt("games_played", 0);
    }

    public static int GetRoundCount()
    {
        return PlayerPrefs.GetInt("games_played", 0);
    }

    public static string GetAdSetting()
    {
        return RemoteSettings.GetString("adMode", "none");
    }

    public int GetTime()
    {
        if (serverSyncTimeStamp > 0)
        {
            // Example: serverTime 1,000,000 synced at realtime 50.0, read at 125.7, gives
            // 1,000,000 + 75 = 1,000,075, because the elapsed part is truncated.
            float timeSinceLastSync = Time.realtimeSinceStartup - serverSyncTimeStamp;
            return serverTime + (int)timeSinceLastSync;
        }

        // Seconds since the Unix epoch from the device clock, cast to int.
        TimeSpan span = DateTime.UtcNow - new DateTime(1970, 1, 1);
        return (int)span.TotalSeconds;
    }

    public override void Initialize()
    {
        // Defaults are 86,400 seconds and 1000 currency when the remote settings lack these keys.
        dailyBonusTime = RemoteSettings.GetInt("dailyBonusTime", 24 * 60 * 60);
        dailyBonusAmount = RemoteSettings.GetInt("dailyBonusAmount", 1000);

        base.Initialize();
    }

    public void OnPurchase(float usdAmount)
    {
        // Every purchase updates the same metadata item: total spend, last purchase time and
        // purchase count.
        MetadataItem iapData = Stax.Get().m_inventory.Get<MetadataItem>(User.iapMetadata);

        float totalSpent = iapData.GetFloat("usdAmount", 0);
        totalSpent += usdAmount;

        iapData.SetFloat("usdAmount", totalSpent);
        iapData.SetInt("lastPurchaseTime", GetTime());

        int purchaseCount = iapData.GetInt("purchaseCount", 0);
        purchaseCount++;
        iapData.SetInt("purchaseCount", purchaseCount);
    }

    public float AverageSpend()
    {
        MetadataItem iapData = Stax.Get().m_inventory.Get<MetadataItem>(User.iapMetadata);

        float totalSpent = iapData.GetFloat("usdAmount", 0);
        int purchaseCount = iapData.GetInt("purchaseCount", 0);

        // With no purchases recorded this returns 0 rather than dividing by zero; otherwise 9.98
        // over 2 purchases gives 4.99.
        if (purchaseCount <= 0)
        {
            return 0;
        }
        return totalSpent / purchaseCount;
    }

    public int DaysSincePurchase()
    {
        MetadataItem iapData = Stax.Get().m_inventory.Get<MetadataItem>(User.iapMetadata);

        // With no recorded purchase the default is the current time, so the result is 0 days; a
        // 200,000-second gap is 2.31 days and floors to 2.
        int lastPurchaseTime = iapData.GetInt("lastPurchaseTime", GetTime());
        return Mathf.FloorToInt((float)new TimeSpan(0,0,GetTime() - lastPurchaseTime).TotalDays);
    }

    public bool ShouldShowAd(int jumpCount)
    {
        // A player who has spent and bought within the last 30 days skips the ad without touching
        // the round counter.
        if( AverageSpend() > 0 && DaysSincePurchase() < 30 )
        {
            Debug.Log("AdSkip: Spend = " + AverageSpend() + " Days = " + DaysSincePurchase());
            return false;
        }

        int roundPerAd = RemoteSettings.GetInt("rounds_per_ad", 2);
        int minJumpsForAd = RemoteSettings.GetInt("min_jumps_for_ad", 5);

        Debug.Log("RoundPerAd: " + roundPerAd + "vs " + GetRoundCount());
        Debug.Log("minJumpsForAd: " + minJumpsForAd + " vs " + jumpCount);

        // With the defaults, jumpCount 7 and a round count of 2 pass both checks, so this returns
        // true and the counter restarts at 0.
        if ( jumpCount < minJumpsForAd )
        {
            return false;
        }
        if( GetRoundCount() < roundPerAd )
        {
            return false;
        }

        ResetRoundCount();
        return true;
    }

    public int UnlockedPets()
    {
        PetDataController petData = Stax.Get().m_pets;
        int unlockedPets = 0;
        // Counts discovered pets regardless of foraging or cost.
        foreach (PetData pet in petData.GetAll())
        {
            if (pet.IsDiscovered())
            {
                unlockedPets++;
            }
        }
        return unlockedPets;
    }

    public int AvailablePets()
    {
        PetDataController petData = Stax.Get().m_pets;
        int availablePets = 0;
        foreach (PetData pet in petData.GetAll())
        {
            // A pet counts only when it is discovered and not foraging, and it can either play now
            // or be paid for.
            if (pet.IsDiscovered() == false)
            {
                continue;
            }
            if (pet.IsForaging() == true)
            {
                continue;
            }
            if (pet.CanPlayRound())
            {
                availablePets++;
                continue;
            }
            // A pet costing exactly the current balance can be fed, so it counts.
            if (pet.GetCost() <= softCurrency)
            {
                availablePets++;
                continue;
            }
        }

        return availablePets;
    }

    public void ClaimDailyBonus(Action<bool> onComplete = null)
    {
        LogEventRequest_DAILY_BONUS request = new LogEventRequest_DAILY_BONUS();
        request.Set_CASH(dailyBonusAmount);
        // The duration goes out in milliseconds; 1000L makes the product a long.
        request.Set_DURATION(dailyBonusTime * 1000L);
        request.Send((response) => {
            if (!response.HasErrors)
            {
                // The local credit happens only on success, and onComplete is handed on so the
                // caller receives the refresh's result.
                m_inventory.Transaction("bonus", "daily_bonus", m_inventory.SoftCurrency(), dailyBonusAmount);
                RefreshAccountDetails(onComplete);
            }
            else
            {
                Debug.LogError(response.JSONString);

                if (onComplete != null)
                {
                    onComplete(false);
                }
            }
        });
    }

    public void RefreshAccountDetails(Action<bool> onComplete = null)
    {
        AccountDetailsRequest request = new AccountDetailsRequest();
        request.Send((response) =>
        {
            if (response.HasErrors)
            {
                Debug.LogError(response.JSONString);
            }
            else
            {
                // The inventory is given the script data before the other fields are read from the
                // same response.
                m_inventory.OnQueryComplete(response.ScriptData);

                long? tmpLastDailyBonusClaim = null;
                if (response.ScriptData != null)
                {
                    tmpLastDailyBonusClaim = response.ScriptData.GetLong("lastDailyBonusClaim");
                }
                if (tmpLastDailyBonusClaim != null)
                {
                    // Milliseconds to seconds, e.g. 86,400,500 becomes 86,400.
                    lastDailyBonusClaim = (int)(tmpLastDailyBonusClaim.Value / 1000);
                }
                else
                {
                    lastDailyBonusClaim = 0;
                }

                foreach (string itemShortCode in response.VirtualGoods.BaseData.Keys)
                {
                    if (!m_virtualGoods.ContainsKey(itemShortCode))
                    {
                        m_virtualGoods.Add(itemShortCode, 0);
                    }

                    m_virtualGoods[itemShortCode] = response.VirtualGoods.GetInt(itemShortCode).Value;
                }

                if (response.ScriptData != null)
                {
                    long? time = response.ScriptData.GetLong("time");
                    if (time != null)
                    {
                        serverTime = (int)time.Value;
                        // The stamp pairs the server time with local realtime so GetTime can add
                        // the time elapsed since.
                        serverSyncTimeStamp = Time.realtimeSinceStartup;
                    }
                }
            }

            // Runs on both error and success, reporting true only when the response has no errors.
            if (onComplete != null)
            {
                onComplete(!response.HasErrors);
            }
        });
    }
}
