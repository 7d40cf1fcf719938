using System;
using MIVEFEN.Notifications.Internal;
using UnityEngine;
using Xunit;

public class NotificationTests
{
	// UpgradePane.BuyWithCashConfirmed needs the whole menu scene: the test enters at its first calls
	// into the managers (spend the cash, own the stage, refresh deliveries), then the app is paused.
	[Fact]
	public void PauseAfterBuyingAnUpgradeWithDeliverySchedulesItsNotification()
	{
		GameStart.Ensure();
		if (CarManager.Instance.GetPlayerCar("1") == null) CarManager.Instance.BuyCar("1", true);
		PlayerCar car = CarManager.Instance.CurrentPlayerCar = CarManager.Instance.GetPlayerCar("1");
		int oldStage = car.GetMaxAvailableUpgradeStage(UpgradeType.Engine);
		Upgrade upgrade = car.Data.upgradeGroups[UpgradeType.Engine].upgrades[4];
		Assert.True(upgrade.HasDelivery());
		Assert.False(Notifications.CanAskForNotifs(Notifications.Place.Upgrade)); // allowed: no prompt
		try
		{
			PlayerData.AddCash(upgrade.price.cash);
			Assert.True(PlayerData.TrySpendingCash(upgrade.price.cash));
			car.SetOwnedUpgradeStage(UpgradeType.Engine, 4, false);
			CarManager.Instance.RefreshPendingDeliveries();

			Engine.SendToAll("OnApplicationPause", true);
			var scheduled = NotificationsAndroid.scheduled["5"]; // the upgrade slot
			Assert.InRange((scheduled.timeToFire - DateTime.Now).TotalSeconds, upgrade.deliveryDelay - 5, upgrade.deliveryDelay);
			Assert.Equal(string.Format(StringManager.Get("notif_upg"), StringManager.Get("upgrade_name_engine")), scheduled.content);
			Assert.True(NotificationsAndroid.scheduled.ContainsKey("7")); // the weekly reminder

			Engine.SendToAll("OnApplicationPause", false);
			Assert.Empty(NotificationsAndroid.scheduled);
		}
		finally
		{
			car.SkipUpgradeDelivery(UpgradeType.Engine);
			car.SetOwnedUpgradeStage(UpgradeType.Engine, oldStage, true);
			Engine.SendToAll("OnApplicationPause", false);
		}
	}
}
