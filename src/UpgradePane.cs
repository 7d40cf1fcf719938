/*
 * Runs the upgrade screen for the current player car: pick a part type and stage, compare stats
 * and rating, then buy, receive and fit the part. SetUpgrade(type, stage) is the central refresh.
 * It stores the selection and redraws the tab underlay, pagination, viewer, stats, rating, stage
 * cycler, buttons, description and tutorial hints. Refresh and the delivery timer call it again.
 * Purchases go BuyWithCash or BuyWithPremiumAction, then CheckForBuyBlocks for an optional
 * tire-balance warning, then a confirm popup, then the *Confirmed handler. That handler spends
 * currency, marks the stage owned, and starts a delivery window or an upgrade animation. SetFor
 * pre-selects a car and stage and stops the next WillShow from overriding it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using Menu.PlayerInfo;
using Random = UnityEngine.Random;

public class UpgradePane : Pane
{
    /// <summary>
    /// Order that the Prev/Next actions cycle through, wrapping at both ends. It is separate from
    /// category, which is indexed by the enum's integer value.
    /// </summary>
    public UpgradeType[] upgradeOrder = {
        UpgradeType.Tires,
        UpgradeType.Nitro,
        UpgradeType.Intake,
        UpgradeType.Engine,
        UpgradeType.Gearbox,
        UpgradeType.Turbo,
        UpgradeType.Body
    };

    public UpgradeContainer upgradeViewer;
    public StatDisplayGroup statDisplay;
    public SpritableTextMeshPro upgradeNameDisplay;
    public TMPStringLabel upgradeDescDisplay;
    public SpriteRenderer pic;
    public OptionCycler stageDisplay;
    public PriceButtonGroup priceButtonGroup;

    public PlayerCar playerCar;
    CarData playerCarData;

    public UpgradeType currentUpgradeType;
    public int currentUpgradeStage;
    Upgrade currentUpgrade;

    public ToggleMenuButton fitButton;
    public Transform uderlay;
    /// <summary>
    /// Indexed by (int)UpgradeType in SetUpgrade, so it needs one tab transform per enum value in
    /// enum order.
    /// </summary>
    public Transform[] category;

    public DeliveryButtonGroup deliveryButtonGroup;
    public SpriteRenderer logos;
    public Transform animLogos;
    public SpriteRenderer logos1;
    public SpriteRenderer logos2;
    public AnimationCurve animLogosCurve;
    public float animTime;
    public GameObject upgradeQuad;

    /// <summary>
    /// Set by SetFor so the next WillShow keeps the requested stage. WillShow clears it after one
    /// use.
    /// </summary>
    bool autoSetDisabled;
    public UpgradeButtonGroup buttonGroup;

    public GameObject deliveryPic;
    public GameObject noImportStamp;

    /// <summary>
    /// Once the tire-balance warning has been shown, later buys skip it. SetUpgrade resets it on
    /// every selection, and the popup's "No" button resets it too.
    /// </summary>
    bool askedForWheelspin;

    Vector3 initialPicScale;

    public Transform arrowLeft;
    public Transform arrowRight;

    Vector3 initialLeftArrowPos;
    Vector3 initialRightArrowPos;

    public AnimationCurve arrowCurve;

    bool tutorialEnabled;

    public SpriteRenderer stageButtonUnderlay;
    int playerUpgradeStage;

    public GameObject showcase;

    public GameObject levelPopup;

    public SpriteRenderer[] paginationDots;


    /// <summary>
    /// The showcase object is hidden every time this pane is enabled.
    /// </summary>
    void OnEnable() {
        showcase.SetActive(false);
    }

    /// <summary>
    /// Resets the viewed type to Engine and the stat bounds only when the current car differs from
    /// the loaded one. Returning with the same car keeps the last viewed type.
    /// </summary>
    void LoadCurrentPlayerCar()
    {
        if(playerCar != CarManager.Instance.CurrentPlayerCar)
        {
            playerCar = CarManager.Instance.CurrentPlayerCar;
            playerCarData = CarManager.Instance.CurrentPlayerCarData;
            statDisplay.SetBoundsForTier(playerCarData.tier);
            currentUpgradeType = UpgradeType.Engine;
        }
    }

    /// <summary>
    /// Same as LoadCurrentPlayerCar but looks the car up by id instead of using the current one.
    /// </summary>
    void LoadPlayerCar(string id)
    {
        if(playerCar != CarManager.Instance.GetPlayerCar(id))
        {
            playerCar = CarManager.Instance.GetPlayerCar(id);
            playerCarData = playerCar.Data;
            statDisplay.SetBoundsForTier(playerCarData.tier);
            currentUpgradeType = UpgradeType.Engine;
        }
    }

    /// <summary>
    /// Records the arrows' resting positions and the picture's scale before any tween moves them.
    /// ArrowsAnimation and RefreshAnimated interpolate back to these.
    /// </summary>
    public override void Init()
    {
        priceButtonGroup.Init();
        stageDisplay.SetChangeAction(StageChanged);

        initialLeftArrowPos = arrowLeft.localPosition;
        initialRightArrowPos = arrowRight.localPosition;

        initialPicScale = pic.transform.localScale;
    }

    /// <summary>
    /// WillShow hides the quad first. This brings it back one frame later.
    /// </summary>
    IEnumerator WaitForUpgradeQuad()
    {
        yield return null;
        upgradeQuad.SetActive(true);
    }

    protected override void WillShow()
    {
        upgradeQuad.SetActive(false);
        upgradeViewer.gameObject.SetActive(true);
        base.WillShow();

        // A normal show reloads the current car and jumps to the highest available stage of the
        // current type. After SetFor the selection is left as is.
        if (!autoSetDisabled)
        {
            LoadCurrentPlayerCar();
            SetUpgrade(currentUpgradeType);
        }

        autoSetDisabled = false;
        StartCoroutine("WaitForUpgradeQuad");
    }

    protected override void ShowFinished()
    {
        base.ShowFinished();
        RefreshTutorial();
    }

    protected override void WillHide()
    {
        base.WillHide();
        MenuAudio.instance.SwitchFromGarage();
        MenuTutorialItems.instance.upgradeLeave.SetActive(false);
        upgradeViewer.HideUpgrade();
        upgradeViewer.gameObject.SetActive(false);
    }

    /// <summary>
    /// Order matters: the car id must be set before LoadCurrentPlayerCar reads it. autoSetDisabled
    /// is raised last so the following WillShow does not replace this stage. If the pane is not
    /// shown, the flag waits for the next WillShow.
    /// </summary>
    public void SetFor(string carId, UpgradeType upgradeType, int level)
    {
        CarManager.Instance.CurrentPlayerCarId = carId;
        LoadCurrentPlayerCar();

        SetUpgrade(upgradeType, level);
        autoSetDisabled = true;
    }

    /// <summary>
    /// Maps "0"–"6" to part types, e.g. "4" gives Body. Any other id falls back to Engine. The
    /// stage chosen is the highest available.
    /// </summary>
    void SetUpgrade(string id)
    {
        UpgradeType type = UpgradeType.Engine;

        switch (id)
        {
            case "0":
                type = UpgradeType.Engine;
                break;
            case "1":
                type = UpgradeType.Turbo;
                break;
            case "2":
                type = UpgradeType.Intake;
                break;
            case "3":
                type = UpgradeType.Nitro;
                break;
            case "4":
                type = UpgradeType.Body;
                break;
            case "5":
                type = UpgradeType.Tires;
                break;
            case "6":
                type = UpgradeType.Gearbox;
                break;
        }

        SetUpgrade(type);
    }

    public void SetUpgrade(UpgradeType upgradeType)
    {
        // Opens the type at the highest stage this car can currently take.
        SetUpgrade(upgradeType, playerCar.GetMaxAvailableUpgradeStage(upgradeType));
    }

    /// <summary>
    /// Marks only the dot for the viewed stage, so stage 0 (stock) darkens dot 0.
    /// currentUpgradeStage must be below paginationDots.Length.
    /// </summary>
    void SetPagination()
    {
        for (int i = 0; i < paginationDots.Length; i++)
        {
            paginationDots[i].sprite = MenuSprites.Instance.paginationWhite;
        }

        paginationDots[currentUpgradeStage].sprite = MenuSprites.Instance.paginationDark;
    }

    void SetUpgrade(UpgradeType upgradeType, int stage)
    {
        // Slides the underlay horizontally under the selected type's tab, keeping its own y and z.
        uderlay.position = new Vector3(category[(int) upgradeType].position.x, uderlay.position.y,
            uderlay.position.z);
        currentUpgradeType = upgradeType;
        currentUpgradeStage = stage;
        currentUpgrade = playerCarData.GetUpgrade(currentUpgradeType, currentUpgradeStage);

        SetPagination();

        // Drops any pending delivery-timer Refresh before the button section below may schedule a
        // new one, so timers do not pile up.
        MonoBehExtensions.CancelInvoke(this, Refresh);
        upgradeViewer.ShowUpgrade(currentUpgradeType, stage);
        // The viewer shows the stage as bought when the car's highest owned stage of this type
        // reaches it.
        if (playerCar.GetMaxOwnedStage(currentUpgradeType, true) < stage)
            upgradeViewer.SetBuyed(false);
        else
            upgradeViewer.SetBuyed(true);

        // Set logos
        if (stage == 0)
            logos.sprite = null;
        else
            logos.sprite = MenuSprites.Instance.upgradeLogos[stage - 1];

        // Set stats
        StatGroup diffs = playerCarData.GetDifferenceBetweenUpgrades(
                currentUpgradeType,
                playerCar.GetUsedUpgradeStage(currentUpgradeType),
                currentUpgradeStage
                );
        statDisplay.Set(playerCar.GetCurrentStats(), diffs);

        // Set rating
        int oldRating = playerCar.GetRating(currentUpgradeType, playerCar.GetUsedUpgradeStage(currentUpgradeType));
        int rating = playerCar.GetRating(currentUpgradeType, currentUpgradeStage);
        // Shows an old-to-new rating only when fitting the viewed stage would change it.
        if (oldRating != rating)
            statDisplay.SetRating(oldRating, rating);
        else
            statDisplay.SetRating(rating);

        // Set cycler
        string stageCap = currentUpgradeStage == 0 ? StringManager.Get("upgrade_stage_stock") : string.Format(StringManager.Get("upgrade_stage"), currentUpgradeStage);
        // A stage counts as in delivery only if it is also the highest owned stage of this type.
        bool isBeingDelivered = playerCar.IsUpgradeBeingDelivered(currentUpgradeType, currentUpgradeStage) &&
                                playerCar.GetMaxOwnedStage(currentUpgradeType, true) == currentUpgradeStage;
        // The forward arrow needs a stage below 5, below this car's highest available stage, and
        // no pending delivery. For example, with 3 available and stage 3 viewed, no arrow is
        // shown.
        bool showArrow = currentUpgradeStage < 5 &&
                         currentUpgradeStage < playerCar.GetMaxAvailableUpgradeStage(currentUpgradeType) &&
                         !isBeingDelivered;
        // The second flag is true only for an upgradable car viewed above stock. The third flag is
        // the forward-arrow decision above.
        stageDisplay.Set(stageCap, playerCarData.upgradable && currentUpgradeStage > 0, showArrow);

        // Set buttons
        if (playerCar.GetMaxOwnedStage(currentUpgradeType, true) >= currentUpgradeStage)
        {
            priceButtonGroup.SetActive(false);
            if (isBeingDelivered)
            {
                int seconds = playerCar.UpgradeDeliverySeconds(currentUpgradeType, currentUpgradeStage);
                deliveryButtonGroup.SetActive(true);
                deliveryButtonGroup.SetDelivery(currentUpgrade.deliverySkipCost, seconds);
                // Reruns Refresh one second after the remaining delivery time, e.g. 30 s left
                // schedules it at 31 s, so the pane redraws once the part has arrived.
                MonoBehExtensions.Reinvoke(this, Refresh, seconds + 1);
                fitButton.Set(false, false);
            }
            else
            {
                deliveryButtonGroup.SetActive(false);
                // The fit button is active only when the viewed stage is not the one already
                // fitted.
                fitButton.Set(true, playerCar.GetUsedUpgradeStage(currentUpgradeType) != currentUpgradeStage);
            }
        }
        else
        {
            fitButton.Set(false, false);
            deliveryButtonGroup.SetActive(false);
            priceButtonGroup.SetActive(true);
            // During the engine tutorial the price shown is an empty Price, matching the 0 charged
            // in BuyWithCash.
            if (IsUpgradeFree())
                priceButtonGroup.SetPrice(new Price());
            else
                priceButtonGroup.SetPrice(currentUpgrade.price);
        }

        // The delivery picture and the no-import stamp both follow whether this stage has a
        // delivery.
        bool delivery = currentUpgrade.HasDelivery();
        deliveryPic.SetActive(delivery);
        noImportStamp.SetActive(delivery);

        // Set description
        upgradeNameDisplay.SetText(GetUpgradeName(currentUpgradeType));
        upgradeDescDisplay.RefreshWithId(currentUpgrade.description);

        // Reset car info
        InfoBar.instance.ResetCar();

        // Set tab group buttons
        buttonGroup.SetUpgradeActive(currentUpgradeType);

        // Each new selection re-arms the tire-balance warning for the next purchase.
        ResetWheelspinAsking();

        RefreshTutorial();
    }

    /// <summary>
    /// Maps a type to its string key and returns the localised name. Types not listed fall back to
    /// the engine key.
    /// </summary>
    string GetUpgradeName(UpgradeType type)
    {
        string ret = "upgrade_name_engine";

        switch (type)
        {
            case UpgradeType.Engine:
                ret = "upgrade_name_engine";
                break;
            case UpgradeType.Turbo:
                ret = "upgrade_name_turbo";
                break;
            case UpgradeType.Intake:
                ret = "upgrade_name_intake";
                break;
            case UpgradeType.Nitro:
                ret = "upgrade_name_nitro";
                break;
            case UpgradeType.Body:
                ret = "upgrade_name_body";
                break;
            case UpgradeType.Tires:
                ret = "upgrade_name_tiers";
                break;
            case UpgradeType.Gearbox:
                ret = "upgrade_name_gearbox";
                break;
        }

        return StringManager.Get(ret);
    }

    /// <summary>
    /// Redraws the same type and stage, unlike SetUpgrade(type), which jumps to the highest
    /// available stage.
    /// </summary>
    public override void Refresh()
    {
        base.Refresh();
        SetUpgrade(currentUpgradeType, currentUpgradeStage);
    }

    /// <summary>
    /// Clones the picture before SetUpgrade swaps its sprite, so the clone keeps the old image. The
    /// clone grows 1.4x over 1 s and fades out in 0.5 s, then is destroyed. The real picture starts
    /// at 0.3 of its scale, grows back to initialPicScale and fades in. A shine follows after 0.8
    /// s, and the arrows and stage button animate alongside.
    /// </summary>
    void RefreshAnimated()
    {
        GameObject picCopy = Instantiate(pic.gameObject) as GameObject;

        SetUpgrade(currentUpgradeType);

        /// Pic animation
        Transform copyTransform = picCopy.transform;
        Transform picTransform = pic.transform;

        copyTransform.parent = picTransform.parent;
        copyTransform.localPosition = picTransform.localPosition;

        SpriteRenderer picCopyRenderer = picCopy.GetComponent<SpriteRenderer>();

        copyTransform.DOScale(copyTransform.localScale*1.4f, 1f);
        DOTween.To(x =>
        {
            picCopyRenderer.SetSpriteAlpha(x);
        }, 1f, 0f, 0.5f).OnComplete(()=>
        {
            // Unity's object test skips Destroy when the copy has already been destroyed
            // elsewhere.
            if(picCopy)
                Destroy(picCopy);
        });

        // new image
        picTransform.localScale = picTransform.localScale*0.3f;
        picTransform.DOScale(initialPicScale, 1f);
        DOTween.To(x =>
        {
            pic.SetSpriteAlpha(x);
        }, 0f, 1f, 0.5f);

        // shine animation
        DOTween.To(x =>
        {
            pic.material.SetFloat("_Progress", x);
        }, 1f, 0f, 0.5f).SetDelay(0.8f);

        // arrows animation
        DOTween.To(ArrowsAnimation, 0f, 1f, 1f);

        // stage button animation
        ShineStageButton();
    }

    /// <summary>
    /// In the first three steps it fires UpgradesEntered and calls Refresh. Refresh runs
    /// SetUpgrade, which calls back here, so this only ends if that event moves UpgradeStep out of
    /// those steps. Unknown steps throw.
    /// </summary>
    void RefreshTutorial()
    {
        switch (TutorialManager.Instance.UpgradeStep)
        {
            case UpgradeTutorialStep.NotStarted:
            case UpgradeTutorialStep.NotStartedCompat:
            case UpgradeTutorialStep.Started:
                TutorialManager.Instance.TutorialEventCompleted(TutorialEvent.UpgradesEntered);
                Refresh();
                break;
            case UpgradeTutorialStep.Explained:
                MenuTutorialItems.instance.upgradeChange.SetActive(true);
                break;
            case UpgradeTutorialStep.Changed:
                MenuTutorialItems.instance.upgradeChange.SetActive(false);
                // At the Changed step, the buy hint shows while the free engine upgrade is
                // selected. Otherwise the hint pointing to the engine shows.
                MenuTutorialItems.instance.upgradeBuy.SetActive(IsUpgradeFree());
                MenuTutorialItems.instance.upgradeEngine.SetActive(!IsUpgradeFree());
                break;
            case UpgradeTutorialStep.Upgraded:
                MenuTutorialItems.instance.upgradeBuy.SetActive(false);
                MenuTutorialItems.instance.upgradeLeave.SetActive(true);
                MenuTutorialItems.instance.upgradeChange.SetActive(false);
                break;
            case UpgradeTutorialStep.Finished:
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    /// <summary>
    /// Moves both arrows 50 local units inward by the curve value, e.g. a curve value of 0.5 moves
    /// each 25 units. A value of 0 is the resting position.
    /// </summary>
    void ArrowsAnimation(float progress)
    {
        float curveValue = arrowCurve.Evaluate(progress);

        //Left
        Vector3 leftDest = initialLeftArrowPos;
        leftDest.x += 50f;
        arrowLeft.localPosition = Vector3.Lerp(initialLeftArrowPos, leftDest, curveValue);

        //Right
        Vector3 rightDest = initialRightArrowPos;
        rightDest.x -= 50f;
        arrowRight.localPosition = Vector3.Lerp(initialRightArrowPos, rightDest, curveValue);
    }

    void ShineStageButton()
    {
        // Renderer.material gives this renderer its own material instance, so the shine sweep
        // affects only this button.
        Material underlayMat = stageButtonUnderlay.material;

        DOTween.To(x =>
        {
            underlayMat.SetFloat("_Progress", x);
        }, 0f, 1f, 0.4f);
    }

    /// <summary>
    /// Callback from the stage cycler. The step is added without clamping, e.g. stage 2 with -1
    /// shows stage 1, so the range rests on the cycler's arrows.
    /// </summary>
    public void StageChanged(int change)
    {
        SetUpgrade(currentUpgradeType, currentUpgradeStage + change);
    }

    /// <summary>
    /// Waits 0.2 s, then keeps waiting while the level-up popup from AwardPendingLevels is open.
    /// Only then does it copy the logo, start the viewer's upgrade animation and update the stats
    /// and buttons.
    /// </summary>
    IEnumerator AnimUpgrade(UpgradeType currentUpgradeType)
    {
        yield return new WaitForSeconds(0.2f);
        while (levelPopup.activeSelf)
        {
            yield return null;
        }

        logos1.sprite = logos.sprite;
        upgradeViewer.StartAnimateUpgrade();
        SetButtons();
    }

    /// <summary>
    /// Partial redraw for a stage just bought: stats, cycler and delivery/fit buttons. It never
    /// shows the price group, so it assumes the stage is owned.
    /// </summary>
    void SetButtons()
    {
        // Set stats
        StatGroup diffs = playerCarData.GetDifferenceBetweenUpgrades(
                currentUpgradeType,
                playerCar.GetUsedUpgradeStage(currentUpgradeType),
                currentUpgradeStage
                );
        statDisplay.Set(playerCar.GetCurrentStats(), diffs);

        // Set cycler
        string stageCap = currentUpgradeStage == 0 ? StringManager.Get("upgrade_stage_stock") : string.Format(StringManager.Get("upgrade_stage"), currentUpgradeStage);
        bool isBeingDelivered = playerCar.IsUpgradeBeingDelivered(currentUpgradeType, currentUpgradeStage) &&
                                playerCar.GetMaxOwnedStage(currentUpgradeType, true) == currentUpgradeStage;
        bool showArrow = currentUpgradeStage < 5 &&
                         currentUpgradeStage < playerCar.GetMaxAvailableUpgradeStage(currentUpgradeType) &&
                         !isBeingDelivered;
        stageDisplay.Set(stageCap, playerCarData.upgradable && currentUpgradeStage > 0, showArrow);

        // Set buttons
        priceButtonGroup.SetActive(false);

        if (isBeingDelivered)
        {
            int seconds = playerCar.UpgradeDeliverySeconds(currentUpgradeType, currentUpgradeStage);
            deliveryButtonGroup.SetActive(true);
            deliveryButtonGroup.SetDelivery(currentUpgrade.deliverySkipCost, seconds);
            MonoBehExtensions.Reinvoke(this, Refresh, seconds + 1);
            fitButton.Set(false, false);
        }
        else
        {
            deliveryButtonGroup.SetActive(false);
            fitButton.Set(true, playerCar.GetUsedUpgradeStage(currentUpgradeType) != currentUpgradeStage);
        }
    }

    public void BuyWithCashConfirmed(int price)
    {
    	// If success
        if (PlayerData.TrySpendingCash(price))
        {
            // Marks the stage owned, with false on the cash path and true on the premium path.
            playerCar.SetOwnedUpgradeStage(currentUpgradeType, currentUpgradeStage, false);
            // Stage 5 is the top stage, so there is no next-stage rating to preview in the
            // animation.
            bool maxStage = currentUpgradeStage == 5;
            // Tested after paying, and the price was 0 while this holds. This advances the
            // tutorial's UpgradeBought event.
            if (IsUpgradeFree())
            {
                TutorialManager.Instance.TutorialEventCompleted(TutorialEvent.UpgradeBought);
            }
            if (currentUpgrade.HasDelivery())
            {
                // Parts with a delivery open the delivery window, with SkipDelivery as its skip
                // callback. SetUpgrade then redraws the pane in its delivery state.
                DeliveryWindow.instance.SetDeliveryConfirmation(currentUpgrade.deliveryDelay,
                    currentUpgrade.deliverySkipCost, SkipDelivery);
                DeliveryWindow.instance.SetUpgrade(currentUpgradeType, currentUpgradeStage);
                DeliveryWindow.instance.Show();

                CarManager.Instance.RefreshPendingDeliveries();
                SetUpgrade(currentUpgradeType);
            }
            else
            {
                // The old rating is the one with the currently fitted stage, animated toward the
                // car's rating. Below stage 5 a third value previews the rating with the next
                // stage.
                int oldRating = playerCar.GetRating(currentUpgradeType, playerCar.GetUsedUpgradeStage(currentUpgradeType));

                if (maxStage)
                    statDisplay.SetRatingAnimated(oldRating, playerCar.GetRating());
                else
                    statDisplay.SetRatingAnimated(oldRating, playerCar.GetRating(), playerCar.GetRating(currentUpgradeType, currentUpgradeStage + 1));
                StartCoroutine(AnimUpgrade(currentUpgradeType));
            }
            PlayerData.AddExp(currentUpgrade.xp);
            MenuControl.instance.AwardPendingLevels();

            AchievementManager.Instance.UpgradeCashSpent(price);

            MenuAudio.instance.PlayShopGratification();
            ProfileData.AddUpgradeCashSpent(price);

            // Every successful cash purchase reports UpgradeChanged, then re-evaluates the
            // tutorial hints.
            TutorialManager.Instance.TutorialEventCompleted(TutorialEvent.UpgradeChanged);

            RefreshTutorial();
        }
        else
            PopupManager.CreateInsufficientFundsPopup(CurrencyType.Cash);
    }

    /// <summary>
    /// The premium path has no delivery branch: it always animates the rating and the upgrade. It
    /// also sends an analytics event keyed by tier and stage.
    /// </summary>
    public void BuyWithPremiumConfirmed(int price)
    {
    	// if success
        if (PlayerData.TrySpendingPremium(price))
        {
            playerCar.SetOwnedUpgradeStage(currentUpgradeType, currentUpgradeStage, true);
            bool maxStage = currentUpgradeStage == 5;

            int oldRating = playerCar.GetRating(currentUpgradeType, playerCar.GetUsedUpgradeStage(currentUpgradeType));

            if (maxStage)
                statDisplay.SetRatingAnimated(oldRating, playerCar.GetRating());
            else
                statDisplay.SetRatingAnimated(oldRating, playerCar.GetRating(), playerCar.GetRating(currentUpgradeType, currentUpgradeStage + 1));

            string analyticsUpgradeString = "premium_part";

            Dictionary<string, object> analyticsStageData = new Dictionary<string, object>();
            // The value is "tier_" plus the tier's string form, then "_stage_" plus the viewed
            // stage number.
            analyticsStageData.Add("part_stage", "tier_" + playerCarData.tier + "_stage_" + currentUpgradeStage);

            Analytics.ReportEvent(analyticsUpgradeString, analyticsStageData);

            StartCoroutine(AnimUpgrade(currentUpgradeType));
            PlayerData.AddExp(currentUpgrade.xp);
            MenuControl.instance.AwardPendingLevels();

            MenuAudio.instance.PlayShopGratification();
            ProfileData.AddUpgradePremiumSpent(price);
        }
        else
            PopupManager.CreateInsufficientFundsPopup(CurrencyType.Premium);
    }

    /// <summary>
    /// Charges nothing itself: SkipDeliveryAction spends deliverySkipCost before calling it. It
    /// then completes the delivery and fits the stage straight away.
    /// </summary>
    public void SkipDelivery()
    {
    	string analyticsSkipPartString = "premium_skippart";

        Dictionary<string, object> analyticsStageData = new Dictionary<string, object>();
        analyticsStageData.Add("part_stage", "tier_" + playerCarData.tier + "_stage_" + currentUpgradeStage);

        Analytics.ReportEvent(analyticsSkipPartString, analyticsStageData);

        playerCar.SkipUpgradeDelivery(currentUpgradeType);
        FitAction();
        CarManager.Instance.RefreshPendingDeliveries();
        // SetButtons rather than SetUpgrade, so the viewed stage stays selected after the skip.
        SetButtons();
    }

    void ResetWheelspinAsking()
    {
        askedForWheelspin = false;
    }

    public void PrevUpgradeAction()
    {
        TutorialManager.Instance.TutorialEventCompleted(TutorialEvent.UpgradeChanged);
        // Example: from Tires at index 0, Prev wraps to Body at index 6. From Body, Next wraps
        // back to Tires.
        int currentTypeIndex = Array.IndexOf(upgradeOrder, currentUpgradeType);
        currentTypeIndex--;
        if (currentTypeIndex < 0)
            currentTypeIndex = upgradeOrder.Length - 1;
        SetUpgrade(upgradeOrder[currentTypeIndex]);
    }

    public void NextUpgradeAction()
    {
        TutorialManager.Instance.TutorialEventCompleted(TutorialEvent.UpgradeChanged);
        int currentTypeIndex = Array.IndexOf(upgradeOrder, currentUpgradeType);
        currentTypeIndex++;
        if (currentTypeIndex >= upgradeOrder.Length)
            currentTypeIndex = 0;
        SetUpgrade(upgradeOrder[currentTypeIndex]);
    }

	bool IsUpgradeFree()
	{
        // Free only for Engine while the upgrade tutorial is at Explained or Changed.
        UpgradeTutorialStep step = TutorialManager.Instance.UpgradeStep;
        return currentUpgradeType == UpgradeType.Engine && (step == UpgradeTutorialStep.Changed || step == UpgradeTutorialStep.Explained);
	}

	/// <summary>
	/// Captures the screen for BlurTexture, waits one frame, then runs the cash purchase flow.
	/// </summary>
	IEnumerator TakeScreen()
	{
	    BlurTexture.Instance.TakeScreenShot();
	    yield return null;
	    BuyWithCash();
	}

	void BuyWithCash()
	{
        // If the tire warning opens, its Buy button re-enters through BuyWithCashAction.
        // askedForWheelspin is then true, so this check passes and the confirm popup opens.
        if (!CheckForBuyBlocks(BuyWithCashAction))
        {
            int price = IsUpgradeFree() ? 0 : currentUpgrade.price.Cash;
            // If player can afford upgrade
            if (PlayerData.CanSpendCash(price))
            {
                PopupManager.CreateBuyUpgradePopup(CurrencyType.Cash,
                    price,
                    () => { BuyWithCashConfirmed( price ); }
                );
            }
            // if player cannot afford upgrade
            else
            {
                PopupManager.CreateInsufficientFundsPopup(CurrencyType.Cash);
            }
            // Both price buttons' clicked flags are cleared whichever popup opened, so either
            // button can be pressed again.
            priceButtonGroup.cashButton.clicked = false;
            priceButtonGroup.premiumButton.clicked = false;
        }
	}

	void BuyWithCashAction()
	{
        StartCoroutine("TakeScreen");
	}

    /// <summary>
    /// Premium counterpart of BuyWithCash without the screenshot step. It passes itself as the
    /// warning's confirm action.
    /// </summary>
    void BuyWithPremiumAction()
    {
        if (!CheckForBuyBlocks(BuyWithPremiumAction))
        {
            int price = IsUpgradeFree() ? 0 : currentUpgrade.price.PremiumCurrency;
            // If player can afford upgrade
            if (PlayerData.CanSpendPremium(price))
            {
                PopupManager.CreateBuyUpgradePopup(CurrencyType.Premium,
                    price,
                    () => { BuyWithPremiumConfirmed(price); }
                );
            }
                // if player cannot afford upgrade
            else
            {
                PopupManager.CreateInsufficientFundsPopup(CurrencyType.Premium);
            }
            priceButtonGroup.cashButton.clicked = false;
            priceButtonGroup.premiumButton.clicked = false;
        }
    }

    /// <summary>
    /// For Engine, Intake and Turbo, it warns once when the highest owned stage of that type is
    /// more than one above the highest owned Tires stage. For example, engine 3 and tires 1 gives a
    /// difference of 2, which warns, while tires 2 does not. It returns true while the popup is
    /// open, so the caller stops.
    /// </summary>
    bool CheckForBuyBlocks(Action confirmAction)
    {
        if (!askedForWheelspin)
        {
            if(currentUpgradeType == UpgradeType.Engine ||
                currentUpgradeType == UpgradeType.Intake ||
                currentUpgradeType == UpgradeType.Turbo)
            {   
                if (playerCar.GetMaxOwnedStage(currentUpgradeType, true) - playerCar.GetMaxOwnedStage(UpgradeType.Tires, true) > 1)
                {
                    askedForWheelspin = true;
                    CharacterPopup charPop = PopupManager.GetCleanCharPopup();
                    charPop.Init(null);
                    charPop.SetPic("agent");
                    charPop.SetLabel("popup_are_you_sure");
                    charPop.SetBody("popup_warning_wheelspin");
                    charPop.SetButtons(
                        new PopupButtonParams(
                            PopupButton.Variant.Grey,
                            ResetWheelspinAsking,
                            true,
                            "popup_no"
                        ),
                        new PopupButtonParams(
                            PopupButton.Variant.Orange,
                            confirmAction,
                            true,
                            "popup_buy"
                        ));

                    priceButtonGroup.cashButton.clicked = false;
                    priceButtonGroup.premiumButton.clicked = false;

                    return true;
                }
            }
        }
        return false;
    }

    bool HasCarsForUnlockedTier()
    {
        // True when the player owns at least one car in the clamped unlocked tier.
        return CarManager.Instance.GetPlayerCarCountForTier(RaceManager.Instance.ClampedUnlockedTier) > 0;
    }

    /// <summary>
    /// Fits the viewed stage only if it differs from the fitted one, then animates the rating and
    /// redraws the pane.
    /// </summary>
    void FitAction()
    {
        if (playerCar.GetUsedUpgradeStage(currentUpgradeType) != currentUpgradeStage)
        {
            playerCar.SetUsedUpgradeStage(currentUpgradeType, currentUpgradeStage);
            int oldRating = playerCar.GetRating(currentUpgradeType, playerCar.GetUsedUpgradeStage(currentUpgradeType));
            statDisplay.SetRatingAnimated(oldRating, playerCar.GetRating());
            Refresh();
        }
    }

    void SkipDeliveryAction()
    {
        // Spends the skip cost first and runs SkipDelivery only if the premium payment succeeds.
        if (PlayerData.TrySpendingPremium(currentUpgrade.deliverySkipCost))
        {
            SkipDelivery();
        }
        else
        {
            PopupManager.CreateInsufficientFundsPopup(CurrencyType.Premium);
        }
    }
}
