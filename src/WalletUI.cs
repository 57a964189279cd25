/*
 * Shows the user's soft currency and the daily bonus countdown, registering itself on Stax in
 * Setup. UpdateUserData runs from Setup and then once a second unless paused. It picks up a new
 * balance and rewrites the bonus text and button state. After a balance change, Update counts the
 * number from the old value to the new one over one second, then snaps to the exact value.
 */
using UnityEngine;
using UnityEngine.UI;

public class WalletUI : MonoBehaviour
{
    public Text CoinAmount;
    public Text AddCoinsText;
    public Text DailyBonusAmount;
    public Text TimeUntilDailyBonus;
    public Button dailyBonusButton;

    int targetSoftCurrency = 0;
    int visualSoftCurrency = 0;
    float currencyUpdateTime = 0.0f;
    bool updatePaused;
    float uiRefresh = 1.0f;

    public void Setup()
    {
        Stax.Get().m_WalletUI = this;
        User user = Stax.Get().m_user;
        this.visualSoftCurrency = this.targetSoftCurrency = user.softCurrency;
        CoinAmount.text = this.targetSoftCurrency.ToString("N0");
        UpdateUserData();
    }

    public void Pause(bool pause)
    {
        this.updatePaused = pause;
    }

    public void UpdateUserData()
    {
        if (updatePaused)
        {
            return;
        }

        User user = Stax.Get().m_user;
        if (user.softCurrency != this.targetSoftCurrency)
        {
            // The count restarts from the previous target, so a change arriving mid-count first
            // jumps the display to that target.
            this.visualSoftCurrency = this.targetSoftCurrency;
            this.targetSoftCurrency = user.softCurrency;
            currencyUpdateTime = 1.0f;
        }

        DailyBonusAmount.text = user.dailyBonusAmount.ToString("N0");

        System.TimeSpan gameTime = new System.TimeSpan(0, 0, Stax.Get().m_user.GetTime());
        System.TimeSpan lastBonusTime = new System.TimeSpan(0, 0, user.lastDailyBonusClaim);
        System.TimeSpan availableTime = lastBonusTime + new System.TimeSpan(0, 0, user.dailyBonusTime);
        System.TimeSpan remainingTime = availableTime - gameTime;

        // Remaining time from zero down to -999999 seconds, about 11.6 days, counts as
        // collectable.
        if (remainingTime.TotalSeconds <= 0
            && remainingTime.TotalSeconds > -999999)
        {
            TimeUntilDailyBonus.text = "COLLECT!";
            this.dailyBonusButton.interactable = true;
        }
        else
        {
            this.dailyBonusButton.interactable = false;
            string text = string.Empty;

            // TimeSpan.Hours holds only the hours within a day, so days are not shown: 26 hours
            // reads as "2h 0m 0s".
            if (remainingTime.Hours > 0)
            {
                text = remainingTime.Hours + "h " + remainingTime.Minutes + "m " + remainingTime.Seconds + "s";
            }
            else
            {
                text = remainingTime.Minutes + "m " + remainingTime.Seconds + "s";
            }
            TimeUntilDailyBonus.text = text;
        }
    }

    void Update()
    {
        if (currencyUpdateTime > 0.0f)
        {
            currencyUpdateTime -= Time.deltaTime;
            // For example, going from 1000 to 1500 with 0.5 s left shows 1250. Mathf.Lerp clamps t
            // at 1 once the timer passes zero.
            CoinAmount.text = Mathf.FloorToInt(Mathf.Lerp(this.visualSoftCurrency, this.targetSoftCurrency, 1.0f - currencyUpdateTime)).ToString("N0");
        }
        else if (this.visualSoftCurrency != this.targetSoftCurrency)
        {
            CoinAmount.text = this.targetSoftCurrency.ToString("N0");
            this.visualSoftCurrency = this.targetSoftCurrency;
        }

        uiRefresh -= Time.deltaTime;
        if(uiRefresh <= 0.0f)
        {
            uiRefresh = 1.0f;
            UpdateUserData();
        }
    }
}
