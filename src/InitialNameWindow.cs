/*
 * Lets the player choose a display name, prefilling the keyboard field with a placeholder and then
 * replacing it with a game-services name or a Facebook name as each becomes available. Sign-in
 * handlers are attached in OnEnable and detached in OnDisable, so callbacks reach the window only
 * while it is enabled. Once the Facebook session opens, fbNameIsSet stops a later game-services
 * sign-in from overwriting the field. Both confirming and skipping mark the tutorial's name step
 * complete, store a name and hide the window.
 */
using System.Collections.Generic;
using UnityEngine;

public class InitialNameWindow : Window, IEscapeBackable
{
	public OnScreenKeyboardField nameField;

	private string initialName;

	private bool cleared;

	public GameObject gPlusButton;
	public GameObject fbButton;

	private static string loadedGcName = null;
	private bool fbNameIsSet = false;

	private void OnEnable()
	{
		Prime31.FacebookManager.sessionOpenedEvent += FBLoginSuccess;
		Prime31.GPGManager.authenticationSucceededEvent += PlayerAuthenticatedAnd;
		Prime31.GPGManager.authenticationFailedEvent += GcPlayerAuthFailed;
	}

	private void OnDisable()
	{
		Prime31.FacebookManager.sessionOpenedEvent -= FBLoginSuccess;
		Prime31.GPGManager.authenticationSucceededEvent -= PlayerAuthenticatedAnd;
		Prime31.GPGManager.authenticationFailedEvent -= GcPlayerAuthFailed;
	}

	private void Start()
	{
		// Devices reporting 600 MB or less of system memory get no Facebook button.
		if (SystemInfo.systemMemorySize <= 600)
		{		
			fbButton.SetActive(false);
		}

		// initialName also serves as the marker ConfirmAction compares against, so the untouched
		// placeholder cannot be confirmed as a name.
		initialName = StringManager.Get("name_choose_tap_to_enter");

		nameField.SetText(initialName);
		nameField.AddDoneCallback(NameConfirmed);
		// A name already known to game services replaces the placeholder in the field, while
		// initialName keeps the placeholder text.
		loadedGcName = GameServices.GetPlayerName();
		if (!string.IsNullOrEmpty(loadedGcName))
		{	
			nameField.SetText(loadedGcName);
		}
	}

	private void OnDestroy()
	{
		nameField.RemoveDoneCallback(NameConfirmed);
	}


	private void NameConfirmed()
	{
	}


	private void PlayerAuthenticatedAnd(string param)
	{
		GcPlayerAuthenticated();
	}

	private void GcPlayerAuthenticated()
	{	
		string playerName = GameServices.GetPlayerName();

		// A Facebook name takes priority, so a game-services sign-in that finishes later leaves
		// the field alone.
		if (!string.IsNullOrEmpty(playerName) && !fbNameIsSet)
		{
			nameField.SetText(playerName);
		}
	}

	private void GcPlayerAuthFailed(string reason)
	{
	}

	public override void Show ()
	{
		base.Show ();
		// Registered here and deregistered in Hide, so the back key reaches EscapeButtonAction
		// only while the window is shown.
		EscapeButtonHandler.Register(this);

		if (GameSessionInfo.IsFirst())
		{
			string e = "1st_session_start";
			Dictionary<string, object> eventParams = new Dictionary<string, object>();
			eventParams.Add("name_popup", 1);
			Analytics.AddPendingEvent(e, eventParams);
			Analytics.ReportPendingEvent("1st_session_start");
		}
	}

	public override void Hide ()
	{
		base.Hide();
		EscapeButtonHandler.Deregister(this);
	}

	public void EscapeButtonAction()
	{
		//do nothing
	}

	private void SkipAction()
	{
		TutorialManager.Instance.TutorialEventCompleted(TutorialEvent.NameChosen);
		PlayerData.SetName("PLAYER");
		Hide();
	}

	private void NameAction()
	{
		// The first tap wipes whatever was prefilled, whether placeholder or a loaded name; later
		// taps keep the player's typing.
		if (!cleared)
		{
			nameField.text = string.Empty;
			cleared = true;
		}

		nameField.ToggleKeyboard(true);
	}

	private void ConfirmAction()
	{
		// Text equal to the placeholder means nothing was entered, so the tap does nothing; an
		// emptied field falls back to "PLAYER".
		if (nameField.text != initialName)
		{
			TutorialManager.Instance.TutorialEventCompleted(TutorialEvent.NameChosen);

			if (!string.IsNullOrEmpty(nameField.text))
			{
				PlayerData.SetName(nameField.text);
			}
			else
			{
				PlayerData.SetName("PLAYER");
			}

			Hide();
		}
	}

	private void LoginGPlusAction()
	{
		if (!ConnectChecker.GetInstance.Connected())
		{
			Popup popupInstance = PopupManager.GetCleanPopup();
			popupInstance.Init(null);
			popupInstance.SetLabel("popup_no_net_label");
			popupInstance.SetBody("popup_no_net");
			popupInstance.SetButtons(new PopupButtonParams(PopupButton.Variant.Green, null,  true, "popup_ok"));
		}

		GameServices.AuthenticatePlayer ();
	}

	private void LoginFBAction()
	{
		if (!ConnectChecker.GetInstance.Connected())
		{
			Popup popupInstance = PopupManager.GetCleanPopup();
			popupInstance.Init(null);
			popupInstance.SetLabel("popup_no_net_label");
			popupInstance.SetBody("popup_no_net");
			popupInstance.SetButtons(new PopupButtonParams(PopupButton.Variant.Green, null,  true, "popup_ok"));
		}
		SocialMedia.LoginToFb(null);
	}

	private void FBLoginSuccess()
	{
		SocialMedia.GetFBName(SetFBName);
		// The flag is set as soon as the session opens, without waiting for SetFBName to deliver
		// the name.
		fbNameIsSet = true;
	}
	void SetFBName(string fbName)
	{
		nameField.SetText(fbName);
	}
}
