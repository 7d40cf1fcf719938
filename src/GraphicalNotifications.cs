/*
 * Mirrors game timers onto a home-screen widget through WidgetBinding and sends fuel and tier data
 * to a watch glance through WatchGlanceBinding. Callers name each timer with a string id, and the
 * class maps that id to the integer handle WidgetBinding returns, so later SetTimer and
 * CancelTimer calls reach the same widget timer. Init must run first: it loads the icon textures
 * that SetIcon looks up and subscribes to app resume, which clears every widget timer.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public static class GraphicalNotifications {
	/// <summary>
	/// Maps caller ids to widget handles. An id is added only after WidgetBinding returns a nonzero
	/// handle.
	/// </summary>
	static Dictionary<string, int> graphicalNotifs = new Dictionary<string, int>();
	private static Dictionary<string, Texture2D> icons = new Dictionary<string, Texture2D>();

	public static void Init() {
		WidgetBinding.Init("Top Speed");
		WatchGlanceBinding.SetLocalizedTexts(string.Empty, string.Empty);
		CancelAllTimers();

		AppStateEventDispatcher.WillResume += GameWillResume;
		// Icons are added with Add, so a second Init call would throw ArgumentException on the
		// duplicate keys.
		icons.Add("daily", Resources.Load<Texture2D>("WidgetIcons/noticon_mostwanted"));
		icons.Add("fuel", Resources.Load<Texture2D>("WidgetIcons/noticon_fuel"));
		icons.Add("starterpack", Resources.Load<Texture2D>("WidgetIcons/noticon_logo"));
		icons.Add("car", Resources.Load<Texture2D>("WidgetIcons/noticon_car"));
		icons.Add("upgrade", Resources.Load<Texture2D>("WidgetIcons/noticon_upgrades"));
	}

	public static void SetTimer(string id, string displayName, string completedDisplayName, int seconds) {
		if (graphicalNotifs.ContainsKey(id)) {
			WidgetBinding.SetTimer(
				graphicalNotifs[id],
				displayName,
				seconds,
				completedDisplayName);
			SetIcon(id, graphicalNotifs[id]);
		} else {
			int newId = WidgetBinding.SetTimer(
				displayName,
				seconds,
				completedDisplayName);
			// A handle of 0 is taken as no timer created. Nothing is recorded, so the next call
			// for this id tries to create the timer again.
			if (newId != 0) {
				graphicalNotifs.Add(id, newId);
				SetIcon(id, newId);
			}
		}
	}

	private static void SetIcon (string id, int timerId) {
		// Ids starting with "upgnotif" or "carnotif" share one icon per prefix. Any other id is
		// used as the key itself, so it must be one of the keys added in Init.
		if (id.StartsWith("upgnotif")) {
			WidgetBinding.SetIcon(timerId, icons["upgrade"]);
		} else if (id.StartsWith("carnotif")) {
			WidgetBinding.SetIcon(timerId, icons["car"]);
		} else {
			WidgetBinding.SetIcon(timerId, icons[id]);
		}
	}

	public static void CancelTimer(string id) {
		if (graphicalNotifs.ContainsKey(id)) {
			int handlerId = graphicalNotifs[id];
			
			graphicalNotifs.Remove(id);
			WidgetBinding.DeleteTimer(handlerId);
		}
	}

	public static void CancelAllTimers() {
		WidgetBinding.ClearTimers();
	}

	public static void SetWatch(int maxFuel, DateTime startTime, double reloadDuration, int tier, string tierLabel) {
		WatchGlanceBinding.SetFuelTimer(startTime, reloadDuration, maxFuel);
		WatchGlanceBinding.SetTier(tier, tierLabel);
		WatchGlanceBinding.Save();
	}

	static void GameWillResume() {
		CancelAllTimers();
	}
	
	static string GetTag() {
		return "[GraphicalNotifs] ";
	}
}
