/*
 * Configures one store offer from shop data: its title, its main and free-bonus amounts in cash or
 * premium currency, and its price label. If the store has no price yet, the item shows a reference
 * cost in USD and subscribes to the store's init event to swap in the real price. It unsubscribes
 * when the price arrives or when the item is destroyed. Clicks are passed to the owning page.
 */
using UnityEngine;

public class ShopItem : MonoBehaviour
{
	public enum Variant
	{
		Other,
		Gold,
		Cash
	}

	private ShopPage control;

	public TMPStringLabel labelDisplay;

	public TMPStringLabel rewardDisplay;

	public SpriteRenderer rewardIcon;

	public SpritableTextMeshPro buttonLabel;

	public string itemId;

	public SpritableTextMeshPro rewardDisplayNew;

	public GameObject freeGroup;

	public TMPStringLabel freeDisplay;

	public MenuButton button;

	public void Setup(ShopPage control, ShopData.Item item, Roller roller)
	{
		this.control = control;
		labelDisplay.RefreshWithId(item.titleId);
		itemId = item.id;
		string currencyTag = null;
		int amount = 0;
		int freeAmount = 0;
		// Cash items pay out cash, and every other type pays premium currency. The free bonus
		// uses the same currency as the main amount.
		if (item.type == CurrencyType.Cash)
		{
			currencyTag = "[cash]";
			amount = item.amount.Cash;
			freeAmount = item.freeAmount.Cash;
		}
		else
		{
			currencyTag = "[gowh]";
			amount = item.amount.PremiumCurrency;
			freeAmount = item.freeAmount.PremiumCurrency;
		}
		rewardDisplay.SetText(amount.ToString("n0", FormatHelper.numberFormatter));
		string priceStringFor = StoreManager.GetPriceStringFor(itemId);
		buttonLabel.tmPro.text = priceStringFor;
		// An empty or null price string means no store price is available yet, so the label falls
		// back to referenceCost followed by " USD".
		if (string.IsNullOrEmpty(priceStringFor))
		{
			StoreManager.Initd += StoreInitialized;
			buttonLabel.SetText(item.referenceCost.ToString() + " USD");
		}
		// A zero bonus hides the free group; otherwise the group shows the currency tag and the
		// formatted amount.
		if (freeAmount == 0)
		{
			freeGroup.SetActive(value: false);
		}
		else
		{
			freeGroup.SetActive(value: true);
			freeDisplay.SetParams(currencyTag, freeAmount.ToString("n0", FormatHelper.numberFormatter));
		}
		button.roller = roller;
	}

	public void StoreInitialized()
	{
		buttonLabel.SetText(StoreManager.GetPriceStringFor(itemId));
		StoreManager.Initd -= StoreInitialized;
	}

	private void OnDestroy()
	{
		// Removing the handler here keeps a destroyed item from being called when the store
		// finishes initializing.
		StoreManager.Initd -= StoreInitialized;
	}

	public void ButtonAction()
	{
		control.ItemClicked(this);
	}
}
