/*
 * Shows the player's profile. Refresh fills labels from PlayerData, CarManager and ProfileData,
 * formats best times through GetFormattedTime, and rebuilds the owned-car rows from a prefab. Init
 * records the car slot's starting position, and ClearCarList restores it before each rebuild. The
 * player name is edited in a field and written back to PlayerData on hide, but only when it has
 * changed.
 */
using System.Collections.Generic;
using UnityEngine;

public class ProfilePane : Pane
{
    private const string NoTimeString = "--.--";

	public OnScreenKeyboardField playerNameField;
	public SpritableTextMeshPro carsOwnedDisplay;
	public SpritableTextMeshPro quarterTimeDisplay;
	public SpritableTextMeshPro halfTimeDisplay;
	public SpritableTextMeshPro totalDistanceDisplay;
	public SpritableTextMeshPro totalCashDisplay;
	public SpritableTextMeshPro totalPremiumDisplay;
	public Transform carList;
	public Transform carSlot;

	private Vector3 initialCarSlotPosition;
	private List<ProfileCarItem> carItems = new List<ProfileCarItem>();
	public float carItemHeight = 20;

	private const string CarItemEven = "Prefabs/ProfileCarItemEven";
	
	public List<ProfileTierItem> tierItems = new List<ProfileTierItem>();
	
	public override void Init()
	{
		base.Init();
		
		// Init runs from base.WillShow before Refresh, so this position is captured before the
		// first CreateCarList moves the slot.
		this.initialCarSlotPosition = carSlot.localPosition;
	}
	
	protected override void WillShow()
	{
		base.WillShow();
		Refresh();
	}
	
	protected override void WillHide()
	{
		base.WillHide();
		
		// Comparing first means SetName is called only when the edited text differs from the
		// stored name.
		if (playerNameField.text != PlayerData.Name)
		{
			PlayerData.SetName(playerNameField.text);
		}
	}
	
	public override void Refresh ()
	{
		base.Refresh();

		playerNameField.SetText(PlayerData.Name);
		carsOwnedDisplay.SetText(CarManager.Instance.GetPlayerCarCount().ToString());
		quarterTimeDisplay.SetText(GetFormattedTime(ProfileData.overallBestTime, RaceDistance.Quarter));
		halfTimeDisplay.SetText(GetFormattedTime(ProfileData.overallBestTime, RaceDistance.Half));
		totalDistanceDisplay.SetText(ProfileData.TotalDistance.ToString("f2", FormatHelper.numberFormatter));
		totalCashDisplay.SetText(ProfileData.TotalCash.ToString("n0", FormatHelper.numberFormatter));
		totalPremiumDisplay.SetText(ProfileData.TotalPremium.ToString("n0", FormatHelper.numberFormatter));
		
		// The loop is bounded by tierItems, so ProfileData.tierBestTimes needs at least as many
		// entries as there are tier rows.
		for (int i = 0; i < tierItems.Count; ++i)
		{
			BestTimePair timePair = ProfileData.tierBestTimes[i];
			tierItems[i].SetTimes(GetFormattedTime(timePair, RaceDistance.Quarter), GetFormattedTime(timePair, RaceDistance.Half));
		}
		
		CreateCarList();
	}

	private string GetFormattedTime(BestTimePair timePair, RaceDistance distance)
	{
		// Any distance other than Quarter falls through to the half time, and a missing time shows
		// as "--.--".
		if (distance == RaceDistance.Quarter)
		{
			return timePair.HasBestQuarterTime ? FormatHelper.FormatTimeMillis(timePair.BestQuarterTime, true) : NoTimeString;
		}

        return timePair.HasBestHalfTime ? FormatHelper.FormatTimeMillis(timePair.BestHalfTime, true) : NoTimeString;
	}
	
	private void CreateCarList()
	{
		ClearCarList();
		
		PlayerCar[] playerCars = CarManager.Instance.GetPlayerCars();
		foreach (PlayerCar playerCar in playerCars)
		{
			ProfileCarItem itemScript = CreationHelper.SpawnLocal<ProfileCarItem>(CarItemEven, carList, carSlot.localPosition);
			// Each row moves the slot down by twice carItemHeight. With the default of 20 and a
			// start at y 0, rows land at 0, -40 and -80.
			carSlot.SetLocalPositionY(carSlot.localPosition.y - carItemHeight * 2);
			
			string bestTimeText = string.Format(StringManager.Get("profile_best_car"), GetFormattedTime(playerCar.bestTime, RaceDistance.Quarter));
			itemScript.Set(playerCar.Data.displayName, playerCar.GetParams().Rating.ToString(), bestTimeText);
			
			this.carItems.Add(itemScript);
		}
	}
	
	private void ClearCarList()
	{
		// Resetting the slot first keeps repeated Refresh calls from placing new rows below the
		// previous ones.
		carSlot.localPosition = initialCarSlotPosition;
		if (carItems.Count > 0)
		{
			foreach (ProfileCarItem itemGo in carItems)
			{
				GameObject.Destroy(itemGo.gameObject);
			}
			carItems.Clear();
		}
	}
	
	#region Actions
	
	private void NameAction()
	{
		playerNameField.ToggleKeyboard(true);
	}
	
	#endregion
}
