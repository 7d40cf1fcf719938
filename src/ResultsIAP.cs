/*
 * Results-screen shop offer, hidden on Start. SetRandom picks cash or premium with equal odds,
 * takes a random shop item of that kind, and shows its amount, the matching currency icon and the
 * item's picture.
 */
using UnityEngine;

public class ResultsIAP : MonoBehaviour 
{
	public GameObject cashIcon;
	public GameObject premiumIcon;
	public TextMesh amountDisplay;
	public SpriteRenderer pic;
	private ShopData.Item shopItem;

	void Start()
	{
		SetActive(false);
	}

	public void SetRandom()
	{
		// The integer Random.Range excludes its upper bound, so it returns only 0 or 1, giving
		// even odds.
		CurrencyType currencyType = Random.Range(0, 2) == 0 ? CurrencyType.Cash : CurrencyType.Premium;
		shopItem = GameData.instance.shopData.GetItemsByType(currencyType).GetRandom();
		// The cash amount is shown when it is positive, otherwise the premium amount; Cash 0 with
		// premium 50 shows 50. The "n0" format adds group separators and no decimals.
		int amount = shopItem.amount.Cash > 0 ? shopItem.amount.Cash : shopItem.amount.PremiumCurrency;
		amountDisplay.text = amount.ToString("n0", FormatHelper.numberFormatter);
		cashIcon.SetActive(currencyType == CurrencyType.Cash);
		premiumIcon.SetActive(currencyType == CurrencyType.Premium);
		pic.sprite = MenuSprites.Instance.GetIAPSprite(shopItem.id);
	}

	public void SetActive(bool active)
	{
		gameObject.SetActive(active);
	}

	void ButtonPressedAction()
	{
	}
}
