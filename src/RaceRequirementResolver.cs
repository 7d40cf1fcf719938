/*
 * Works out why the chosen car cannot enter a race and shows a popup offering a way forward.
 * ResolveRequirements stores a fresh RaceRequirementGroup and checks restrictions in a fixed
 * priority: specific car, then manufacturer, then maximum rating, then tier list. Each popup's
 * confirm button is one of the private callbacks, which read currentRaceRequirements when clicked.
 * A later ResolveRequirements call therefore changes what an older popup's button acts on. Select
 * callbacks pick an owned qualifying car, and buy callbacks open the car shop filtered to the
 * requirement.
 */
using System;
using Menu.PlayerInfo;

[Serializable]
public class RaceRequirementResolver
{
	/// <summary>
	/// Requirements from the latest ResolveRequirements call; the button callbacks return early
	/// while it is null.
	/// </summary>
	private RaceRequirementGroup currentRaceRequirements;

	public void ResolveRequirements(RaceData raceData, CarParams carParams, CarData carData)
	{
		currentRaceRequirements = new RaceRequirementGroup(raceData, carParams, carData);
		// Only the first matching restriction gets a popup; for example, a brand race that also
		// lists tiers is judged on the manufacturer alone.
		if (!string.IsNullOrEmpty(currentRaceRequirements.carRequired))
		{
			if (CarManager.Instance.IsCarOwned(currentRaceRequirements.carRequired))
			{
				SpawnPopup("popup_car_invalid_label", "popup_car_invalid_owned", "popup_car_select", SelectCarForRequirements);
			}
			else
			{
				SpawnPopup("popup_car_invalid_label", "popup_car_invalid_buy", "popup_car_buy", BuySpecificCar);
			}
		}
		else if (!string.IsNullOrEmpty(currentRaceRequirements.manuRequired))
		{
			if (CarManager.Instance.GetPlayerCarCountForManufacturer(currentRaceRequirements.manuRequired) > 0)
			{
				SpawnPopup("popup_car_invalid_label", "popup_car_invalid_owned", "popup_car_select", SelectCarForRequirements);
			}
			else
			{
				SpawnPopup("popup_car_invalid_label", "popup_car_invalid_buy", "popup_car_buy", BuyManufacturerCar);
			}
		}
		else if (currentRaceRequirements.ratingRequired.HasValue)
		{
			// In a rating-limited race, a tier outside the list is reported first, and only then
			// is the car's base rating compared with the limit.
			if (!currentRaceRequirements.IsTierAllowed(carData.tier))
			{
				if (CarManager.Instance.GetPlayerCarCountForTiers(currentRaceRequirements.allowedTiers) > 0)
				{
					SpawnPopup("popup_car_invalid_label", "popup_car_invalid_owned", "popup_car_select", SelectCarForRequirements);
				}
				else
				{
					SpawnPopup("popup_car_invalid_label", "popup_car_invalid_buy", "popup_car_buy", BuyTierCar);
				}
			}
			else if (carData.ratingBase < currentRaceRequirements.ratingRequired.Value)
			{
				// A base rating below the limit leads to this popup. It shows the current rating
				// and, in orange rich text, the limit, and offers automatic adjustment or the
				// quick-upgrade screen, both given the limit.
				CharacterPopup cleanBigCharPopup = PopupManager.GetCleanBigCharPopup();
				cleanBigCharPopup.SetPic("agent");
				try
				{
					string body = string.Format(StringManager.Get("popup_your_overall"), carParams.Rating.ToString("n0", FormatHelper.numberFormatter));
					body += "\n";
					body += "<#E48900>";
					body += string.Format(StringManager.Get("popup_max_overall"), currentRaceRequirements.ratingRequired.Value.ToString("n0", FormatHelper.numberFormatter));
					body += "</color>";
					cleanBigCharPopup.SetBodyExplicit(body);
				}
				catch
				{
					cleanBigCharPopup.SetBody("popup_car_invalid_upgradable");
				}
				cleanBigCharPopup.SetButtons(new PopupButtonParams(PopupButton.Variant.Grey, null, true, "popup_okay"), new PopupButtonParams(PopupButton.Variant.Orange, delegate
				{
					MenuControl.instance.AutoAdjustAndGoRace(currentRaceRequirements.ratingRequired.Value);
				}, true, "popup_modified_auto"), new PopupButtonParams(PopupButton.Variant.Orange, delegate
				{
					MenuControl.instance.ShowQuickUpgrades(currentRaceRequirements.ratingRequired.Value, raceData.targetTime, raceData.Tier);
				}, true, "popup_modified_manual"));
			}
			else
			{
				// A base rating at or above the limit leads to a buy popup for a car of the
				// highest allowed tier.
				SpawnPopup("popup_car_invalid_label", "popup_car_invalid_buy", "popup_car_buy", BuyTierCarUnderRating);
			}
		}
		else if (CarManager.Instance.GetPlayerCarCountForTiers(currentRaceRequirements.allowedTiers) > 0)
		{
			SpawnPopup("popup_car_invalid_label", "popup_car_invalid_owned", "popup_car_select", SelectCarForRequirements);
		}
		else
		{
			SpawnPopup("popup_car_invalid_label", "popup_car_invalid_buy", "popup_car_buy", BuyTierCar);
		}
	}

