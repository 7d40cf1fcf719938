/*
 * Lays out a cash button and a premium button for a Price, choosing a two-price layout, a free
 * layout or a single-price layout. When a pointer transform is assigned, the buttons and the buy
 * text are placed at fixed world-space offsets from it. Purchase clicks are forwarded by method
 * name to the control behaviour.
 */
using UnityEngine;

public class PriceButtonGroup : MonoBehaviour
{
	public MonoBehaviour control;

	public PriceButton cashButton;

	public PriceButton premiumButton;

	public PriceButton specialButton;

	public GameObject orGameobject;

	public Transform buyText;

	public Transform pointer;

	private Vector3 initialCashPosition;

	private Vector3 initialPremiumPosition;

	private Vector3 initialBuyText;

	public void Init()
	{
		initialCashPosition = cashButton.transform.localPosition;
		initialPremiumPosition = premiumButton.transform.localPosition;
		if (buyText)
		{
			initialBuyText = buyText.transform.localPosition;
		}
	}

	public void SetPrice(Price price)
	{
		// Both prices: the cash button sits on the pointer, with the buy text 177.2 units to its
		// left and the "or" separator shown.
		if (price.HasBothPrices())
		{
			cashButton.Set(price);
			cashButton.SetActive(true);
			if (orGameobject)
			{
				orGameobject.SetActive(true);
			}
			premiumButton.Set(price);
			if (pointer)
			{
				cashButton.transform.position = pointer.position;
				if (buyText)
				{
					buyText.transform.position = pointer.position - new Vector3(177.2f, 0f, 0f);
				}
			}
			premiumButton.SetActive(true);
		}
		else if (!price.HasAnyPrice())
		{
			cashButton.SetFree(string.Empty);
			cashButton.SetActive(true);
			if (pointer)
			{
				cashButton.transform.position = pointer.position + new Vector3(177f, 0f, 0f);
			}
			if (orGameobject)
			{
				orGameobject.SetActive(false);
			}
			premiumButton.SetActive(false);
		}
		else
		{
			if (orGameobject)
			{
				orGameobject.SetActive(false);
			}
			if (price.HasCashPrice())
			{
				cashButton.Set(price);
				cashButton.SetActive(true);
				premiumButton.SetActive(false);
				if (pointer)
				{
					cashButton.transform.position = pointer.position + new Vector3(177f, 0f, 0f);
					if (buyText)
					{
						buyText.transform.position = pointer.position;
					}
				}
			}
			// A premium-only price hides the cash button and shifts the buy text 89.8 units right
			// of the pointer.
			if (price.HasPremiumPrice())
			{
				premiumButton.Set(price);
				cashButton.SetActive(false);
				premiumButton.SetActive(true);
				if (buyText && pointer)
				{
					buyText.transform.position = pointer.position + new Vector3(89.8f, 0f, 0f);
				}
			}
		}
	}

	public void SetActive(bool active)
	{
		base.gameObject.SetActive(active);
	}

	/// <summary>
	/// Forwards through Unity's Invoke with zero delay, so control must define a method with
	/// exactly this name; the same holds for the premium action.
	/// </summary>
	private void BuyWithCashAction()
	{
		control.Invoke("BuyWithCashAction", 0f);
	}

	private void BuyWithPremiumAction()
	{
		control.Invoke("BuyWithPremiumAction", 0f);
	}
}
