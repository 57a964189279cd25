/*
 * Suppresses the popup when a social account is connected, while still invoking the completion
 * callback so the caller proceeds.
 */
using System;

public class FacebookPopup : WindowUI
{
    public override void Show(bool show, Action onComplete = null)
    {
        if (show && Stax.Get().m_authenticator.IsSocialConnected())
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
