/*
 * Tests profile data starting from a fresh save that TutorialTests.FreshSave sets up and
 * TutorialTests.Restore undoes in finally. The name window is built with only its keyboard field
 * and display and then confirmed through its private ConfirmAction. Race totals are fed through
 * the same ProfileData calls the results pane makes. Before Global.ForceReload, each test runs 3
 * s, longer than the save manager's 2 s delay, so the values checked afterwards come from the
 * save.
 */
using UnityEngine;
using Xunit;

public class ProfileTests
{
	/// <summary>
	/// Internal so other tests can build the window too; the 0.1 s run lets its start-up finish
	/// before anything is confirmed.
	/// </summary>
	internal static InitialNameWindow NameWindow()
	{
		var go = new GameObject("InitialNameWindow");
		var window = go.AddComponent<InitialNameWindow>();
		window.nameField = go.AddComponent<OnScreenKeyboardField>();
		window.nameField.display = go.AddComponent<SpritableTextMeshPro>();
		window.nameField.display.tmPro = go.AddComponent<TMPro.TextMeshPro>();
		GameStart.Run(0.1f);
		return window;
	}

	static void Confirm(InitialNameWindow window, string text)
	{
		// A null text keeps whatever the field holds; an empty string is set explicitly, and
		// confirming it gives the name PLAYER.
		if (text != null) window.nameField.text = text;
		window.Invoke("ConfirmAction", 0f);
		GameStart.Run(0.1f);
	}

	[Fact]
	public void InitialNameWindowSetsTheNameKeptAfterReload_EmptyNameBecomesPlayer()
	{
		GameStart.Ensure();
		string before = TutorialTests.FreshSave();
		try
		{
			Assert.Equal("", PlayerData.Name);
			Confirm(NameWindow(), "");
			Assert.Equal("PLAYER", PlayerData.Name);
			// Naming the player leaves the tutorial at its Start step.
			Assert.Equal(TutorialStep.Start, TutorialManager.Instance.Step);

			Confirm(NameWindow(), "Ace");
			GameStart.Run(3f);
			Global.ForceReload(true);
			Assert.Equal("Ace", PlayerData.Name);
		}
		finally
		{
			TutorialTests.Restore(before);
		}
	}

	// ResultsPane.WillShow needs the whole results scene; the test makes its ProfileData calls.
	[Fact]
	public void RaceTotalsKeptAfterReload_EnteringAtProfileDataAsResultsPaneDoes()
	{
		GameStart.Ensure();
		string before = TutorialTests.FreshSave();
		try
		{
			CarManager.Instance.BuyCar("1", true);
			string car = CarManager.Instance.CurrentPlayerCarId;
			float distance = ProfileData.TotalDistance;
			long cash = ProfileData.TotalCash, premium = ProfileData.TotalPremium, perfects = ProfileData.TotalPerfectShifts;
			// With no best quarter time stored, best is int.MaxValue, and time is 11000; with a
			// best of 10500, time is 10499, so the first race always sets a new best.
			int best = ProfileData.overallBestTime.HasBestQuarterTime ? ProfileData.overallBestTime.BestQuarterTime : int.MaxValue;
			int time = Mathf.Min(best - 1, 11000);

			Assert.True(ProfileData.RaceCompleted(RaceDistance.Quarter, time, 1, car));
			ProfileData.AddShifts(1, 3, 2);
			ProfileData.AddReward(new Reward(1200, 2, 0));
			// A slower race is not a new best and returns false, but it still counts its distance.
			Assert.False(ProfileData.RaceCompleted(RaceDistance.Quarter, time + 500, 1, car));

			GameStart.Run(3f);
			Global.ForceReload(true);
			// Two quarter races add 0.25 each, 0.5 in all.
			Assert.Equal(distance + 0.5f, ProfileData.TotalDistance, 3);
			Assert.Equal(cash + 1200, ProfileData.TotalCash);
			Assert.Equal(premium + 2, ProfileData.TotalPremium);
			Assert.Equal(perfects + 3, ProfileData.TotalPerfectShifts);
			Assert.Equal(time, ProfileData.overallBestTime.BestQuarterTime);
			Assert.Equal(time, ProfileData.tierBestTimes[0].BestQuarterTime);
		}
		finally
		{
			TutorialTests.Restore(before);
		}
	}
}
