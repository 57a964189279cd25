/*
 * Signs the player in to GameSparks by Facebook, Google Play Games or device ID, and tracks the
 * result. Login picks a route from whatever session already exists. Every route's response ends in
 * OnLoginComplete, which sets the status, auth type and user ID, reports to Analytics and invokes
 * the caller's callback. When Play Games is signed in but has no server auth code yet, a device
 * login runs first and RetryGoogleAuth sends a Google login once a code appears. Login's Google
 * checks read the PlayGamesPlatform state that InitGooglePlay sets up.
 */
using System.Collections;
using GameSparks.Api.Responses;
using GameSparks.Api.Requests;
using Tellebex.Core;
using UnityEngine;
using Facebook.Unity;
using System;
using UnityEngine.SocialPlatforms.GameCenter;
using UnityEngine.SocialPlatforms.Impl;
using UnityEngine.SocialPlatforms;
using GooglePlayGames.BasicApi;
using GooglePlayGames;

public class Authenticator : ReactorController
{
	/// <summary>
	/// Offline until the first Login, Waiting while a request is outstanding, then Authenticated or
	/// Unauthenticated according to the latest response.
	/// </summary>
	public enum Status { Offline, Waiting, Authenticated, Unauthenticated }

	public enum AuthType { Device, Facebook, GooglePlay }

	//-----------------------------------
	// IVAR
	//-----------------------------------

	private const string defaultUserName = "Soupy";
	private Status authenticationStatus = Status.Offline;
    private bool googlePlayEnabled = false;

	//-----------------------------------
	// PROPERTIES
	//-----------------------------------

	public string facebookID { get; private set; }
	/// <summary>
	/// Route of the most recently completed login, set even when that login failed.
	/// </summary>
	public AuthType m_authType { get; private set; }
	/// <summary>
	/// GameSparks user ID from the last successful login; a failed login leaves the previous value
	/// in place.
	/// </summary>
	public string UserID { get; private set; }

	//-----------------------------------
	// PUBLIC
	//-----------------------------------

	public void InitGooglePlay(Action onComplete)
	{

        // Configures Play Games to request an ID token, email and server auth code, activates it
        // as the Social platform, then authenticates the local user. onComplete runs whether or
        // not authentication succeeds, and the outcome is kept in googlePlayEnabled.
        PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder()
            .RequestServerAuthCode(false)
            .RequestIdToken()
            .RequestEmail()
            .Build();

        PlayGamesPlatform.InitializeInstance(config);
        // recommended for debugging:
        PlayGamesPlatform.Activate();
        PlayGamesPlatform.DebugLogEnabled = true;
        Social.localUser.Authenticate((bool success)=>
		{
			googlePlayEnabled = success;
			if(onComplete != null)
			{
				onComplete();
			}
		});
	}

	public Status GetStatus()
	{
		return authenticationStatus;
	}

	public string GetAccountName()
	{
		return null;
	}

	/// <summary>
	/// Sets Waiting, then tries routes in order: a live Facebook session, then a Play Games session
	/// that already has a server auth code, otherwise device authentication. OnAuthenticated
	/// receives true only if the chosen request returns without errors.
	/// </summary>
	public void Login(Action<bool> OnAuthenticated)
	{
		authenticationStatus = Status.Waiting;
		Debug.LogWarning("Login start");
		if (FB.IsLoggedIn)
		{
			Debug.LogWarning("Facebook Login start");
			var AccessToken = Facebook.Unity.AccessToken.CurrentAccessToken.TokenString;
			Debug.Log("Facebook Authenticating...." + AccessToken);
			new FacebookConnectRequest()
				.SetSwitchIfPossible(true)
				.SetSyncDisplayName(true)
				.SetAccessToken(AccessToken)
				.Send((authResponse) =>
				{
                    OnLoginComplete(AuthType.Facebook, authResponse, OnAuthenticated);
				});
		}
		else if(GooglePlayGames.PlayGamesPlatform.Instance.IsAuthenticated() && string.IsNullOrEmpty(GooglePlayGames.PlayGamesPlatform.Instance.GetServerAuthCode()) == false)
        {
			LoginWithGoogle((authResponse) =>
			{
				OnLoginComplete(AuthType.GooglePlay, authResponse, OnAuthenticated);
			});
		}
		else
		{
			Debug.LogWarning("Device Login start");
			Debug.Log("Device Authenticating....");
			new DeviceAuthenticationRequest()
				.SetDisplayName(defaultUserName)
				.Send((authResponse) =>
				{
                    OnLoginComplete(AuthType.Device, authResponse, OnAuthenticated);
				});

            // Play Games is signed in but had no server auth code. The device login goes ahead
            // now, and the coroutine waits for a code so a Google login can follow.
            if(GooglePlayGames.PlayGamesPlatform.Instance.IsAuthenticated() == true)
            {
				Stax.Get().StartCoroutine(RetryGoogleAuth());
			}
		}
	}

