/*
 * Describes one starter pack offer as serializable fields, with helpers that report which parts
 * the pack contains.
 */
using System;
using UnityEngine;

[Serializable]
public class StarterPackData
{
	[Serializable]
	public class CurrencyPack
	{
		public string picId;

		public CurrencyType type;

		public int amount;
	}

	public string id;

	public int tier;

	public bool needsCarFromCurrentTier;

	public bool playerHasEndlessEnergy;

	public bool needsCashSpent;

	public float needsCashSpentMoreThanAmount;

	public string carId;

	public StarterPackData.CurrencyPack currency1;

	public StarterPackData.CurrencyPack currency2;

	public bool hasUnlimitedFuel;

	public int discountPercent;

	public float referenceCost;

	public int time;

	public bool HasCar()
	{
		return !string.IsNullOrEmpty(this.carId);
	}

	public bool HasUnlimitedFuel()
	{
		return this.hasUnlimitedFuel;
	}

	public bool HasCurrency1()
	{
		// A currency slot counts only when it exists and has a non-empty picId; amount is not
		// checked.
		return this.currency1 != null && !string.IsNullOrEmpty(this.currency1.picId);
	}

	public bool HasCurrency2()
	{
		return this.currency2 != null && !string.IsNullOrEmpty(this.currency2.picId);
	}

	public bool IsConsumable()
	{
		// A pack is consumable only when it grants neither a car nor unlimited fuel.
		return !this.HasCar() && !this.HasUnlimitedFuel();
	}
}
