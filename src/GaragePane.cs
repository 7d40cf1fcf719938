/*
 * Shows the player's owned cars one tier at a time in the shared showcase. WillShow picks a
 * starting car and its tier, LoadCarsForTier fills playerCars and the list widgets, and
 * ShowCurrentCar draws the car at currentCarIndex into the showcase, stats, pagination dots and
 * use/delivery buttons. The starting car is a one-shot car from ForceCar, or else the current
 * player car. Tier changes come from NextTier, PreviousTier and the tier filter list through
 * TierChanged, and ChangeCar steps through the loaded cars. playerCars, currentCarIndex and tier
 * are shared by all of these, so LoadCarsForTier has to run before ShowCurrentCar reads them.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GaragePane : Pane, ICarChanger
{
	/// <summary>
	/// Cars of the selected tier as returned by CarManager; LoadCars replaces the whole array, and
	/// currentCarIndex points into it.
	/// </summary>
	private PlayerCar[] playerCars;
	
	public CompactList tierFilterList;
	
	public CompactList carList;
	
	private PlayerCar currentCar;
	
	private int currentCarIndex;
	
	public OptionCycler carCycler;
	
	public StatDisplayGroup statDisplay;
	
	public GameObject noCars;
	
	public GameObject stats;
	
	public ToggleMenuButton useButton;
	
	public DeliveryButtonGroup deliveryButton;
	
	public Transform underlay;
	
	public Transform[] tiers;
	
	/// <summary>
	/// Selected tier, kept between 1 and 5 by NextTier and PreviousTier; tiers[tier - 1] gives the
	/// underlay's x position.
	/// </summary>
	private int tier;
	
	public GameObject showcase;
	/// <summary>
	/// One-shot overrides set by ForceCar and ForceTier before the pane is shown; WillShow reads
	/// and then clears both.
	/// </summary>
	private string forcedCar;
	private int? forcedTier;
	
	public SpritableTextMeshPro boatStage;
	public SpritableTextMeshPro boatName;
	public SpriteRenderer[] paginationDots;
	public ShowcaseRotator rotator;
	
	/// <summary>
	/// Showcase shared through MenuControl; this pane turns it on in WillShow and off in
	/// HideFinished.
	/// </summary>
	private CarShowcase Showcase
	{
		get { return MenuControl.instance.mainShowcase; }
	}
	
	public override void Refresh ()
	{
		ShowCurrentCar();
	}
	
	public override void Init ()
	{
		base.Init ();
		// Cycler arrows call ChangeCar with a step, and presses in the tier list call TierChanged
		// with the tier as a string.
		carCycler.SetChangeAction(ChangeCar);
		
		tierFilterList.SetItemPressedAction(TierChanged);

		// Lets the rotator switch cars through this pane's ICarChanger implementation.
		rotator.carChanger = this;
	}
	
	protected override void WillShow ()
	{
		base.WillShow();
		
		PlayerCar cc = null;

		// A forced car id wins over the current player car and is cleared, so it applies to this
		// one show only.
		if (!String.IsNullOrEmpty(forcedCar))
		{
			cc = CarManager.Instance.GetPlayerCar(forcedCar);
			forcedCar = null;
		}
		else
		{
			cc = CarManager.Instance.CurrentPlayerCar;
		}

		tier = cc.Data.tier;
		underlay.position = new Vector3(tiers[tier - 1].position.x, underlay.position.y, underlay.position.z);
		
		LoadCarsForTier(cc.Data.tier);
		
		// The starting car may be missing from the loaded tier list; IndexOf then gives -1 and the
		// first car is shown instead.
		currentCarIndex = Array.IndexOf(playerCars, cc);
		if (currentCarIndex < 0)
		{
			currentCarIndex = 0;	
		}
		
		Menu.PlayerInfo.InfoBar.instance.ResetCar();
		
		// A forced tier replaces the tier chosen above: TierChanged reloads that tier and shows
		// its first car, dropping the starting car.
		if (!forcedTier.HasValue)
		{
			ShowCurrentCar();
		}
		else
		{
			TierChanged(forcedTier.Value.ToString());
		}

		forcedTier = null;

		Showcase.SetForDealer();
		Showcase.SetActive(true);

		showcase.SetActive(true);
	}
	
	protected override void HideFinished ()
	{
		base.HideFinished();
		Showcase.SetActive(false);
        Resources.UnloadUnusedAssets();
    }

    public void ForceCar(string carId)
	{
		this.forcedCar = carId;
	}
	
	public void ForceTier(int tier)
	{
		this.forcedTier = tier;
	}
	
	public void NextTier()
	{
        Resources.UnloadUnusedAssets();
		
		// Wraps past the last tier, e.g. tier 5 plus one gives 6, which is reset to 1.
		tier++;
		
		if (tier > 5)
		{
			tier = 1;
		}
		
		// LoadCarsForTier resets currentCarIndex to 0 when the tier has cars, so Refresh then
		// shows that tier's first car.
		LoadCarsForTier(tier);
		
		underlay.position = new Vector3(tiers[tier - 1].position.x, underlay.position.y, underlay.position.z);	
		
		Refresh();
	}
	
	public void PreviousTier()
	{
        Resources.UnloadUnusedAssets();
		
		// Wraps below the first tier, e.g. tier 1 minus one gives 0, which is reset to 5.
		tier--;
		
		if (tier < 1)
		{
			tier = 5;
		}
		
		LoadCarsForTier(tier);
		
		underlay.position = new Vector3(tiers[tier - 1].position.x, underlay.position.y, underlay.position.z);	
		
		Refresh();
	}
	
	public void ChangeCar (int change)
	{
		//Check index 
		currentCarIndex += change;
		// The stepped index is bounded to 0..Length-1 through Helper.ClampRepeat; the cycler only
		// enables its arrows when more than one car is loaded.
		currentCarIndex = Helper.ClampRepeat(currentCarIndex, 0, playerCars.Length - 1);
		
		ShowCurrentCar();
	}

	private void SetPagination()
	{
		// Dots are shown only for two or more cars, one per car up to the number of dots, e.g. 3
		// cars and 5 dots shows dots 0 to 2.
		for(int i = 0; i < paginationDots.Length; i++)
		{
			paginationDots[i].sprite = MenuSprites.Instance.paginationWhite;

			if (playerCars.Length > 1)
			{
				paginationDots[i].gameObject.SetActive(i < playerCars.Length);
			}
			else
			{
				paginationDots[i].gameObject.SetActive(false);
			}
		}
		// Cars past the last dot leave every dot light.
		if (currentCarIndex < paginationDots.Length)
		{
			paginationDots[currentCarIndex].sprite = MenuSprites.Instance.paginationDark;
		}
	}
	
	private void ShowCurrentCar ()
	{
		SetPagination();

		if (playerCars.Length > 0)
		{
			// Cancels a Refresh scheduled by an earlier call, so switching cars does not leave an
			// old delivery timer pending.
			this.CancelInvoke(Refresh);
			PlayerCar car = playerCars[currentCarIndex];
			Showcase.ShowCar (car.carId, car.currentColorId, car.GetCurrentDecalId());
			Showcase.SetCurrentCarDecalColorId(car.currentDecalColorId);
			// Part groups are applied only for cars whose data has them.
			if (car.Data.HasPartGroups()) {
				Showcase.SetCurrentCarPartGroupId(car.carId, car.GetCurrentPartGroupId());
			}

			// Arrows are enabled only when there is another car to switch to.
			if(playerCars.Length > 1)
			{
				carCycler.Set (car.Data.displayName, true, true);
			}
			else
			{
				carCycler.Set (car.Data.displayName, false, false);
			}
			
			currentCar = playerCars[currentCarIndex];
			
			// Above 20 cars the list is never built, so there is no item to mark.
			if(!ShouldShowNumericList())
			{
				carList.SetItemActive(currentCar.carId);
			}
						
			statDisplay.SetActive(true);
			statDisplay.SetBoundsForTier(car.Data.tier);
			statDisplay.Set(playerCars[currentCarIndex].GetCurrentStats());
			statDisplay.SetRating(playerCars[currentCarIndex].GetRating());

			// A car still in delivery can't be used. Refresh is scheduled one second after
			// delivery should end, e.g. 30 seconds left gives a redraw after 31, when this branch
			// is checked again.
			if (currentCar.IsBeingDelivered)
			{
				useButton.Set(false, false);
				deliveryButton.SetActive(true);
				deliveryButton.SetDelivery(currentCar.Data.deliverySkipCost, currentCar.DeliverySeconds);

				this.Invoke(Refresh, currentCar.DeliverySeconds + 1);
			}
			else
			{
				// The second argument is false when the shown car is already the current player
				// car.
				useButton.Set(true, currentCar.carId != CarManager.Instance.CurrentPlayerCarId);
				deliveryButton.SetActive(false);
			}

			boatStage.gameObject.SetActive(true);
			boatStage.SetText(GetSeasonName(currentCar.Data.tier));
			boatName.gameObject.SetActive(true);
			boatName.SetText(currentCar.Data.displayName);
		}
		else
		{
			// Empty tier: the names are hidden, the model is cleared and every action is disabled.
			boatStage.gameObject.SetActive(false);
			boatName.gameObject.SetActive(false);

			Showcase.ClearModel();
			carCycler.Set (string.Empty, false, false);
			statDisplay.SetNone();
			useButton.Set(false, false);
			deliveryButton.SetActive(false);
		}
	}

	string GetSeasonName(int tier)
	{
		// Maps tiers 1 to 5 to the stage label; any other value gives Unknown.
		switch(tier)
		{
		case 1:
			return "Hovercraft";
		case 2:
			return "Classic";
		case 3:
			return "Offshore";
		case 4:
			return "Catamarane";
		case 5:
			return "Hydroplane";
			
		default:
			return "Unknown";

		}
	}
	
	private void CreateList ()
	{	
		List<string> carIdList = new List<string>();
		
		foreach (PlayerCar currentPlayerCar in playerCars)
		{
			carIdList.Add(currentPlayerCar.carId);	
		}	
		
		carList.Create (carIdList.ToArray ());		
	}

	private void LoadAllCars ()
	{
		LoadCars(CarManager.Instance.GetPlayerCars());
	}

	private void LoadCarsForTier (int tier)
	{
		// Tier 0 loads every owned car instead of one tier.
		if (tier == 0)
		{
			LoadAllCars();
		}
		else
		{
			LoadCars(CarManager.Instance.GetPlayerCarsByTier(tier, true));
		}
		tierFilterList.SetItemActive(tier.ToString());

    }
	
	private void LoadCars (PlayerCar[] cars)
	{
		this.playerCars = cars;
		
		// Each load starts at the first car; an empty result shows the no-cars object and hides
		// the stats and the list.
		if (playerCars.Length > 0)
		{
			currentCarIndex = 0;
			
			noCars.SetActive(false);
			stats.SetActive(true);
			
			// The list is built only for 2 to 20 cars, so 1 car or 21 cars leave it hidden.
			if (playerCars.Length > 1 && !ShouldShowNumericList())
			{
				CreateList();
				carList.SetActive (true);	
			}
			else
			{
				carList.SetActive(false);
			}
		}
		else
		{
			noCars.SetActive(true);
			stats.SetActive(false);
			carList.SetActive (false);	
		}
	}
	
	private void TierChanged (string tierId)
	{
		// tierId must be a decimal tier number, as LoadCarsForTier and WillShow produce with
		// ToString; int.Parse throws on anything else.
		LoadCarsForTier(int.Parse(tierId));
		underlay.position = new Vector3(tiers[int.Parse(tierId) - 1].position.x, underlay.position.y, underlay.position.z);

		tier = int.Parse(tierId);

		ShowCurrentCar();
	}
	
	private bool ShouldShowNumericList()
	{
		// More than 20 cars turns off the named car list.
		return playerCars.Length > 20;
	}
	
	private void UseAction ()
	{
		// Makes the shown car the current one and redraws; Refresh then passes false as the use
		// button's second argument for it.
		CarManager.Instance.CurrentPlayerCar = currentCar;
		Menu.PlayerInfo.InfoBar.instance.ResetCar();
		
		Refresh ();
	}
	
	private void SkipDeliveryAction ()
	{
		// Premium is spent only if TrySpendingPremium succeeds; otherwise the premium
		// insufficient-funds popup opens and the delivery is left as it is.
		if (PlayerData.TrySpendingPremium(currentCar.Data.deliverySkipCost))
		{
			DeliverySkipConfirmed();
		}
		else
		{
			PopupManager.CreateInsufficientFundsPopup(CurrencyType.Premium);
		}
	}
	
	private void DeliverySkipConfirmed ()
	{
		currentCar.SkipDelivery();
		// Redraws so that ShowCurrentCar picks the use or delivery branch from the car's state
		// after the skip.
		Refresh ();
	}
}
