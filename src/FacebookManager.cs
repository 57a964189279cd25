/*
 * Wraps Facebook login. Login stores a completion callback and, if the SDK isn't ready,
 * initializes it and retries itself before showing the read-permission dialog. On success the
 * token is stored and a Graph request fetches the player's name and id before the callback runs.
 * On an error or a cancel the callback runs at once. The access token is cached in a field and
 * mirrored to PlayerPrefs.
 */
using System;
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;
using Reactor5.Core;

public class FacebookManager : ReactorController
{
	private string _FBAccessToken;

	//Misc:
	private string lastResponse = string.Empty;

	public string FacebookName;
	public string FacebookID;

	private bool loginShown = false; //Handling buggy OnLoginComplete being called multiple times by Facebook SDK

	private Action onLoginComplete;

	/// <summary>
	/// The first read after login caches the SDK's current token, and a read before login returns
	/// null.
	/// </summary>
	public string FBAccessToken
	{
		get
		{
			if (_FBAccessToken != null)
				return _FBAccessToken;

			if( FB.IsLoggedIn)
			{
				_FBAccessToken = AccessToken.CurrentAccessToken.TokenString;

				PlayerPrefs.SetString( "FBAccessToken", AccessToken.CurrentAccessToken.TokenString );
			}
            else
            {
            }

			return _FBAccessToken;
		}

		set
		{
			_FBAccessToken = value;

			PlayerPrefs.SetString( "FBAccessToken", AccessToken.CurrentAccessToken.TokenString );
		}
	}

	public override void Initialize()
	{
		Initialize( null );

		base.Initialize();
	}

	public void Initialize( Action onFacebookInitialized = null )
	{
		FB.Init( () => { onFacebookInitialized?.Invoke(); } );
	}

	void RetryLogin()
	{
		Login( onLoginComplete );
	}

	public void Login( Action onComplete )
	{
		onLoginComplete = onComplete;

		if( !FB.IsInitialized )
		{
			Debug.LogWarning("WARNING: Facebook wasn't initialized early enough");

			Initialize( RetryLogin );
			return;
		}

		if( !FB.IsLoggedIn && FB.IsInitialized )
		{
			// While the dialog is open, further calls only replace the stored callback, and
			// OnLoginComplete clears the flag.
			if( loginShown ) return;

			loginShown = true;

			var perms = new List<string>(){"public_profile"};
			FB.LogInWithReadPermissions(perms, OnLoginComplete);
		}
		else
		{
			// Already logged in to the SDK: nothing to show, so the caller goes on at once.
			onLoginComplete?.Invoke();
		}
	}

	public void OnLoginComplete(ILoginResult result)
	{
		loginShown = false;

		if (result.Error != null)
		{
			lastResponse = "Error Response:\n" + result.Error +"\n"+result.RawResult;
			onLoginComplete?.Invoke();
		}
		else if( !FB.IsLoggedIn )
		{
			lastResponse = "Login cancelled by Player";
			onLoginComplete?.Invoke();
		}
		else
		{
			FBAccessToken = AccessToken.CurrentAccessToken.TokenString;

			lastResponse = "Login was successful!";
			FB.API("/me?fields=name", Facebook.Unity.HttpMethod.GET, OnFacebookNameComplete);
		}

		Debug.Log( "FacebookManager: " + lastResponse );
	}

	void OnFacebookNameComplete( IGraphResult result )
	{
		if (result.Error != null)
		{
			lastResponse = "Error Response:\n" + result.Error;
		}
		else if( !FB.IsLoggedIn )
		{
			lastResponse = "Login cancelled by Player";
		}
		else
		{
			// The Graph API returns id with every node, so asking only for name still yields both
			// keys.
			Dictionary<string, object> dict = result.ResultDictionary as Dictionary<string, object>;

			FacebookName = dict["name"].ToString();
			FacebookID = dict["id"].ToString();
		}

		// This runs on every outcome, so a caller waiting on Login always resumes.
		onLoginComplete?.Invoke();
	}
}
