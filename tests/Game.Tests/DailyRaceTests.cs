using System;
using UnityEngine;
using Xunit;

/// <summary>
/// Daily races. Starting a race (MenuControl.ProceedWithRace) and its results
/// (MenuControl.StartFromRaceResults) need the whole Menu scene, so the test enters at their calls into the
/// managers: Race.SetNewDailyRace and DailyManager.RaceFinished(false) at the start, RaceManager.RaceFinished after.
/// </summary>
public class DailyRaceTests
{
	static DailyManager Daily { get { return DailyManager.Instance; } }

	// Loads the saved chain as a new start does (RaceManager hands the daily races to DailyManager).
	static void Reload()
	{
		Daily.Setup(RaceManager.Instance.GetDailyRaceGroup(0).races);
	}

	// The player comes back a day later: the saved dates (start and cooldown) lie one day further back.
	static void NextDay(bool cooldownPassed = true)
	{
		string[] parts = PlayerPrefs.GetString("Daily").Split(';');
		parts[0] = (long.Parse(parts[0]) - TimeSpan.TicksPerDay).ToString();
		if (cooldownPassed && parts[2] != "0") parts[2] = (long.Parse(parts[2]) - TimeSpan.TicksPerDay).ToString();
		PlayerPrefs.SetString("Daily", string.Join(";", parts));
		Reload();
	}

	static void Race(bool won)
	{
		global::Race.SetNewDailyRace(Daily.GetCurrentRace());
		Daily.RaceFinished(false);
		Assert.Equal(DailyState.ActiveFailed, Daily.GetStateForDay(Daily.CurrentRaceIndex));
		RaceManager.Instance.RaceFinished(global::Race.current.raceData, won, true);
	}

	static string SavedDays { get { return PlayerPrefs.GetString("Daily").Split(';')[1]; } }

	[Fact]
	public void RaceFinished_DailyLossThenNextDayWin_StatesPerDaySavedAndYesterdaysFailureKeptAsFailure()
	{
		GameStart.Ensure();
		string saved = PlayerPrefs.GetString("Daily");
		Race raceBefore = global::Race.current;
		int errors = Engine.Exceptions.Count;
		try
		{
			// No saved chain: a fresh one starts today.
			PlayerPrefs.SetString("Daily", "");
			Reload();
			Assert.Equal(0, Daily.CurrentRaceIndex);
			Assert.Equal(DailyState.Active, Daily.GetStateForDay(0));

			// A loss leaves today's race repeatable after the race's cooldown.
			Race(false);
			Assert.Equal(DailyState.ActiveFailed, Daily.GetStateForDay(0));
			Assert.True(Daily.IsCurrentRaceRepeated());
			Assert.InRange(Daily.CooldownSeconds, 1700, 1800);
			Assert.StartsWith("2", SavedDays);

			// The next day yesterday's failure is a plain failure, and the next race is open.
			NextDay();
			Assert.Equal(1, Daily.CurrentRaceIndex);
			Assert.Equal(DailyState.Active, Daily.GetStateForDay(1));
			Assert.Equal(DailyState.Failed, Daily.GetStateForDay(0));
			Assert.StartsWith("41", SavedDays);
			Assert.Equal(0, Daily.CooldownSeconds);

			// A win completes the day until midnight, kept after a reload.
			Race(true);
			Reload();
			Assert.Equal(DailyState.Completed, Daily.GetStateForDay(1));
			Assert.StartsWith("43", SavedDays);
			Assert.InRange(Daily.CooldownSeconds, 1, 24 * 3600);
			Assert.False(Daily.IsCurrentRaceRepeated());

			// The last race of the chain lost just before midnight: after midnight, with the loss's
			// cooldown still running, the chain starts over.
			Daily.DebugSetDay(Daily.GetMaxStep() - 1);
			Race(false);
			NextDay(false);
			Assert.Equal(0, Daily.CurrentRaceIndex);
			Assert.Equal(DailyState.Active, Daily.GetStateForDay(0));
			Assert.Equal(errors, Engine.Exceptions.Count);
		}
		finally
		{
			global::Race.current = raceBefore;
			PlayerPrefs.SetString("Daily", saved);
			Reload();
		}
	}
}
