using System;
using System.Linq;
using Xunit;

// DealerPane's buy handlers need the whole Menu scene (showcase, delivery window, MenuControl), so these tests
// enter at the first calls they make into the managers: PlayerData.TrySpendingCash/Premium, then CarManager.BuyCar.
public class DealerTests
{
	static CarData Unowned(Func<CarData, bool> match)
	{
		return CarManager.Instance.GetCars(c => match(c), true).First();
	}

	[Fact]
	public void BuyCar_EnteringAtTrySpending_OwnsCarAndSpendsPrice()
	{
		GameStart.Ensure();
		var cm = CarManager.Instance;

		// Premium (BuyWithPremiumConfirmed): delivered at once and made the current car.
		CarData p = Unowned(c => c.tier == 1 && c.price.PremiumCurrency > 0);
		PlayerData.AddPremium(p.price.PremiumCurrency);
		int premium = PlayerData.PremiumCurrency;
		if (PlayerData.TrySpendingPremium(p.price.PremiumCurrency)) cm.BuyCar(p.id, true, p.colorIds[0], true);
		Assert.Equal(premium - p.price.PremiumCurrency, PlayerData.PremiumCurrency);
		Assert.Equal(p.id, cm.CurrentPlayerCarId);
		Assert.False(cm.GetPlayerCar(p.id).IsBeingDelivered);

		// Cash (BuyWithCashConfirmed): a car that is not the first one waits for its delivery time.
		CarData c2 = Unowned(c => c.price.HasCashPrice() && c.deliveryTime > 0);
		PlayerData.AddCash(c2.price.Cash);
		int cash = PlayerData.Cash;
		if (PlayerData.TrySpendingCash(c2.price.Cash)) cm.BuyCar(c2.id, cm.GetPlayerCarCount() == 0, c2.colorIds[1], true);
		PlayerCar car = cm.GetPlayerCar(c2.id);
		Assert.Equal(cash - c2.price.Cash, PlayerData.Cash);
		Assert.Equal(c2.colorIds[1], car.currentColorId);
		Assert.InRange(car.DeliverySeconds, c2.deliveryTime - 2, c2.deliveryTime);
		Assert.Equal(p.id, cm.CurrentPlayerCarId);
	}

	[Fact]
	public void BuyCar_EnteringAtTrySpendingCash_TooLittleMoneyBuysNothing()
	{
		GameStart.Ensure();
		CarData c = Unowned(x => x.price.HasCashPrice());
		PlayerData.TrySpendingCash(PlayerData.Cash);
		PlayerData.AddCash(c.price.Cash - 1);
		int raised = 0;
		EventExtensions.EventDelegate onShort = () => raised++;
		PlayerData.InsufficientCashEvent += onShort;
		try
		{
			if (PlayerData.TrySpendingCash(c.price.Cash)) CarManager.Instance.BuyCar(c.id, false, c.colorIds[0], true);
		}
		finally { PlayerData.InsufficientCashEvent -= onShort; }

		Assert.Equal(1, raised);
		Assert.Equal(c.price.Cash - 1, PlayerData.Cash);
		Assert.False(CarManager.Instance.IsCarOwned(c.id));
	}
}
