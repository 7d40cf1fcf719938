using UnityEngine;
using Xunit;

public class SocialTests
{
	// ResultsPane.ShareAction and SocialMedia.TweetForFuel need the menu scene and a connection: the
	// test enters at their calls into the managers (UpdateShareParameters, then SocialMedia.TryShare).
	[Fact]
	public void FailedFacebookAndTwitterSharesGiveNoReward()
	{
		GameStart.Ensure();
		int cash = PlayerData.Cash, premium = PlayerData.PremiumCurrency, fuel = PlayerData.Fuel;

		ShareList.UpdateShareParameters(ShareList.ShareName.RaceWon, null, new[] { "Bob", "1", "race", "tier 1" }, "0", "500");
		SocialMedia.TryShare(ShareList.shares[ShareList.ShareName.RaceWon], SocialMedia.Share.ShareType.Facebook);
		ShareList.UpdateShareParameters(ShareList.ShareName.ShareForFuel, new[] { "#tag" }, null, "0", "0");
		SocialMedia.TryShare(ShareList.shares[ShareList.ShareName.ShareForFuel], SocialMedia.Share.ShareType.Twitter);
		GameStart.Run(1f);

		Assert.Equal(cash, PlayerData.Cash);
		Assert.Equal(premium, PlayerData.PremiumCurrency);
		Assert.Equal(fuel, PlayerData.Fuel);
		Assert.Empty(Engine.Exceptions);
	}

	// ResultsPane.ShareAction and PopupLevel.WaitForShare ask ConnectChecker before a share. A build for
	// another platform than Android must read the engine's reachability, not call the Android plugin.
	[Fact]
	public void ShareCheckSeesTheConnectionOutsideAndroid()
	{
		GameStart.Ensure();
		var reach = Application.internetReachability;
		try
		{
			Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			Assert.True(ConnectChecker.GetInstance.Connected());
			Application.internetReachability = NetworkReachability.NotReachable;
			Assert.False(ConnectChecker.GetInstance.Connected());
		}
		finally
		{
			Application.internetReachability = reach;
		}
	}

	// SocialMedia's own five-second CheckFreeCar poll in the menu: three saved key codes, after the
	// tutorial, bring the free-car offer; two do not.
	[Fact]
	public void ThreeKeysBringTheFreeCarOffer()
	{
		GameStart.Ensure();
		TutorialStep step = TutorialManager.Instance.Step;
		try
		{
			TutorialManager.Instance.DebugSetStep(TutorialStep.TutorialFinished);
			PopupManager.ClearAll();
			PlayerPrefs.SetString("KC_IDS", "1234567|2345678|");
			GameStart.Run(6f);
			Assert.False(PopupManager.HasActivePopups());

			PlayerPrefs.SetString("KC_IDS", "1234567|2345678|3456789|");
			GameStart.Run(6f);
			Assert.True(PopupManager.HasActivePopups());
			Assert.False(SocialPromotion.IsFreeCarClaimed());
		}
		finally
		{
			PlayerPrefs.SetString("KC_IDS", string.Empty);
			PopupManager.ClearAll();
			TutorialManager.Instance.DebugSetStep(step);
		}
	}

	// The offer's claim (SocialMedia.TryShowPromotionWindow, then SocialPromotion.KeysCompleted/ClaimPrize) ends in
	// MenuControl.ShowPane, whose pane stack MenuControl.Start builds from the whole Menu scene: the test enters at
	// ClaimPrize's calls into the managers (its FreeCarClaimed mark, then CarManager.BuyCar of the reward car).
	[Fact]
	public void ClaimWithThreeKeys_EnteringAtBuyCar_GivesTheRewardCarOnceAndIsNotOfferedAgain()
	{
		GameStart.Ensure();
		TutorialStep step = TutorialManager.Instance.Step;
		var cm = CarManager.Instance;
		int cars = cm.GetPlayerCarCount();
		PopupPrefabs.Supply();
		try
		{
			TutorialManager.Instance.DebugSetStep(TutorialStep.TutorialFinished);
			PopupManager.ClearAll();
			PlayerPrefs.SetString("KC_IDS", "1234567|2345678|3456789|");
			SocialMedia.instance.Invoke("CheckFreeCar", 0f);
			GameStart.Run(0.1f);
			Assert.True(PopupManager.HasActivePopups());
			PopupManager.ClearAll();

			for (int claim = 0; claim < 2; claim++)
			{
				PlayerPrefs.SetInt("FreeCarClaimed", 1);
				cm.BuyCar("8", true, 0, false);
			}
			Assert.True(SocialPromotion.CheckIfRewardAlreadyOwned());
			Assert.Equal(cars + 1, cm.GetPlayerCarCount());

			GameStart.Run(3f); // the save manager writes 2 s after a change
			Global.ForceReload(true);
			Assert.True(SocialPromotion.CheckIfRewardAlreadyOwned());
			SocialMedia.instance.Invoke("CheckFreeCar", 0f);
			GameStart.Run(0.1f);
			Assert.False(PopupManager.HasActivePopups());
			Assert.Empty(Engine.Exceptions);
		}
		finally
		{
			PlayerPrefs.SetString("KC_IDS", string.Empty);
			PlayerPrefs.SetInt("FreeCarClaimed", 0);
			PopupPrefabs.Remove();
			TutorialManager.Instance.DebugSetStep(step);
		}
	}
}
