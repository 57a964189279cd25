/*
 * Drives the boot and main-menu flow through TestHost. Launch can start with or without a GSServer
 * running, Run advances game time, and Press invokes a named method on a UI component. The tests
 * cover the loading bar and device sign-in, and the five-second fallback when sign-in never
 * answers. They also cover the wallet and daily bonus, settings that survive a relaunch, linking a
 * social account, screen transitions and the leaderboards on even launches. xUnit builds a new
 * class instance for each Fact, so every test gets its own host.
 */
using System;
using GameSparks.Api.Requests;
using GameSparks.Core;
using GooglePlayGames;
using Opencoding.CommandHandlerSystem;
using UnityEngine;
using Xunit;

/// <summary>
/// The host's jobs and the rules they rest on, run through the example's scenes.
/// </summary>
public class HostTests
{
    readonly TestHost host = new TestHost();

    [Fact]
    public void StartUpFillsTheBarSignsTheDeviceInAndLoadsMain()
    {
        // With no server, no sign-in answer arrives. After one second the bar is partly filled
        // (0.2 to 0.4) and MainMenu is not loaded yet.
        host.Launch(server: false);
        host.Run(1);
        Assert.InRange(TestHost.Find<bootstrap>().m_loadingFill.fillAmount, 0.2f, 0.4f);
        Assert.Null(TestHost.Find<MainMenu>());

        // Starting the server mid-boot lets the pending sign-in finish. Device authentication
        // succeeds even though Play Games itself stays signed out.
        GSServer.Start();
        host.Run(1);
        Authenticator auth = Stax.Get().m_authenticator;
        Assert.True(Social.Active is PlayGamesPlatform);
        Assert.False(Social.localUser.authenticated);
        Assert.Equal(Authenticator.AuthType.Device, auth.m_authType);
        Assert.Equal(Authenticator.Status.Authenticated, auth.GetStatus());
        Assert.NotNull(TestHost.Find<PlayUI>());
    }

    [Fact]
    public void MainLoadsAfterFiveSecondsWhenSignInNeverAnswers()
    {
        host.Launch(server: false);
        // 4.3 s is before the five-second limit and 4.8 s is after it, so the play screen appears
        // between the two Run calls, with no UserID.
        host.Run(4.3f);
        Assert.Null(TestHost.Find<MainMenu>());
        host.Run(0.5f);
        Assert.NotNull(TestHost.Find<PlayUI>());
        Assert.Null(Stax.Get().m_authenticator.UserID);
    }

    [Fact]
    public void PlayScreenShowsTheWalletAndTheFacebookButton()
    {
        host.Launch();
        WalletUI wallet = TestHost.Find<WalletUI>();
        // A fresh account shows zero coins and a bonus that cannot be collected yet. The Facebook
        // button is present, while the leaderboard banner and screen are absent.
        Assert.Equal("0", wallet.CoinAmount.text);
        Assert.NotEqual("COLLECT!", wallet.TimeUntilDailyBonus.text);
        Assert.False(wallet.dailyBonusButton.interactable);
        Assert.NotNull(TestHost.Find<FacebookConnectButton>());
        Assert.False(TestHost.Find<PlayUI>().m_LBBannerUI.gameObject.activeSelf);
        Assert.Null(TestHost.Find<LeaderboardsUI>());

        // The coin text is read 2.5 s after the grant, not at once.
        CommandHandlers.Execute("GiveItem coins 50");
        host.Run(2.5f);
        Assert.Equal("50", wallet.CoinAmount.text);

        // Recording a game and then returning to the main screen raises the rating prompt count
        // from 0 to exactly 1.
        Assert.Equal(0, UniRate.Instance.PromptCount);
        User.RecordGame();
        host.Press("MainMenu", "ShowMainScreen");
        Assert.Equal(1, UniRate.Instance.PromptCount);
    }

    [Fact]
    public void DailyBonusCollectsOneIntervalAfterJoining()
    {
        // The remote setting sets dailyBonusTime to 5. Five seconds of Run then turn the bonus
        // collectable.
        host.RemoteSettings("{\"dailyBonusTime\": 5}");
        host.Launch();
        WalletUI wallet = TestHost.Find<WalletUI>();
        Assert.False(wallet.dailyBonusButton.interactable);

        host.Run(5);
        Assert.Equal("COLLECT!", wallet.TimeUntilDailyBonus.text);
        Assert.True(wallet.dailyBonusButton.interactable);

        // Claiming grants 1000 coins, shown as "1,000" with a group separator, and starts the
        // countdown again, so the button is disabled once more.
        host.Press("PlayUI", "ClaimDailyBonus");
        host.Run(2.5f);
        Assert.Equal(1000, Stax.Get().m_user.softCurrency);
        Assert.Equal("1,000", wallet.CoinAmount.text);
        Assert.NotEqual("COLLECT!", wallet.TimeUntilDailyBonus.text);
        Assert.False(wallet.dailyBonusButton.interactable);
    }

    [Fact]
    public void ServerRefusesTheDailyBonusBeforeItsTime()
    {
        host.Launch();
        // A claim made straight after joining is refused and grants nothing.
        host.Press("PlayUI", "ClaimDailyBonus");
        Assert.Equal(0, Stax.Get().m_user.softCurrency);

        // With the server clock a day ahead, one claim of 1000 succeeds and an immediate second
        // claim is refused.
        GSServer.ClockOffset += TimeSpan.FromDays(1);
        host.Press("PlayUI", "ClaimDailyBonus");
        Assert.Equal(1000, Stax.Get().m_user.softCurrency);
        host.Press("PlayUI", "ClaimDailyBonus");
        Assert.Equal(1000, Stax.Get().m_user.softCurrency);
    }

