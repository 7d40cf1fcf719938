/*
 * Shows a starter pack offer window. It looks up the pack data, turns each of the up to four items
 * (two currency groups, unlimited fuel and a car) on or off, fills in their displays, and places
 * them on preset anchor transforms with plus signs between them. Price, total worth and discount
 * come from StoreManager when it has a price string. Otherwise the reference cost is shown in USD,
 * and RefreshPrices waits on StoreManager.Initd to replace it. Show subscribes to purchase and
 * escape events and the closing branch of Hide removes them. BuyAction, RefreshPrices and
 * ItemPurchased read currentPack, which only SetupFor assigns, so setup must come first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class StarterPackWindow : Window, IEscapeBackable
{
    public SpritableTextMeshPro timeDisplay;

    public CurrencyGroup currencyGroup1;
    public CurrencyGroup currencyGroup2;
    public GameObject unlimitedFuelPack;
    public GameObject carPack;
    public SpriteRenderer carTierDisplay;
    public SpriteRenderer carPic;
    public SpritableTextMeshPro carNameDisplay;
    public SpritableTextMeshPro carOverallDisplay;

    public SpritableTextMeshPro totalWorthDisplay;
    public SpritableTextMeshPro priceDisplay;
    public SpritableTextMeshPro discountDisplay;
    /// <summary>
    /// SetPositions uses indexes 0 and 1 when three items are shown and index 2 when two are shown,
    /// so this array needs at least three entries.
    /// </summary>
    public GameObject[] pluses;

    private StarterPackData currentPack;
    public StarterPackCountdownDisplay countdown;

    public GameObject mainButton;

    /// <summary>
    /// Anchor points only: SetPositions copies their world positions onto the item groups.
    /// </summary>
    public Transform middle;
    public Transform middleRight;
    public Transform middleLeft;
    public Transform left;
    public Transform right;

    [System.Serializable]
    public class CurrencyGroup
    {
        public GameObject group;

        public SpriteRenderer icon;

        public SpriteRenderer pic;

        public SpritableTextMeshPro display;

        /// <summary>
        /// A null pack leaves the previous text and sprite in place, and the icon renderer is never
        /// changed here.
        /// </summary>
        public void Set(StarterPackData.CurrencyPack currencyPack)
        {
            if (currencyPack != null)
            {
                // "n0" gives grouped digits with no decimals, using the separators of
                // FormatHelper.numberFormatter.
                display.SetText(currencyPack.amount.ToString("n0", FormatHelper.numberFormatter));
                pic.sprite = MenuSprites.Instance.GetIAPSprite(currencyPack.picId);
            }
        }
    }

    public void ShowForCurrent()
    {
        SetupForCurrent();
        Show();
    }

    public void SetupForCurrent()
    {
        SetupFor(PromotionManager.Instance.currentStarterPackId);
    }

    /// <summary>
    /// If no pack has this id, nothing changes and the window keeps its previous setup.
    /// </summary>
    public void SetupFor(string packId)
    {
        ShopData shopData = GameData.instance.shopData;
        StarterPackData sp = Array.Find(shopData.starterPacks, (StarterPackData _) => { return _.id == packId; });
        if (sp != null)
        {
            this.SetupFor(sp);
        }
    }

    public void SetupFor(StarterPackData packData)
    {
        List<Transform> availablePositions = new List<Transform>();
        this.currentPack = packData;
        // SetPositions later counts and places items by their activeSelf state, so every SetActive
        // call below must run before it.
        if (packData.HasCurrency1())
        {
            this.currencyGroup1.Set(packData.currency1);
            this.currencyGroup1.group.SetActive(true);
            availablePositions.Add(this.currencyGroup1.group.transform);
        }
        else
        {
            this.currencyGroup1.group.SetActive(false);
        }

        if (packData.HasUnlimitedFuel())
        {
            availablePositions.Add(this.unlimitedFuelPack.transform);
            this.unlimitedFuelPack.SetActive(true);
        }
        else
        {
            this.unlimitedFuelPack.SetActive(false);
        }

        if (packData.HasCar())
        {
            // If the car is not found, the car group is still shown but keeps its previous tier,
            // name, rating and picture.
            CarData car = CarManager.Instance.GetCar(packData.carId);
            if (car != null)
            {
                this.carTierDisplay.sprite = MenuSprites.Instance.GetTierIcon(car.tier);
                this.carNameDisplay.SetText(car.displayName);
                this.carOverallDisplay.SetText(car.ratingBase.ToString());
                Sprite carSprite = null;
                // The picture is chosen by tier, so tier 1 uses element 0, and the tier must be
                // between 1 and the array length.
                carSprite = MenuSprites.Instance.starterPackBoatsSprites[car.tier - 1];
                this.carPic.sprite = carSprite;
            }
            this.carPack.SetActive(true);
            availablePositions.Add(this.carPack.transform);
        }
        else
        {
            this.carPack.SetActive(false);
        }

        if (packData.HasCurrency2())
        {
            this.currencyGroup2.Set(packData.currency2);
            this.currencyGroup2.group.SetActive(true);
            availablePositions.Add(this.currencyGroup2.group.transform);
        }
        else
        {
            this.currencyGroup2.group.SetActive(false);
        }

        // An empty price string means the store has no localized price for this id yet.
        string iAPDisplayInfo = StoreManager.GetPriceStringFor(this.currentPack.id);
        if (!string.IsNullOrEmpty(iAPDisplayInfo))
        {
            RefreshPrices();
        }
        else
        {
            // Removing the handler before adding it keeps a single subscription, even if SetupFor
            // runs several times before the store initializes.
            StoreManager.Initd -= RefreshPrices;
            StoreManager.Initd += RefreshPrices;
            // Worth is the cost before the discount. For example, a referenceCost of 4.99 at 50
            // percent gives 4.99 / 0.5 = "9.98USD".
            totalWorthDisplay.SetText((currentPack.referenceCost / (1f - currentPack.discountPercent / 100f)).ToString("f2") + "USD");
            priceDisplay.SetText(currentPack.referenceCost + " USD");
            discountDisplay.SetText("-" + currentPack.discountPercent + "%");
        }
        countdown.RefreshTime();

        SetPositions();
    }

    /// <summary>
    /// The blocks run in order, and later assignments override earlier ones. For example, with
    /// fuel, car and currency2 shown, fuel goes left, the car middle and currency2 right. With
    /// currency1, car and currency2 shown, the car goes left, currency1 middle and currency2 right.
    /// </summary>
    private void SetPositions()
    {
        int includedItemsCount = 0;

        if (currencyGroup1.group.activeSelf)
        {
            includedItemsCount++;
        }
        if (currencyGroup2.group.activeSelf)
        {
            includedItemsCount++;
        }
        if (unlimitedFuelPack.activeSelf)
        {
            includedItemsCount++;
        }

        if (carPack.activeSelf)
        {
            includedItemsCount++;
        }
        for (int i = 0; i < pluses.Length; i++)
        {
            pluses[i].SetActive(false);
        }
        // With one or four items shown, all plus signs stay hidden.
        if (includedItemsCount == 2)
        {
            pluses[2].SetActive(true);
        }
        else if (includedItemsCount == 3)
        {
            pluses[0].SetActive(true);
            pluses[1].SetActive(true);
        }

        //Middle
        if (unlimitedFuelPack.activeSelf && includedItemsCount == 2)
        {
            unlimitedFuelPack.transform.position = middleLeft.position;
        }
        else
        {
            unlimitedFuelPack.transform.position = middle.position;
        }
        if (carPack.activeSelf && includedItemsCount == 2)
        {
            carPack.transform.position = middleRight.position;
        }
        else
        {
            carPack.transform.position = middle.position;
        }
        if (currencyGroup1.group.activeSelf)
        {
            currencyGroup1.group.transform.position = middleLeft.position;
            currencyGroup2.group.transform.position = middleRight.position;
        }

        //Left
        if (unlimitedFuelPack.activeSelf && includedItemsCount == 2)
        {
            unlimitedFuelPack.transform.position = middleLeft.position;
        }
        else if (unlimitedFuelPack.activeSelf && includedItemsCount == 3)
        {
            unlimitedFuelPack.transform.position = left.position;
        }

        // With two items, the car moves to middleLeft only when fuel is hidden. Next to fuel it
        // keeps middleRight from the block above.
        if (carPack.activeSelf && !unlimitedFuelPack.activeSelf && includedItemsCount == 2)
        {
            carPack.transform.position = middleLeft.position;
        }
        else if (carPack.activeSelf && unlimitedFuelPack.activeSelf && includedItemsCount == 3)
        {
            carPack.transform.position = middle.position;
        }
        else if (carPack.activeSelf && !unlimitedFuelPack.activeSelf && includedItemsCount == 3)
        {
            carPack.transform.position = left.position;
        }

        //#1
        if (currencyGroup1.group.activeSelf && currencyGroup2.group.activeSelf && includedItemsCount == 2)
        {
            currencyGroup1.group.transform.position = middleLeft.position;
        }
        else if (currencyGroup1.group.activeSelf && !currencyGroup2.group.activeSelf && includedItemsCount == 2)
        {
            currencyGroup1.group.transform.position = middleRight.position;
        }
        else if (currencyGroup1.group.activeSelf && includedItemsCount == 3)
        {
            currencyGroup1.group.transform.position = currencyGroup2.group.activeSelf ? middle.position : right.position;
        }
        //#2
        if (currencyGroup2.group.activeSelf && includedItemsCount == 2)
        {
            currencyGroup2.group.transform.position = middleRight.position;
        }
        else if (currencyGroup2.group.activeSelf && includedItemsCount == 3)
        {
            currencyGroup2.group.transform.position = right.position;
        }
    }

    /// <summary>
    /// The decimal store price is cast to float for the worth calculation, and the store's currency
    /// code is appended without a space.
    /// </summary>
    private void RefreshPrices()
    {
        // For example, a price of 2.99 at 40 percent discount gives 2.99 / 0.6 = 4.983, shown as
        // "4.98" followed by the code.
        decimal price = StoreManager.GetPriceFor(currentPack.id);
        totalWorthDisplay.SetText(((float)price / (1f - currentPack.discountPercent / 100f)).ToString("f2") + StoreManager.GetCurrencyCodeFor(currentPack.id));
        priceDisplay.SetText(StoreManager.GetPriceStringFor(currentPack.id));
        discountDisplay.SetText("-" + currentPack.discountPercent + "%");
        // The handler removes itself, so it runs at most once for each subscription made in
        // SetupFor.
        StoreManager.Initd -= RefreshPrices;
    }

    /// <summary>
    /// Any purchase event hides the window, but only a purchase of this pack clears the promotion
    /// and, for car packs, selects the car and opens the garage.
    /// </summary>
    private void ItemPurchased(string id, int arg)
    {
        if (id == currentPack.id)
        {
            PromotionManager.Instance.ClearStarterPack();

            if (currentPack.HasCar())
            {
                CarManager.Instance.CurrentPlayerCarId = currentPack.carId;
                MenuControl.instance.ShowPane(PaneType.Garage, true);
            }
        }
        Hide();
    }

    public override void Show()
    {
        base.Show();
        // These registrations are removed only in the closing branch of Hide, so showing again
        // after a real close does not add a duplicate purchase handler.
        EscapeButtonHandler.Register(this);
        StoreManager.ItemPurchasedEvent += ItemPurchased;

        // The analytics event is queued only during the player's first session.
        if (GameSessionInfo.IsFirst())
        {
            var name = "1st_session_end";
            Dictionary<string, object> data = new Dictionary<string, object>();
            data.Add("tierpack_popup", 1);

            Analytics.AddPendingEvent(name, data);
        }
    }

    public override void Hide()
    {
        // The flag is cleared on every call, including the path that only shows the confirmation
        // prompt.
        GameSessionInfo.manuallyEnteredIntoStarter = false;
        // The window closes if no pack is active or time remains on it. When a pack is still
        // active and its time has run out, a yes/no prompt appears instead and the window stays
        // open.
        if (!PromotionManager.Instance.HasStarterPackActive() || PromotionManager.Instance.SecondsUntilCurrentPackEnd > 0)
        {
            base.Hide();
            EscapeButtonHandler.Deregister(this);
            StoreManager.ItemPurchasedEvent -= ItemPurchased;
            mainButton.SetActive(PromotionManager.Instance.HasStarterPackActive());
        }
        else
        {
            CharacterPopup popup = PopupManager.GetCleanCharPopup();
            popup.Init();
            popup.SetBody("starter_pack_exit_prompt");
            popup.SetButtons(new PopupButtonParams[]
            {
                new PopupButtonParams(PopupButton.Variant.Orange, delegate()
                {
                    // Clearing the pack first makes the recursive Hide see no active pack and take
                    // the closing branch.
                    PromotionManager.Instance.ClearStarterPack();
                    Hide();
                }, true, "popup_yes"),
                new PopupButtonParams(PopupButton.Variant.Orange, null, true, "popup_no")
            });
        }
    }

    public void EscapeButtonAction()
    {
        Hide();
    }

    public void BuyAction()
    {
        // The purchase result arrives later through ItemPurchasedEvent, which ItemPurchased
        // handles while the window is shown.
        if (Device.IsConnected())
        {
            StoreManager.PurchaseItem(currentPack.id);
        }
        else
        {
            PopupManager.CreateNoNetPopup();
        }
    }

    public void HideAction()
    {
        Hide();
    }

    private string GetTag()
    {
        return "[StarterPackWindow] ";
    }
}
