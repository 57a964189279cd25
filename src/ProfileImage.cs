/*
 * Window that shows the player's profile picture, and only when a social account is connected.
 * With a Facebook ID it requests a 128 by 128 picture and shows the window from the callback.
 * Otherwise it uses the platform's local user image straight away. Hiding goes straight to the
 * base window.
 */
using System;
using Reactor5.Library.Storage;
using UnityEngine;
using UnityEngine.UI;
using Facebook.Unity;

public class ProfileImage : WindowUI 
{
	public Image m_ProfileImage;


	public override void Initialize()
	{
		base.Initialize();
	}	

	public override void Show (bool show, Action onComplete = null)
	{

		if (Stax.Get().m_authenticator.IsSocialConnected() == false)
		{
			// Without a social connection the window is never shown, but onComplete still runs so
			// callers are not left waiting.
			if (onComplete != null)
				onComplete();
			
			return;
		}		    


		if (show)
		{
			string userId = Stax.Get().m_facebookManager.FacebookID;

			if (!String.IsNullOrEmpty(userId))
			{			
				// Showing is deferred until the Graph request completes.
				FB.API(userId + "/picture?type=square&height=128&width=128", HttpMethod.GET, (IGraphResult result)=>{OnFBImageComplete(result,onComplete);});				
			}
			else
			{
				m_ProfileImage.sprite = Sprite.Create(UnityEngine.Social.localUser.image, new Rect(0f, 0f, 128f, 128f), new Vector2(0f, 0f));
				base.Show(show, onComplete);
			}
		}
		else
			base.Show(show,onComplete);
	}

	private void OnFBImageComplete(IGraphResult result, Action onComplete)
	{
		// If the image has been destroyed while the request was pending, this returns without
		// showing the window or calling onComplete.
		if (m_ProfileImage == null)
			return;

		// A failed request brings no texture; the window still shows, with the image it had.
		if (result.Texture != null)
			m_ProfileImage.sprite = Sprite.Create(result.Texture, new Rect(0f, 0f, 128f, 128f), Vector2.zero);
		base.Show(true,onComplete);
	}
}