    [Fact]
    public void SettingsShowVersionAndUserAndKeepTheToggles()
    {
        host.Launch();
        host.Press("MainMenu", "ShowSettings");
        host.Run(1);
        SettingsUI settings = TestHost.Find<SettingsUI>();
        string user = Stax.Get().m_authenticator.UserID;
        Assert.NotNull(user);
        // The version line joins Application.version and the authenticated UserID.
        Assert.Equal("Version " + Application.version + " - UserID " + user, settings.versionText.text);
        Assert.Equal(settings.EnabledColor, settings.music.color);

        host.Press("SettingsUI", "ToggleMusic");
        Assert.Equal(settings.DisabledColor, settings.music.color);
        Assert.Equal(settings.EnabledColor, settings.sfx.color);
        host.Press("SettingsUI", "ToggleSFX");
        Assert.Equal(settings.DisabledColor, settings.sfx.color);

        // After a relaunch both toggles still show DisabledColor, so the toggle state is persisted
        // across launches.
        host.Launch();
        host.Press("MainMenu", "ShowSettings");
        host.Run(1);
        settings = TestHost.Find<SettingsUI>();
        Assert.Equal(settings.DisabledColor, settings.music.color);
        Assert.Equal(settings.DisabledColor, settings.sfx.color);
    }

    [Fact]
    public void FacebookConnectLinksTheAccountAndShowsTheBanner()
    {
        host.Launch();
        string device = Stax.Get().m_authenticator.UserID;
        // Posting a TOTALJUMP score of 7 before linking gives the banner a value to show once the
        // account is linked.
        new LogEventRequest().SetEventKey("TOTALJUMP").SetEventAttribute("JUMPS", 7).Send(null);
        Assert.NotNull(TestHost.Find<FacebookConnectButton>());

        host.Press("PlayUI", "FacebookLogin");
        host.Run(1);
        Authenticator auth = Stax.Get().m_authenticator;
        Assert.True(auth.IsFacebookConnected());
        // Linking keeps the device's UserID rather than switching users, and the connect button is
        // removed.
        Assert.Equal(device, auth.UserID);
        Assert.Null(TestHost.Find<FacebookConnectButton>());
        PlayUI play = TestHost.Find<PlayUI>();
        Assert.True(play.m_LBBannerUI.gameObject.activeInHierarchy);
        Assert.Equal("7", play.m_LBBanner.m_ScoreText.text);
        // The banner shows a shortened display name, the same shortening the leaderboard list
        // applies.
        Assert.Equal("Local P", play.m_LBBanner.m_UserName.text);
    }

    [Fact]
    public void FacebookConnectTriedOfflineLinksOnceTheServerAnswers()
    {
        // After five offline seconds the menu is up, but a connect attempt cannot link. Pressing
        // again after the server starts does link.
        host.Launch(server: false);
        host.Run(5);
        host.Press("PlayUI", "FacebookLogin");
        Authenticator auth = Stax.Get().m_authenticator;
        Assert.False(auth.IsSocialConnected());

        GSServer.Start();
        host.Press("PlayUI", "FacebookLogin");
        host.Run(1);
        Assert.True(auth.IsFacebookConnected());
        Assert.Null(TestHost.Find<FacebookConnectButton>());
    }

    [Fact]
    public void AShowDuringTheSlideOutKeepsThePlayScreenUp()
    {
        host.Launch();
        // Pressing ShowMainScreen 0.1 s into the pets transition must cancel it: a second later
        // the play screen is still up and there is no pets screen. A later ShowSettings still
        // replaces the play screen normally.
        host.Press("MainMenu", "ShowPets");
        host.Run(0.1f);
        host.Press("MainMenu", "ShowMainScreen");
        host.Run(1);
        Assert.NotNull(TestHost.Find<PlayUI>());
        Assert.Null(TestHost.Find<PetsUI>());

        host.Press("MainMenu", "ShowSettings");
        host.Run(1);
        Assert.Null(TestHost.Find<PlayUI>());
        Assert.NotNull(TestHost.Find<SettingsUI>());
    }

    [Fact]
    public void EvenLaunchWithoutSocialAccountOpensTheLeaderboards()
    {
        // m_launchCount persists between launches. The second launch opens the leaderboards and
        // the first and third do not. The fourth, after linking Facebook, stays on PlayUI, so the
        // even-launch rule applies only without a social account.
        host.Launch();
        Assert.Null(TestHost.Find<LeaderboardsUI>());
        host.Launch();
        Assert.Equal(2, Stax.Get().m_launchCount);
        Assert.NotNull(TestHost.Find<LeaderboardsUI>());

        host.Launch();
        Assert.Null(TestHost.Find<LeaderboardsUI>());
        host.Press("PlayUI", "FacebookLogin");
        host.Launch();
        Assert.Equal(4, Stax.Get().m_launchCount);
        Assert.Null(TestHost.Find<LeaderboardsUI>());
        Assert.NotNull(TestHost.Find<PlayUI>());
    }
}
