/*
 * Runs one swipeable shop page: it sets up its child items, sizes the swipe range, recolors the
 * indicators on page change and passes item clicks up to the pane.
 */
using UnityEngine;

public class ShopPage : MonoBehaviour
{
	public ShopPane control;

	public ShopItem.Variant variant;

	public ShopSwipe swipe;

	public HorizontalRoller roller;

	public SpriteRenderer[] pageIndicators;

	public void InitItems(ShopData.Item[] itemData)
	{
		ShopItem[] shopItems = GetComponentsInChildren<ShopItem>(includeInactive: true);
		for (int i = 0; i < itemData.Length; i++)
		{
			// Needs at least as many ShopItem children, inactive ones included, as data entries;
			// extra children are left untouched.
			shopItems[i].Setup(this, itemData[i], roller);
		}
		// Swipe width is the world x distance from the first to the last child item, so items at 0
		// and 12 give 12.
		swipe.width = shopItems[shopItems.Length - 1].transform.position.x - shopItems[0].transform.position.x;
		roller.Init();
	}

	private void OnPageChange(int currentPage)
	{
		for (int i = 0; i < pageIndicators.Length; i++)
		{
			// currentPage counts from 1, so page 2 turns indicator index 1 yellow and the rest
			// white.
			pageIndicators[i].color = ((i == currentPage - 1) ? Color.yellow : Color.white);
		}
	}

	public void ItemClicked(ShopItem item)
	{
		control.ItemClicked(item);
	}
}
