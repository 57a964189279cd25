/*
 * Settings window whose music and sound-effect icons are tinted by whether the matching audio
 * manager volume is above zero. The tint is recomputed before each show and after each toggle.
 * Awake writes the app version and user ID once, and a finished hide returns to the previous menu.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class SettingsUI : MainMenuWindow
{
    public Text versionText;
    public Image music;
    public Image sfx;

    public Color EnabledColor = new Color(255.0f / 255.0f, 165.0f / 255.0f, 64.0f / 255.0f);     //#FFA540
    public Color DisabledColor = new Color(100.0f / 255.0f, 170.0f / 255.0f, 200.0f / 255.0f);   //#64AAC8

    private void Awake()
    {
        this.versionText.text = "Version " + Application.version + " - UserID " + Stax.Get().m_authenticator.UserID;
    }

    public override void Show(bool show, Action onComplete = null)
    {
        // Tints are set before the base show, so the window appears with current colours.
        this.UpdateColors();
        base.Show(show, onComplete);
    }

    public void ToggleMusic()
    {
        Stax.Get().m_audioManager.ToggleMusic();
        UpdateColors();
    }

    public void ToggleSFX()
    {
        Stax.Get().m_audioManager.ToggleSFX();
        UpdateColors();
    }
    private void UpdateColors()
    {
        // A volume of zero or less counts as off and gets DisabledColor.
        bool disableSfx = Stax.Get().m_audioManager.m_sfxVolume > 0 ? false : true;
        bool disableMusic = Stax.Get().m_audioManager.m_musicVolume > 0 ? false: true;

        if (disableMusic)
        {
            this.music.color = DisabledColor;
        }
        else
        {
            this.music.color = EnabledColor;
        }
       
        if (disableSfx)
        {
            this.sfx.color = DisabledColor;
        }
        else
        {
            this.sfx.color = EnabledColor;
        }
    }

    public override void OnHideComplete()
    {
        base.OnHideComplete();
        BackToPrevious();
    }
}
