/*
 * Drives the options menu. Refresh maps the music, sound and notification flags in Options to icon
 * alpha (1 when on, 0.4 when off) and label ids, and hides the free-fuel button once PlayerData
 * reports unlimited fuel. Each toggle action flips one flag and then calls Refresh so the visuals
 * match. Showing the pane refreshes it, hides the debug language buttons and closes both popups,
 * and hiding lets those buttons show again. Both language actions clear popups and reload the
 * current scene.
 */
using UnityEngine;

public class OptionsPane : Pane 
{
	public SpriteRenderer musicIcon;
	public TMPStringLabel musicLabel;
	public SpriteRenderer soundIcon;
	public TMPStringLabel soundLabel;
	public GameObject freeFuelButton;
	public SpriteRenderer freeFuelIcon;
	public SpriteRenderer notificationIcon;
	public TMPStringLabel notificationLabel;
	public GameObject languageButton;
	public SpritableTextMeshPro languageLabel;
	public GameObject controlPopup;
	public GameObject languagePopup;
	
	protected override void WillShow()
	{
		base.WillShow();
		Refresh();
		
		// WillHide sets this back to true, so the debug language buttons stay hidden only while
		// this pane is up.
		DebugLangButtons.show = false;
		
		// Closing both popups here means each opening starts with no popup showing, even if one
		// was left open when the pane was hidden.
		controlPopup.SetActive(false);
		languagePopup.SetActive(false);
	}
	
	protected override void WillHide()
	{
		base.WillHide();
		
		DebugLangButtons.show = true;
	}
	
	public override void Refresh()
	{
		if (Options.MusicEnabled)
		{
			musicIcon.SetSpriteAlpha(1f);
			musicLabel.RefreshWithId("options_music_on");
		}
		else
		{
			musicIcon.SetSpriteAlpha(0.4f);
			musicLabel.RefreshWithId("options_music_off");
		}
		
		if (Options.SoundEnabled)
		{
			soundIcon.SetSpriteAlpha(1f);
			soundLabel.RefreshWithId("options_sound_on");
		}
		else
		{
			soundIcon.SetSpriteAlpha(0.4f);
			soundLabel.RefreshWithId("options_sound_off");
		}
		
		// The notification icon is optional; when assigned, it is dimmed like the others while
		// notifications are off.
		if (notificationIcon)
		{
			notificationIcon.SetSpriteAlpha(Options.NotificationsEnabled ? 1f : 0.4f);
		}
		
		// This button is optional like the notification icon, and it is hidden while the player
		// has unlimited fuel.
		if (freeFuelButton)
		{
			freeFuelButton.SetActive(!PlayerData.UnlimitedFuel);
		}
	}
	
	#region Actions
	
	private void MusicAction()
	{
		Options.MusicEnabled = !Options.MusicEnabled;
		Refresh();
	}
	
	private void SoundAction()
	{
		Options.SoundEnabled = !Options.SoundEnabled;
		Refresh();
	}
	
	private void GetFreeFuelAction()
	{
		MenuControl.instance.ShowMechanic(MechanicPane.Mode.Fuel);
	}
	
	private void NotificationAction()
	{
		Options.NotificationsEnabled = !Options.NotificationsEnabled;
		Refresh();
	}
	
	private void CreditsAction()
	{
		MenuControl.instance.creditsWindow.Show();
	}
	
	private void RestoreAction()
	{
		// Without a connection no restore is requested, and a no-network popup is shown instead.
		if (Device.IsConnected())
		{
			StoreManager.RestorePurchases();
		}
		else
		{
			PopupManager.CreateNoNetPopup();
		}
	}
	
	private void LanguageAction()
	{
		// This flips between forced English and the normal language, then clears popups and
		// reloads the loaded scene by name.
		StringManager.ForceEnglish = !StringManager.ForceEnglish;
		
		PopupManager.ClearAll();
		Application.LoadLevel(Application.loadedLevelName);
		
		Refresh();
	}

	public void ChangeLanguage(string langId)
	{
		StringManager.SwitchTo(langId);
		
		PopupManager.ClearAll();
		Application.LoadLevel(Application.loadedLevelName);

        Refresh();
	}

	private void ControlAction()
	{
		controlPopup.SetActive(true);
	}

	private void CloseControlPopup()
	{
		controlPopup.SetActive(false);
	}

	private void LanguageShow()
	{
		languagePopup.SetActive(true);
	}
	
	private void LanguageHide()
	{
		languagePopup.SetActive(false);
	}
	
	#endregion
}