	/// <summary>
	/// Shared two-button layout: a grey decline button with no action and an orange confirm button
	/// that runs the given callback.
	/// </summary>
	private void SpawnPopup(string label, string body, string confirmButtonLabel, Action confirmButtonAction)
	{
		Popup cleanPopup = PopupManager.GetCleanPopup();
		cleanPopup.Init(null);
		cleanPopup.SetLabel(label);
		cleanPopup.SetBody(body);
		cleanPopup.SetButtons(new PopupButtonParams(PopupButton.Variant.Grey, null, true, "popup_no_thanks"), new PopupButtonParams(PopupButton.Variant.Orange, confirmButtonAction, true, confirmButtonLabel));
	}

	private void BuySpecificCar()
	{
		if (currentRaceRequirements == null || currentRaceRequirements.carRequired == null)
		{
			return;
		}
		DealerPane dealerPane = MenuControl.instance.dealerPane;
		dealerPane.SetForSpecificCar(currentRaceRequirements.carRequired);
		MenuControl.instance.ShowPane(PaneType.CarShop, true);
	}

	private void BuyManufacturerCar()
	{
		if (currentRaceRequirements == null || currentRaceRequirements.manuRequired == null)
		{
			return;
		}
		DealerPane dealerPane = MenuControl.instance.dealerPane;
		dealerPane.SetForSpecificManufacturer(currentRaceRequirements.manuRequired);
		MenuControl.instance.ShowPane(PaneType.CarShop, true);
	}

	private void BuyTierCar()
	{
		if (currentRaceRequirements == null)
		{
			return;
		}
		DealerPane dealerPane = MenuControl.instance.dealerPane;
		dealerPane.SetForSpecificTier(currentRaceRequirements.GetHighestAllowedTier());
		MenuControl.instance.ShowPane(PaneType.CarShop, true);
	}

	/// <summary>
	/// Same as BuyTierCar: the dealer opens at the highest allowed tier, the last entry of the
	/// list.
	/// </summary>
	private void BuyTierCarUnderRating()
	{
		if (currentRaceRequirements == null)
		{
			return;
		}
		DealerPane dealerPane = MenuControl.instance.dealerPane;
		dealerPane.SetForSpecificTier(currentRaceRequirements.GetHighestAllowedTier());
		MenuControl.instance.ShowPane(PaneType.CarShop, true);
	}

	/// <summary>
	/// Follows the same priority as ResolveRequirements. In the rating case, the garage opens only
	/// when the current car's tier is not allowed; otherwise nothing changes here.
	/// </summary>
	private void SelectCarForRequirements()
	{
		if (currentRaceRequirements == null)
		{
			return;
		}
		if (currentRaceRequirements.carRequired != null)
		{
			if (CarManager.Instance.IsCarOwned(currentRaceRequirements.carRequired))
			{
				// Refreshing the pane and the info bar makes the menus show the newly selected
				// car.
				CarManager.Instance.CurrentPlayerCarId = currentRaceRequirements.carRequired;
				MenuControl.instance.RefreshCurrentPane();
				InfoBar.instance.ResetCar();
			}
		}
		else if (currentRaceRequirements.manuRequired != null)
		{
			CarManager.Instance.SelectBestPlayerCarForManufacturer(currentRaceRequirements.manuRequired);
			InfoBar.instance.ResetCar();
		}
		else if (currentRaceRequirements.ratingRequired.HasValue)
		{
			CarParams carParams = CarManager.Instance.CurrentPlayerCar.GetParams();
			CarData car = CarManager.Instance.GetCar(carParams.id);
			if (!currentRaceRequirements.IsTierAllowed(car.tier))
			{
				ShowCarInGarage(currentRaceRequirements.allowedTiers);
			}
		}
		else
		{
			ShowCarInGarage(currentRaceRequirements.allowedTiers);
		}
	}

	/// <summary>
	/// With no owned car in the tiers, the garage opens forced to the last listed tier, so tiers
	/// 1;2 force tier 2. Otherwise the best owned car is selected and the info bar refreshed before
	/// the garage opens.
	/// </summary>
	public void ShowCarInGarage(int[] allowedTiers)
	{
		string bestPlayerCarForTiers = CarManager.Instance.GetBestPlayerCarForTiers(allowedTiers);
		if (string.IsNullOrEmpty(bestPlayerCarForTiers))
		{
			MenuControl.instance.ShowPane(PaneType.Garage, true);
			MenuControl.instance.garagePane.ForceTier(allowedTiers[allowedTiers.Length - 1]);
		}
		else
		{
			CarManager.Instance.SelectBestPlayerCarForTiers(allowedTiers);
			InfoBar.instance.ResetCar();
			MenuControl.instance.ShowPane(PaneType.Garage, true);
		}
	}

	private static string GetTag()
	{
		return "[RaceReqResolver] ";
	}
}
