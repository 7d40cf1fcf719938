/*
 * A menu button that shows a price next to a currency icon, or a free label with the icon hidden.
 * Set and SetFree record the text and icon start positions on first use so they can move these and
 * restore them later.
 */
using UnityEngine;

public class PriceButton : MenuButton
{
	public SpriteRenderer sprite;

	public CurrencyType currency;

	public SpritableTextMeshPro display;

	public bool clicked;

	private bool isSetForFree;

	private float textInitialX;

	private float iconInitialX;

	private bool initialized;

	private void Init()
	{
		textInitialX = display.transform.localPosition.x;
		iconInitialX = sprite.transform.localPosition.x;
		initialized = true;
	}

	/// <summary>
	/// Centres the text at x 0 and hides the icon; the flag makes the next Set put the text back at
	/// its recorded x.
	/// </summary>
	public void SetFree(string textOverride = "")
	{
		if (!initialized)
		{
			Init();
		}
		if (!isSetForFree)
		{
			isSetForFree = true;
		}
		sprite.gameObject.SetActive(false);
		display.SetText((!string.IsNullOrEmpty(textOverride)) ? textOverride : StringManager.Get("upgrades_free"));
		display.transform.SetLocalPositionX(0f);
	}

	public void Set(Price price)
	{
		if (!initialized)
		{
			Init();
		}
		if (isSetForFree)
		{
			isSetForFree = false;
			display.transform.SetLocalPositionX(textInitialX);
		}
		sprite.gameObject.SetActive(true);
		int amount = (currency != 0) ? price.PremiumCurrency : price.Cash;
		display.SetText(amount.ToString("n0", FormatHelper.numberFormatter));
		// Texts of 10 or more characters nudge the icon 10 units left; shorter texts put it back
		// at its recorded x.
		if (display.tmPro.text.Length >= 10)
		{
			sprite.transform.SetLocalPositionX(iconInitialX - 10f);
		}
		else
		{
			sprite.transform.SetLocalPositionX(iconInitialX);
		}
	}

	/// <summary>
	/// clicked latches on the first touch, so later touches are ignored until other code clears it.
	/// </summary>
	public override void OnTouchDown()
	{
		if (!clicked)
		{
			clicked = true;
			base.OnTouchDown();
		}
	}
}
