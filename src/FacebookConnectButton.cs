/*
 * Skips showing the button when Facebook is already connected, but still runs the completion
 * callback so the caller's flow continues.
 */
using System;
using GameSparks.Core;

public class FacebookConnectButton : WindowUI
{
    public override void Show(bool show, Action onComplete = null)
    {
        if (show && Stax.Get().m_authenticator.IsFacebookConnected())
        {
            if (onComplete != null)
            {
                onComplete();
            }
            return;
        }

        base.Show(show, onComplete);
    }
}
