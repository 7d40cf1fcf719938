/*
 * Tests the shop's purchase paths and checks what each gives the player. One test sets the
 * reachability to a LAN connection and clicks a shop item, then checks that the purchase-failed
 * event names that item while the player's save string, the total purchase cost and the exception
 * count stay unchanged. The other test marks products bought through Unibiller's test hook and
 * checks each one's currency or fuel flag and the price it adds to the total. PopupPrefabs.Supply
 * must run before any code that opens a popup, and Remove clears the popups and unregisters the
 * objects. Each test restores what it changed in its finally block.
 */
using System;
using System.Collections.Generic;
using TMPro;
using Unibill;
using UnityEngine;
using Xunit;

public class ShopTests
{
	[Fact]
	public void ShopItemClickedEndsUnpaidAndGivesNothing()
	{
		GameStart.Ensure();
		// Only exceptions raised after this count fail the test.
		int errors = Engine.Exceptions.Count;
		// The old reachability is put back in finally, since the value set here would otherwise
		// stay for later tests.
		var reach = Application.internetReachability;
		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		string failed = null;
		Action<PurchaseFailedEvent> onFailed = e => failed = e.PurchasedItem.Id;
		Unibiller.onPurchaseFailed += onFailed;
		// These snapshots are compared after the click to show that nothing was paid or given.
		string player = PlayerData.GetSaveString();
		float spent = StoreManager.totalPurchasedCost;
		// The scene's part: the shop pane, its page and an item; the camera's blur capture lets the wait go on.
		var pane = new GameObject("ShopPane").AddComponent<ShopPane>();
		var page = pane.gameObject.AddComponent<ShopPage>();
		page.control = pane;
		var item = pane.gameObject.AddComponent<ShopItem>();
		item.itemId = "gold_2";
		try
		{
			page.ItemClicked(item);
			BlurTexture.Instance.canGo = true;
			GameStart.Run(0.1f);

			Assert.Equal("gold_2", failed);
			Assert.Equal(player, PlayerData.GetSaveString());
			Assert.Equal(spent, StoreManager.totalPurchasedCost);
			Assert.Equal(errors, Engine.Exceptions.Count);
		}
		finally
		{
			UnityEngine.Object.Destroy(pane.gameObject);
			Unibiller.onPurchaseFailed -= onFailed;
			Application.internetReachability = reach;
		}
	}

	[Fact]
	public void TestMarkedPurchasesGiveExactlyTheirItem()
	{
		GameStart.Ensure();
		int errors = Engine.Exceptions.Count;
		// Flushing first makes the string read back the current state, which finally reloads.
		SaveManager.Instance.ForceSave();
		string save = DistributedPrefs.GetString("Main", string.Empty);
		int fuel = PlayerData.Fuel;
		PopupPrefabs.Supply();
		try
		{
			int cash = PlayerData.Cash, premium = PlayerData.PremiumCurrency;
			float spent = StoreManager.totalPurchasedCost;

			// A restore answered with nothing owned gives nothing, and later purchases count again.
			StoreManager.RestorePurchases();
			Assert.Equal(cash, PlayerData.Cash);
			Assert.False(PlayerData.IsPremium());

			Unibiller.TestMarkBought("gold_2");
			// gold_2 adds 120 premium and 4.99 to the total, marks the player premium and leaves
			// cash alone.
			Assert.Equal(premium + 120, PlayerData.PremiumCurrency);
			Assert.Equal(cash, PlayerData.Cash);
			Assert.True(PlayerData.IsPremium());
			Assert.False(PlayerData.FuelTankExtension);
			// The tolerance of 3 decimals covers float rounding in the summed prices.
			Assert.Equal(spent + 4.99f, StoreManager.totalPurchasedCost, 3);

			Unibiller.TestMarkBought("ext_fuel");
			Assert.True(PlayerData.FuelTankExtension);
			Assert.False(PlayerData.UnlimitedFuel);
			Unibiller.TestMarkBought("unlimited_fuel");
			Assert.True(PlayerData.UnlimitedFuel);
			Assert.Equal(premium + 120, PlayerData.PremiumCurrency);

			Unibiller.TestMarkBought("starterpack_39");
			Assert.Equal(cash + 100000, PlayerData.Cash);
			Assert.Equal(premium + 220, PlayerData.PremiumCurrency);
			// 4.99 + 1.99 + 9.99 + 4.99 = 21.96 over the starting total for the four purchases.
			Assert.Equal(spent + 4.99f + 1.99f + 9.99f + 4.99f, StoreManager.totalPurchasedCost, 3);
			Assert.Equal(errors, Engine.Exceptions.Count);
		}
		finally
		{
			PopupPrefabs.Remove();
			SaveManager.Instance.ForceLoadFromString(save);
			Global.ForceReload();
			PlayerData.RefillFuel();
			// This brings fuel back to its starting value: with a maximum of 10 and 7 at the
			// start, it refills to 10 and then spends 3.
			PlayerData.TrySpendingFuel(PlayerData.MaxFuel - fuel);
		}
	}
}

/// <summary>
/// The popup prefabs are art the project lacks: in their place, a popup and its buttons with the labels
/// the popup code fills.
/// </summary>
static class PopupPrefabs
{
	static readonly string[] paths = { "Prefabs/Popups/Popup", "Prefabs/Popups/Buttons/PopupButtonGrey",
		"Prefabs/Popups/Buttons/PopupButtonGreen", "Prefabs/Popups/Buttons/PopupButtonOrange" };

	public static void Supply()
	{
		foreach (string path in paths)
		{
			var go = new GameObject(path);
			go.SetActive(false);
			// The Popup path gets a title and a body label; each button path gets a PopupButton
			// with one label.
			if (path.EndsWith("Popup"))
			{
				var popup = go.AddComponent<Popup>();
				popup.labelDisplay = Label(go);
				popup.bodyDisplay = Label(go);
			}
			else go.AddComponent<PopupButton>().label = Label(go);
			// This overwrites any earlier entry at the same path, and Remove deletes by the same
			// keys.
			Resources.TestPrefabs[path] = go;
		}
	}

	public static void Remove()
	{
		// Open popups are cleared before the objects behind them are destroyed.
		PopupManager.ClearAll();
		foreach (string path in paths)
		{
			UnityEngine.Object.Destroy(Resources.TestPrefabs[path]);
			Resources.TestPrefabs.Remove(path);
		}
	}

	static TMPStringLabel Label(GameObject parent)
	{
		var go = new GameObject("Label");
		// Parenting the label to the popup object means destroying that object in Remove takes the
		// labels with it.
		go.transform.SetParent(parent.transform);
		go.AddComponent<SpritableTextMeshPro>().tmPro = go.AddComponent<TextMeshPro>();
		return go.AddComponent<TMPStringLabel>();
	}
}
