/*
 * Starts the game's static managers in two stages, Init and LateInit, and a flag makes each stage
 * run only once. ForceReload reads saved state back into the managers after a cloud snapshot
 * replaces local data.
 */
using System;
using UnityEngine;
using LitJson;
using MIVEFEN.ExtendedInput.Navigation;
using MIVEFEN.Rater.Standard;
using DG.Tweening;

public static class Global
{
	static bool initialized = false;
	static bool lateInitialized;

	public static bool debugGUIEnabled = false;

	#region INITIALIZATION
	/// <summary>
	/// CarManager.Instance is used right after Analytics.Init, so CarManager.Create must stay
	/// earlier in this sequence.
	/// </summary>
	public static void Init()
	{
		if (!initialized)
		{	
			AppStateEventDispatcher.Create();
			GameServices.Init();

			DistributedPrefs.Init();
			SaveManager.Create();
			StringManager.Init();
			AdManagerExample.InitInternal();
			GameData.Init();
			CarManager.Create();
			RaceManager.Create();
			PlayerData.Load();
			Options.Load();
			ProfileData.Load();
			StoreManager.Init();
			EscapeButtonHandler.Init();
			PopupManager.Init();
			DOTween.Init(false, true, LogBehaviour.Default);

			SocialMedia.Init();
			Notifications.Init();
			GraphicalNotifications.Init();

			Analytics.Init();
			CarManager.Instance.ReportCarDeliveriesToAnalytics();

			// The flag is set before NavigationManager.Create runs, so that call is not covered by
			// the guard if it throws.
			initialized = true;

			NavigationManager.Create ();
		}
	}

	public static void LateInit()
	{
		if (!lateInitialized)
		{
			FreeFuelTimer.Create();
			TutorialManager.Create();
			AchievementManager.Create();
			PromotionManager.Create();
			GameSessionInfo.Init();
			ConnectChecker.GetInstance.Init();
			StandardRaterBase<Rater>.Instance.Init();
			DateTimeStore.Init();

			lateInitialized = true;
		}
	}

	/// <summary>
	/// With loadFromManager set to true, SaveManager reloads first, before the other managers. The
	/// managers created in LateInit must already exist, or this fails on their instances.
	/// </summary>
	public static void ForceReload(bool loadFromManager = false)
	{
		if (loadFromManager)
		{
			SaveManager.Instance.Load();
		}

		AchievementManager.Instance.Load();
		CarManager.Instance.Load();
		PromotionManager.Instance.Load();
		RaceManager.Instance.Load();

		PlayerData.Load();
		ProfileData.Load();
		StoreManager.Load();

		TutorialManager.Instance.Load();
		TutorialManager.Instance.RefreshTut();
	}
	#endregion

	#region UTILITY
	public static bool PauseEventSuppressed()
	{
		// Pause events are held back while the "Loader" scene is loaded.
		return Application.loadedLevelName.Equals("Loader");
	}
	#endregion
}