    /// <summary>
    /// Polls for a server auth code once per frame for up to 60 seconds of frame time. On the first
    /// non-empty code it sends a Google login and stops; that login's response still updates the
    /// status and analytics, but no caller callback runs. If time runs out, only a warning is
    /// logged.
    /// </summary>
    IEnumerator RetryGoogleAuth()
    {
        float timeout = 60;

        string serverCode = string.Empty;
        while(timeout > 0)
        {
            serverCode = GooglePlayGames.PlayGamesPlatform.Instance.GetServerAuthCode();
            if (string.IsNullOrEmpty(serverCode) == true)
            {
                yield return new WaitForEndOfFrame();
                timeout -= Time.deltaTime;
            }
            else
            {
                Debug.LogWarning("GPGS: Attempting second google play authentication");
                
                LoginWithGoogle((authResponse) =>
                {
                    OnLoginComplete(AuthType.GooglePlay, authResponse, null);
                });

                yield break;
            }

        }

        if(string.IsNullOrEmpty(serverCode) == true)
        {
            Debug.LogWarning("GPGS: No server code ever arrived");
        }
    }

	/// <summary>
	/// Sends the current server auth code and display name to GameSparks, with switching allowed
	/// and linking to the current player not disabled. The response goes straight to the given
	/// callback.
	/// </summary>
	void LoginWithGoogle(Action<AuthenticationResponse> OnAuthenticated)
	{
		Debug.LogWarning("PlayGamesPlatform Login start");
		var code = GooglePlayGames.PlayGamesPlatform.Instance.GetServerAuthCode();
		var DisplayName = GooglePlayGames.PlayGamesPlatform.Instance.GetUserDisplayName();

		new GameSparks.Api.Requests.GooglePlayConnectRequest()
			.SetCode(code)
			.SetDoNotLinkToCurrentPlayer(false)
			.SetSwitchIfPossible(true)
			.SetRedirectUri("http://www.gamesparks.com/oauth2callback")
			.SetDisplayName(DisplayName)
			.Send((response) =>
			{
				OnAuthenticated(response);
			});
	}

	/// <summary>
	/// True when Facebook is signed in and the last login succeeded, or when the Social local user
	/// is authenticated.
	/// </summary>
	public bool IsSocialConnected()
	{
		return ((FB.IsLoggedIn && authenticationStatus == Status.Authenticated) || Social.localUser.authenticated);
	}

	public bool IsFacebookConnected()
	{
		return (FB.IsLoggedIn && authenticationStatus == Status.Authenticated);
	}

	/// <summary>
	/// Shared end point for every route. It records the route, sets the status from HasErrors and
	/// stores the user ID on success. It then logs through Analytics.OnLogin and, when a callback
	/// was given, passes it true for success.
	/// </summary>
	public void OnLoginComplete(AuthType authType, AuthenticationResponse authResponse, Action<bool> OnAuthenticated)
	{
		m_authType = authType;

		if (authResponse.HasErrors)
		{
			authenticationStatus = Status.Unauthenticated;
			Debug.LogWarning("Login Failed - " + authResponse.Errors.JSON);
		}
		else
		{
			authenticationStatus = Status.Authenticated;
			Debug.Log("Login Complete!");
			UserID = authResponse.UserId;
		}

		Stax.Get().m_analytics.OnLogin(authType, authenticationStatus);

		if (OnAuthenticated != null)
		{
			OnAuthenticated(authResponse.HasErrors == false);
		}
	}

	/// <summary>
	/// Changes the GameSparks display name and hands the response unchanged to onUpdateComplete.
	/// </summary>
	public void UpdateUserDetails(string UserName, Action<GameSparks.Api.Responses.ChangeUserDetailsResponse> onUpdateComplete)
	{
		new ChangeUserDetailsRequest()
			.SetDisplayName(UserName)
			.Send(onUpdateComplete);
	}
}
