/*
 * Window with two modes. The confirmation group shows a countdown and a skip paid in premium
 * currency. The delivered group can jump to the delivered car or upgrade. During confirmation, the
 * window counts down once a second and hides itself when the delivery time has elapsed; Hide
 * cancels that scheduled hide. shownItemType decides which notification prompt WaitAction offers
 * and whether ShowMeAction opens the customize pane or the upgrades screen.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class DeliveryWindow : Window, IEscapeBackable
{
    public static DeliveryWindow instance;
    public UpgradeContainer upgradeViewer;

    public enum Mode
    {
        Delivered,
        DeliveryConfirmation
    }
    public GameObject confirmationGroup;
    public TMPStringLabel descriptionDisplay;
    public SpritableTextMeshPro skipPriceDisplay;
    int skipPrice;
    Action skipAction;
    public GameObject deliveredGroup;
    public SpriteRenderer pic;
    public CarShowcase showcase;
    string carId;
    UpgradeType upgradeType;
    int upgradeLevel;
    ItemType shownItemType;
    public GameObject carPic;
    public GameObject upgradePlane;
    CarData carData;
    int secondsToGo = 0;

    public enum ItemType
    {
        Car,
        Upgrade
    }

    public void Init()
    {
        instance = this;
    }

    /// <summary>
    /// Stores the price and callback for SkipAction and schedules Hide after deliverySeconds. The
    /// per-second Tick starts only for a positive duration, so 90 shows 90 and then 89 a second
    /// later.
    /// </summary>
    public void SetDeliveryConfirmation(int deliverySeconds, int skipPrice, Action skipAction)
    {
        deliveredGroup.SetActive(false);
        confirmationGroup.SetActive(true);
        descriptionDisplay.SetText(FormatHelper.FormatSeconds(deliverySeconds));
        skipPriceDisplay.SetText(skipPrice.ToString("n0", FormatHelper.numberFormatter));
        this.skipPrice = skipPrice;
        this.skipAction = skipAction;
        secondsToGo = deliverySeconds;
        this.Reinvoke(Hide, deliverySeconds);
        if (secondsToGo > 0)
        {
            this.ReinvokeRepeating(Tick, 1f, 1f);
        }
    }

    /// <summary>
    /// Clamping at zero keeps a late tick from showing a negative time.
    /// </summary>
    private void Tick()
    {
        secondsToGo --;
        if (secondsToGo < 0)
        {
            secondsToGo = 0;
        }
        RefreshTime();
    }

    private void RefreshTime()
    {
        descriptionDisplay.SetText(FormatHelper.FormatSeconds(secondsToGo));
    }

    public void SetUpgrade(UpgradeType type, int num)
    {
        upgradeViewer.ShowUpgrade(type, num);
    }

    public void SetSprite(Sprite sprite)
    {
        pic.sprite = sprite;
        pic.gameObject.SetActive(true);
        carPic.SetActive(false);

        shownItemType = ItemType.Upgrade;
    }

    public void SetForCar(CarData car)
    {
        pic.gameObject.SetActive(false);
        carPic.SetActive(true);
        shownItemType = ItemType.Car;
        carData = car;
    }

    public void SetDeliveredCar(string carId)
    {
        confirmationGroup.SetActive(false);
        deliveredGroup.SetActive(true);
        this.carId = carId;
        shownItemType = ItemType.Car;
        pic.sprite = MenuSprites.Instance.errorSprite;
    }

    public void SetDeliveredUpgrade(string carId, UpgradeType upgradeType, int upgradeLevel)
    {
        confirmationGroup.SetActive(false);
        deliveredGroup.SetActive(true);
        this.carId = carId;
        this.upgradeType = upgradeType;
        this.upgradeLevel = upgradeLevel;
        shownItemType = ItemType.Upgrade;
        pic.sprite = MenuSprites.GetUpgradeSprite(upgradeType, upgradeLevel);
    }

    public override void SetActive(bool active)
    {
        base.SetActive(active);
        if (active)
        {
            EscapeButtonHandler.Register(this);
        }
        else
        {
            EscapeButtonHandler.Deregister(this);
        }
        // The upgrade plane is shown exactly when the car showcase object is inactive.
        if (showcase.gameObject.activeSelf)
        {
            upgradePlane.SetActive(false);
        }
        else
        {
            upgradePlane.SetActive(true);
        }
    }

    public override void Hide()
    {
        base.Hide();
        this.CancelInvoke(Hide);
    }

    public void EscapeButtonAction()
    {
        Hide();
    }

    /// <summary>
    /// For a car, this also queues an analytics event named from carData's tier, so tier 3 gives
    /// "tier3_wait_start" with start set to 1.
    /// </summary>
    public void WaitAction()
    {
        Hide();
        if (shownItemType == ItemType.Upgrade)
        {
            if (Notifications.CanAskForNotifs(Notifications.Place.Upgrade))
            {
                MenuControl.instance.notifPromptWindow.ShowFor(Notifications.Place.Upgrade);
            }
        }
        else if (shownItemType == ItemType.Car)
        {
            if (Notifications.CanAskForNotifs(Notifications.Place.Car))
            {
                MenuControl.instance.notifPromptWindow.ShowFor(Notifications.Place.Car);
            }
            string eventName = "tier" + carData.tier + "_wait_start";
            Dictionary<string, object> data = new Dictionary<string, object>()
            {{"start", 1 }};
            Analytics.AddPendingEvent(eventName, data);
        }
    }

    /// <summary>
    /// The premium price is spent first. Only on success does the skip callback run, and then any
    /// active upgrade viewer or showcase plays its completion animation. On failure, a popup is
    /// created with Hide as its callback.
    /// </summary>
    public void SkipAction()
    {
        if (PlayerData.TrySpendingPremium(skipPrice))
        {
            if (skipAction != null)
            {
                skipAction();
                if (upgradeViewer.gameObject.activeSelf)
                {
                    upgradeViewer.StartAnimateUpgrade();
                }
                if (showcase.gameObject.activeSelf)
                {
                    showcase.AnimateBuyBoat();
                }
            }
            Hide();
        }
        else
        {
            PopupManager.CreateInsufficientFundsPopup(CurrencyType.Premium, Hide);
            Hide();
        }
    }

    /// <summary>
    /// For a car, this makes the stored car the current player car before opening the customize
    /// pane; the window hides in both branches.
    /// </summary>
    public void ShowMeAction()
    {
        if (shownItemType == ItemType.Car)
        {
            CarManager.Instance.CurrentPlayerCarId = carId;
            MenuControl.instance.ShowPane(PaneType.Customize, true);
        }
        else
        {
            MenuControl.instance.ShowUpgrades(carId, upgradeType, upgradeLevel);
        }
        Hide();
    }

    void OnDestroy()
    {
        instance = null;
    }
}
