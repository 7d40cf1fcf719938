using UnityEngine;
using Xunit;

public class PromotionTests
{
	[Fact]
	public void StarterPackOfferedAfterTheCountedSessionsAndKeptAfterReload_FromTheMenuManagerCalls()
	{
		GameStart.Ensure();
		int errors = Engine.Exceptions.Count;
		SaveManager.Instance.ForceSave();
		string save = DistributedPrefs.GetString("Main", string.Empty);
		var promos = PromotionManager.Instance;
		try
		{
			promos.ClearStarterPack();
			// A boss tier beaten: its boss car is owed and the starter pack waits for two menu sessions.
			promos.MarkTierFinished(1);
			Assert.Equal(0, promos.PendingBossCarTier);
			for (int session = 1; session <= 3; session++)
			{
				// MenuControl.Start, then MainPane.WillShow's starter pack branch.
				promos.DecrementStarterPackCounter();
				if (promos.starterPackPromptCounter == 0 && !promos.HasStarterPackActive()) promos.GetNewStarterPack(true, false);
				Assert.Equal(session >= 2, promos.HasStarterPackActive());
			}
			Assert.Equal(-1, promos.starterPackPromptCounter);

			SaveManager.Instance.ForceSave();
			Global.ForceReload(true);
			Assert.Equal("starterpack_39", promos.currentStarterPackId);
			Assert.InRange(promos.SecondsUntilCurrentPackEnd, 86400 - 60, 86400);
			Assert.Equal(0, promos.PendingBossCarTier);
			Assert.Equal(errors, Engine.Exceptions.Count);
		}
		finally
		{
			promos.MarkBossCarShown();
			SaveManager.Instance.ForceLoadFromString(save);
			Global.ForceReload();
		}
	}

	[Fact]
	public void PromoCarsOfferedAndTheSpecialBonusPaid_FromTheDealerManagerCalls()
	{
		GameStart.Ensure();
		int errors = Engine.Exceptions.Count;
		SaveManager.Instance.ForceSave();
		string save = DistributedPrefs.GetString("Main", string.Empty);
		var reach = Application.internetReachability;
		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		var promos = PromotionManager.Instance;
		int wins = promos.winsAtLastSpecialPromotion;
		try
		{
			// Normal promo (DealerPane.WillShow): a cash car, the same one after a reload the same day.
			string normal = promos.GetBestNormalPromoCar();
			Assert.True(CarManager.Instance.GetCar(normal).price.HasCashPrice());
			SaveManager.Instance.ForceSave();
			Global.ForceReload(true);
			Assert.Equal(normal, promos.GetBestNormalPromoCar());

			// Special promo: a premium car out of reach, offered once 7 races were won since the last one.
			string special = promos.GetCurrentSpecialPromoCar();
			Assert.True(CarManager.Instance.GetCar(special).price.PremiumCurrency > PlayerData.PremiumCurrency);
			promos.winsAtLastSpecialPromotion = GameSessionInfo.winCount - 6;
			Assert.False(promos.IsEligibleForSpecialPromo());
			promos.winsAtLastSpecialPromotion = GameSessionInfo.winCount - 7;
			Assert.True(promos.IsEligibleForSpecialPromo());

			// DealerPane.SetForSpecialPromo shows it; bought there, it pays the tier's cash bonus.
			promos.ShownPromoCar();
			Assert.False(promos.IsEligibleForSpecialPromo());
			int cash = PlayerData.Cash;
			promos.CarBought(CarManager.Instance.GetCar(special));
			Assert.Equal(cash + promos.GetCurrentSpecialPromoBonus(), PlayerData.Cash);
			Assert.Equal(errors, Engine.Exceptions.Count);
		}
		finally
		{
			promos.IsViewingSpecialPromo = false;
			promos.winsAtLastSpecialPromotion = wins;
			Application.internetReachability = reach;
			SaveManager.Instance.ForceLoadFromString(save);
			Global.ForceReload();
		}
	}
}
