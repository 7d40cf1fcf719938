/*
 * Holds shop configuration read by XmlSerializer and builds lookup dictionaries from it. Setup
 * must run after deserialization: it fills items and specialItems by id from the raw arrays and
 * attaches purchase conditions to three special items. GetItemsByType filters the raw array, and
 * GetSpecialItemForTier maps a tier to one special item. Each SpecialItem picks a reward variant
 * from two conditions evaluated on the player's cash and premium amounts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.Xml.Serialization;

[Serializable]
public class ShopData
{
	[XmlArray("shopItems"), XmlArrayItem("item")]
	public Item[] rawItems;

	[XmlArray("specialShopItems"), XmlArrayItem("item")]
	public SpecialItem[] rawSpecialItems;

	public StarterPackData[] starterPacks;

	public float extFuelReferenceCost;

	public float unlFuelReferenceCost;

	/// <summary>
	/// Built by Setup and skipped by XmlSerializer; stays empty until Setup runs.
	/// </summary>
	[XmlIgnore]
	public Dictionary<string, Item> items = new Dictionary<string, Item>();

	[XmlIgnore]
	public Dictionary<string, SpecialItem> specialItems = new Dictionary<string, SpecialItem>();

	public float[] bossCarReferenceCosts = new float[5];

	public void Setup()
	{
		// rawItems must be non-null here. A repeated id makes Dictionary.Add throw, leaving the
		// dictionary partly filled.
		this.items.Clear();
		int i = 0;
		int count = this.rawItems.Length;
		while (i < count)
		{
			this.items.Add(this.rawItems[i].id, this.rawItems[i]);
			i++;
		}
		this.specialItems.Clear();
		if (this.rawSpecialItems != null)
		{
			SpecialItem[] specials = this.rawSpecialItems;
			for (int j = 0; j < specials.Length; j++)
			{
				SpecialItem specialItem = specials[j];
				string id = specialItem.id;
				if (id != null)
				{
					// Only ids special_iap_1, _2 and _3 get conditions; any other special item
					// keeps null delegates. In each case cashCondition tests the premium argument
					// and premCondition tests the cash argument.
					if (!(id == "special_iap_1"))
					{
						if (!(id == "special_iap_2"))
						{
							if (id == "special_iap_3")
							{
								specialItem.cashCondition = ((int cash, int prem) => prem > 345);
								specialItem.premCondition = ((int cash, int prem) => cash > 1000000);
							}
						}
						else
						{
							specialItem.cashCondition = ((int cash, int prem) => prem > 165);
							specialItem.premCondition = ((int cash, int prem) => cash > 500000);
						}
					}
					else
					{
						specialItem.cashCondition = ((int cash, int prem) => prem > 90);
						specialItem.premCondition = ((int cash, int prem) => cash > 200000);
					}
				}
				this.specialItems.Add(specialItem.id, specialItem);
			}
		}
	}

	public ShopData.Item[] GetItemsByType(CurrencyType currencyType)
	{
		List<ShopData.Item> list = new List<ShopData.Item>();
		ShopData.Item[] allItems = this.rawItems;
		for (int i = 0; i < allItems.Length; i++)
		{
			ShopData.Item item = allItems[i];
			if (item.type == currencyType)
			{
				list.Add(item);
			}
		}
		return list.ToArray();
	}

	public ShopData.SpecialItem GetSpecialItemForTier(int tier)
	{
		// Tiers 1 and 2 map to special_iap_1 and tiers 3 and 4 to special_iap_2. Every other tier,
		// including 0 and negatives, maps to special_iap_3; a missing key throws
		// KeyNotFoundException.
		switch (tier)
		{
		case 1:
		case 2:
			return this.specialItems["special_iap_1"];
		case 3:
		case 4:
			return this.specialItems["special_iap_2"];
		}
		return this.specialItems["special_iap_3"];
	}

	[Serializable]
	public class Item
	{
		public string id;

		public CurrencyType type;

		public string titleId;

		public Reward amount;

		public Reward freeAmount;

		public string extra;

		public float referenceCost;
	}

	[Serializable]
	public class SpecialItem
	{
		public string id;

		public Reward comboVariantAmount;

		public Reward cashVariantAmount;

		public Reward premiumVariantAmount;

		public string descriptionExtra;

		public string extra;

		public float referenceCost;

		[XmlIgnore]
		public Func<int, int, bool> cashCondition;

		[XmlIgnore]
		public Func<int, int, bool> premCondition;

		public Reward GetCurrentVariantAmount(int playerCash, int playerPremium)
		{
			// With special_iap_1, cash 300000 and premium 50: cashCondition (50 > 90) is false and
			// premCondition (300000 > 200000) is true, so the premium variant is returned. Both
			// true or both false give the combo variant.
			bool cashMet = this.cashCondition(playerCash, playerPremium);
			bool premMet = this.premCondition(playerCash, playerPremium);
			if (cashMet && !premMet)
			{
				return this.cashVariantAmount;
			}
			if (!cashMet && premMet)
			{
				return this.premiumVariantAmount;
			}
			return this.comboVariantAmount;
		}

		public string GetCurrentVariantId(int playerCash, int playerPremium)
		{
			bool cashMet = this.cashCondition(playerCash, playerPremium);
			bool premMet = this.premCondition(playerCash, playerPremium);
			if (cashMet && !premMet)
			{
				return this.id + "_cash";
			}
			if (!cashMet && premMet)
			{
				return this.id + "_gold";
			}
			return this.id + "_combo";
		}

		/// <summary>
		/// Inverse of GetCurrentVariantId: the suffix chooses the reward, and any id without _cash
		/// or _gold falls back to the combo amount.
		/// </summary>
		public Reward GetRewardById(string id)
		{
			if (id.EndsWith("_cash"))
			{
				return this.cashVariantAmount;
			}
			if (id.EndsWith("_gold"))
			{
				return this.premiumVariantAmount;
			}
			return this.comboVariantAmount;
		}
	}
}
