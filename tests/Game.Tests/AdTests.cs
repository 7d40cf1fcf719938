using UnityEngine;
using Xunit;

public class AdTests
{
	[Fact]
	public void WithNoAdReadyTheAdFlowsGoOn()
	{
		GameStart.Ensure();
		int errors = Engine.Exceptions.Count;
		string profile = ProfileData.GetSaveString();
		string fused = PlayerPrefs.GetString("fused", "0");
		var reach = Application.internetReachability;
		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		int fuel = PlayerData.Fuel;
		PopupPrefabs.Supply();
		try
		{
			// 50 fuel used: an interstitial every 2 races and the entry ad are wanted.
			ProfileData.FuelUsed(50);
			Assert.True(AdManagerExample.ShouldWaitForEntry() && AdManagerExample.ShouldWaitForAd());

			// The post-race flow (ResultsPane.NextAction): the due interstitial is not ready, so the results go on.
			for (int race = 0; race < 4; race++) Assert.False(AdManagerExample.CameBackFromGame());

			// A rewarded video offered at the mechanic (its button invokes WatchAction): no video, no fuel.
			PlayerData.RefillFuel();
			PlayerData.TrySpendingFuel(1);
			PopupManager.ClearAll();
			var pane = new GameObject("MechanicPane").AddComponent<MechanicPane>();
			pane.Invoke("WatchAction", 0f);
			GameStart.Run(0.1f);
			BlurTexture.Instance.canGo = true;
			GameStart.Run(5f);
			Assert.True(PopupManager.HasActivePopups());
			Assert.Equal(PlayerData.MaxFuel - 1, PlayerData.Fuel);
			Object.Destroy(pane.gameObject);
			Assert.Equal(errors, Engine.Exceptions.Count);
		}
		finally
		{
			PopupPrefabs.Remove();
			ProfileData.Load(profile);
			ProfileData.Save();
			PlayerPrefs.SetString("fused", fused);
			AdManagerExample.ConfigureAdSystem();
			Application.internetReachability = reach;
			PlayerData.RefillFuel();
			PlayerData.TrySpendingFuel(PlayerData.MaxFuel - fuel);
		}
	}

	[Fact]
	public void LoaderWaitForTheEntryAdEndsWithoutAnAd_FromWaitForInterstitialCache()
	{
		GameStart.Ensure();
		int errors = Engine.Exceptions.Count;
		string profile = ProfileData.GetSaveString();
		string fused = PlayerPrefs.GetString("fused", "0");
		var reach = Application.internetReachability;
		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		try
		{
			ProfileData.FuelUsed(50);
			Assert.True(AdManagerExample.ShouldWaitForEntry() && AdManagerExample.ShouldWaitForAd());

			// The Loader scene again; its menu load (LoadManual) runs once a process, so the test loads the
			// Menu and starts the wait that follows it.
			Engine.LoadScene("Loader");
			Loader loader = Loader.instance;
			GameStart.Run(0.1f);
			Engine.LoadScene("Menu");
			loader.StartCoroutine("WaitForInterstitialCache");
			GameStart.Run(4f);
			Assert.NotNull(Loader.instance);
			GameStart.Run(2f);
			Assert.Null(Loader.instance);
			Assert.False(MenuControl.InputSuppressedByLoader);
			Assert.False(SaveManager.Instance.SuppressSaves);
			Assert.Equal(errors, Engine.Exceptions.Count);
		}
		finally
		{
			ProfileData.Load(profile);
			ProfileData.Save();
			PlayerPrefs.SetString("fused", fused);
			AdManagerExample.ConfigureAdSystem();
			Application.internetReachability = reach;
		}
	}
}
