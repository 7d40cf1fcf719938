/*
 * Menu list entry that either lists items or filters by tier. Create and CreateFilter spawn one of
 * two prefabs. SetTier fills the label, id and emblem for a tier filter, and SetAction stores the
 * callback that the press and select handlers call with the entry's type and id. Each frame,
 * Update bobs the icon and raises the button's priority while the entry is scaled up.
 */
using System;
using UnityEngine;

public class ButtonListItem : MonoBehaviour
{
	public enum Type
	{
		FilterTier,
		FilterManufacturer,
		Car,
		Upgrade,
		GarageCar,
		Decal,
		Daily
	}

	private const string PrefabPath = "Prefabs/ButtonListItem";

	private const string FilterPrefabPath = "Prefabs/FilterButtonListItem";

	public MenuButton button;

	public ButtonListItem.Type type;

	public string itemId;

	private Action<ButtonListItem.Type, string> onPressAction;

	public TMPStringLabel nameDisplay;

	public GameObject iconRenderer;

	public float amplitude;

	public float frequency;

	public static ButtonListItem Create()
	{
		return CreationHelper.Spawn<ButtonListItem>("Prefabs/ButtonListItem", Vector3.zero);
	}

	public static ButtonListItem CreateFilter()
	{
		return CreationHelper.Spawn<ButtonListItem>("Prefabs/FilterButtonListItem", Vector3.zero);
	}

	public void SetRoller(Roller roller)
	{
		this.button.roller = roller;
	}

	public void SetTier(string tier)
	{
		this.nameDisplay.Refresh("dealer_tier", new string[]
		{
			tier.ToString()
		});
		// Ids take a "T" prefix, so tier "3" becomes "T3".
		this.itemId = "T" + tier;
		GameObject emblem = BossEmblem.Instance.SpawnEmblem(tier, true);
		emblem.transform.parent = this.iconRenderer.transform;
		emblem.transform.localRotation = Quaternion.Euler(new Vector3(0f, 180f, 0f));
		// Tier "5" gets its own smaller scale and higher position; every other tier shares one
		// layout.
		if (tier == "5")
		{
			emblem.transform.localScale = Vector3.one * 6000f;
			emblem.transform.localPosition = new Vector3(0f, 100f, -40f);
		}
		else
		{
			emblem.transform.localScale = Vector3.one * 7000f;
			emblem.transform.localPosition = new Vector3(0f, 70f, -40f);
		}
		this.type = ButtonListItem.Type.FilterTier;
	}

	public void SetAction(Action<ButtonListItem.Type, string> onPressAction)
	{
		this.onPressAction = onPressAction;
	}

	/// <summary>
	/// Without an action set, a press does nothing.
	/// </summary>
	private void PressedAction()
	{
		if (this.onPressAction != null)
		{
			this.onPressAction(this.type, this.itemId);
		}
	}

	private void SelectAction()
	{
		if (this.onPressAction != null)
		{
			// Select reports the id with an extra "H" prefix (tier 3 sends "HT3"), then simulates
			// a press and release of the roller at the origin.
			this.onPressAction(this.type, "H" + this.itemId);
			if (this.button.roller)
			{
				this.button.roller.Pressed(Vector2.zero);
				this.button.roller.Released();
			}
		}
	}

	private void Update()
	{
		if (this.iconRenderer)
		{
			// A scale above 1 marks the entry as enlarged: its icon bobs by amplitude on a sine of
			// time times frequency, 20 units below centre, and it gets priority 5 instead of 1.
			if (base.transform.localScale.x > 1f)
			{
				this.button.priority = 5;
				this.iconRenderer.transform.localPosition = Vector3.up * Mathf.Sin(Time.time * this.frequency) * this.amplitude + Vector3.down * 20f;
			}
			else
			{
				this.iconRenderer.transform.localPosition = Vector3.zero + Vector3.down * 20f;
				this.button.priority = 1;
			}
		}
	}
}
