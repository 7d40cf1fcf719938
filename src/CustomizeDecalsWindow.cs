/*
 * Lets the player choose body colour plus either a decal or a part group for the current car,
 * previews each choice on the main showcase and buys or equips it. LoadCurrentPlayerCar reads the
 * car's data, and hasPartGroups then picks which of the two modes every later method follows.
 * Cycler callbacks registered in Init drive the Change methods, which call ShowDecal or
 * ShowPartGroup to update price, bonus and button state. A purchase goes through BuyCurrent, then
 * the WaitForScreenShoot coroutine and a popup, and ends in ConfirmBuy, which spends, unlocks,
 * equips and calls Refresh.
 */
using System;
using System.Collections;
using UnityEngine;

public class CustomizeDecalsWindow : MonoBehaviour
{
    public OptionCycler colorPicker;

    private PlayerCar currentPlayerCar;

    public PriceButtonGroup priceButtons;

    public ToggleMenuButton button;

    public DecalBonusDisplay bonusDisplay;

    public SpritableTextMeshPro companyName;

    private CarDecalData currentDecal;

    /// <summary>
    /// The car's decal list; currentDecalIndex indexes into it in both modes, because Refresh reads
    /// it for the cycler icon.
    /// </summary>
    private CarDecalData[] decals;

    private int currentDecalIndex;

    private int[] colorIds;

    private int currentColorIndex;

    /// <summary>
    /// Holds the number of decal colours, used as the exclusive wrap bound in ChangeDecalColor.
    /// </summary>
    private int maxDecalColorId;

    private int currentDecalColorIndex;

    public CompactList decalCompactList;

    public OptionCycler decalCycler;

    public OptionCycler partGroupCycler;

    private CarPartGroupData[] partGroups;

    private CarPartGroupData currentPartGroup;

    private int currentPartGroupIndex;

    /// <summary>
    /// Set only by LoadPartGroups; true means the window works on part groups instead of decals.
    /// </summary>
    private bool hasPartGroups;

    private CarShowcase Showcase
    {
        get
        {
            return MenuControl.instance.mainShowcase;
        }
    }

    /// <summary>
    /// Must run before the cyclers report changes, since it registers their handlers.
    /// </summary>
    public void Init()
    {
        colorPicker.SetChangeAction(new Action<int>(ChangeColor));
        decalCycler.SetChangeAction(new Action<int>(ChangeDecal));
        partGroupCycler.SetChangeAction(new Action<int>(ChangePartGroup));
    }

    /// <summary>
    /// LoadPartGroups runs after LoadDecals on purpose. Both rebuild decalCompactList, so when the
    /// car has part groups the list ends up showing part-group ids.
    /// </summary>
    public void LoadCurrentPlayerCar()
    {
        priceButtons.Init();
        currentPlayerCar = CarManager.Instance.CurrentPlayerCar;
        LoadColors(currentPlayerCar.Data.colorIds);
        LoadDecals(currentPlayerCar.Data.decals);
        LoadDecalColors(CarManager.Instance.decalColors.Count);
        LoadPartGroups(currentPlayerCar.Data.partGroups);
        for (int i = 0; i < decals.Length; i++)
        {
            decalCycler.SetLogoIcon(i, CarManager.Instance.GetDecal(decals[i].decalId).iconName);
        }
        for (int j = 0; j < colorIds.Length; j++)
        {
            // The sprite colour is looked up by colorIds[j], the car's actual colour id.
            colorPicker.SetSpriteColor(j, CarManager.Instance.GetColor(colorIds[j]).bodyColor);
        }
        colorPicker.Set(true, true);
        if (!hasPartGroups)
        {
            decalCycler.Set(true, true);
            decalCycler.SetActive(true);
            partGroupCycler.SetActive(false);
        }
        else
        {
            partGroupCycler.Set(true, true);
            decalCycler.SetActive(false);
            partGroupCycler.SetActive(true);
        }
        Refresh();
        colorPicker.SetColorUnderlay(CarManager.Instance.CurrentPlayerCar.GetColor().bodyColor);
    }

    /// <summary>
    /// Re-shows the selected item after an equip or purchase, so the price buttons and the use
    /// button reflect the new ownership.
    /// </summary>
    private void Refresh()
    {
        if (hasPartGroups)
        {
            ShowPartGroup(currentPartGroup.id);
        }
        else
        {
            ShowDecal(currentDecal.decalId);
        }
        decalCycler.currentDecalId = CarManager.Instance.GetDecal(decals[currentDecalIndex].decalId).iconName;
        decalCycler.SetDecalIconUnderlay();
    }

    /// <summary>
    /// A car with no current decal is first reset to its default, so the search below matches a
    /// real id. If no entry matches, the index falls back to 0.
    /// </summary>
    public void LoadDecals(CarDecalData[] decals)
    {
        this.decals = decals;
        string currentDecalId = currentPlayerCar.GetCurrentDecalId();
        if (string.IsNullOrEmpty(currentDecalId))
        {
            currentPlayerCar.SetCurrentDecalToDefault();
        }
        currentDecalIndex = Array.FindIndex(decals, (CarDecalData d) => d.decalId == currentPlayerCar.GetCurrentDecalId());
        if (currentDecalIndex < 0)
        {
            currentDecalIndex = 0;
        }
        string[] filteredArray = decals.GetFilteredArray((CarDecalData d) => d.decalId);
        decalCompactList.Create(filteredArray);
        decalCompactList.SetItemActive(filteredArray[currentDecalIndex]);
        // currentDecal is looked up by the car's current decal id, not by
        // decals[currentDecalIndex], though both normally name the same decal.
        currentDecal = CarManager.Instance.GetCarDecal(currentPlayerCar.carId, currentPlayerCar.GetCurrentDecalId());
    }

    /// <summary>
    /// An equipped or owned decal hides the price and enables the use button only when it is not
    /// equipped. An unowned one shows its price and previews with decal colour 0 instead of the
    /// player's decal colour.
    /// </summary>
    public void ShowDecal(string id)
    {
        currentDecal = CarManager.Instance.GetCarDecal(currentPlayerCar.carId, id);
        bool isCurrent = currentPlayerCar.GetCurrentDecalId() == id;
        bool isOwned = currentPlayerCar.IsDecalOwned(id);
        if (isCurrent || isOwned)
        {
            priceButtons.SetActive(false);
            button.Set(true, isCurrent ? false : true);
            Showcase.SetCurrentCarDecalColorId(currentDecalColorIndex);
        }
        else
        {
            priceButtons.SetActive(true);
            priceButtons.SetPrice(currentDecal.price);
            button.Set(false, false);
            Showcase.SetCurrentCarDecalColorId(0);
        }
        if (currentDecal.cashBonus > 0)
        {
            bonusDisplay.SetActive(true);
            bonusDisplay.SetBonus(currentDecal.cashBonus);
            companyName.gameObject.SetActive(true);
            // The company label is the second '_'-separated part of the decal name, e.g. "a_b_c"
            // gives "b".
            string[] nameParts = CarManager.Instance.GetDecal(id).name.Split(new char[1]
            {
                '_'
            });
            companyName.SetText(nameParts[1]);
        }
        else
        {
            bonusDisplay.SetActive(false);
        }
        Showcase.SetCurrentCarDecal(currentDecal.decalId);
        decalCompactList.SetItemActive(id);
        DecalData decal = CarManager.Instance.GetDecal(id);
        decalCycler.Set(MenuSprites.GetDecalIcon(decal.iconName), true, true);
        RefreshTutorial();
    }

    /// <summary>
    /// A current colour not in the car's list falls back to index 0.
    /// </summary>
    private void LoadColors(int[] colorsIds)
    {
        colorIds = colorsIds;
        currentColorIndex = Array.IndexOf(colorIds, currentPlayerCar.currentColorId);
        if (currentColorIndex < 0)
        {
            currentColorIndex = 0;
        }
    }

    private void LoadDecalColors(int count)
    {
        maxDecalColorId = count;
        currentDecalColorIndex = currentPlayerCar.currentDecalColorId;
    }

    /// <summary>
    /// An empty array leaves the window in decal mode. Otherwise a car without a current group is
    /// given its default group and saves it before the index lookup; an unmatched id falls back to
    /// 0.
    /// </summary>
    private void LoadPartGroups(CarPartGroupData[] partGroups)
    {
        if (partGroups.Length > 0)
        {
            string currentUsedPartGroupId = currentPlayerCar.GetCurrentPartGroupId();
            if (string.IsNullOrEmpty(currentUsedPartGroupId))
            {
                currentUsedPartGroupId = currentPlayerCar.GetDefaultPartGroupId();
                currentPlayerCar.SetCurrentPartGroup(currentUsedPartGroupId);
            }
            currentPartGroupIndex = Array.FindIndex(partGroups, (CarPartGroupData pg) => pg.id == currentUsedPartGroupId);
            if (currentPartGroupIndex < 0)
            {
                currentPartGroupIndex = 0;
            }
            this.partGroups = partGroups;
            string[] filteredArray = partGroups.GetFilteredArray((CarPartGroupData pg) => pg.id);
            decalCompactList.Create(filteredArray);
            decalCompactList.SetItemActive(filteredArray[currentPartGroupIndex]);
            currentPartGroup = partGroups[currentPartGroupIndex];
            hasPartGroups = true;
        }
        else
        {
            hasPartGroups = false;
        }
    }

    /// <summary>
    /// The group is taken by currentPartGroupIndex from the car data, while id is only used for
    /// ownership and list highlighting. Callers must keep the index and the id pointing at the same
    /// group.
    /// </summary>
    private void ShowPartGroup(string id)
    {
        currentPartGroup = currentPlayerCar.Data.partGroups[currentPartGroupIndex];
        bool isCurrent = currentPartGroup.id == currentPlayerCar.GetCurrentPartGroupId();
        bool isOwned = currentPlayerCar.IsPartGroupOwned(id);
        if (isCurrent || isOwned)
        {
            priceButtons.SetActive(false);
            button.Set(true, isCurrent ? false : true);
        }
        else
        {
            priceButtons.SetActive(true);
            priceButtons.SetPrice(currentPartGroup.price);
            button.Set(false, false);
        }
        if (currentPartGroup.winReward.Cash > 0)
        {
            bonusDisplay.SetActive(true);
            bonusDisplay.SetBonus(currentPartGroup.winReward.Cash);
        }
        else
        {
            bonusDisplay.SetActive(false);
        }
        partGroupCycler.Set(currentPartGroup.displayName, true, true);
        Showcase.SetCurrentCarPartGroupId(currentPlayerCar.carId, currentPartGroup.id);
        decalCompactList.SetItemActive(id);
    }

    /// <summary>
    /// Here change is the picker's absolute index, not a step. ChangeDecalColor and ChangePartGroup
    /// instead add their argument to the stored index.
    /// </summary>
    private void ChangeColor(int change)
    {
        if (colorIds.Length != 0)
        {
            currentColorIndex = change;
            // Wraps into the nine swatches, or fewer when the car has fewer colour ids.
            currentColorIndex = Helper.ClampRepeat(currentColorIndex, 0, Mathf.Min(colorIds.Length - 1, 8));
            // The chosen colour is applied to the showcase and saved on the car at once, without a
            // purchase.
            Showcase.SetCurrentCarColorId(colorIds[currentColorIndex]);
            currentPlayerCar.SetColorId(colorIds[currentColorIndex]);
            colorPicker.currentColorId = colorIds[currentColorIndex];
            colorPicker.SetColorUnderlay(CarManager.Instance.GetColor(colorIds[currentColorIndex]).bodyColor);
            TutorialManager.Instance.TutorialEventCompleted(TutorialEvent.CustomizeColorChanged);
            RefreshTutorial();
        }
    }

    /// <summary>
    /// Steps the decal colour index by change and wraps it into 0..maxDecalColorId-1. A count of
    /// zero leaves it unchanged.
    /// </summary>
    private void ChangeDecalColor(int change)
    {
        if (maxDecalColorId != 0)
        {
            currentDecalColorIndex += change;
            currentDecalColorIndex = Helper.ClampRepeat(currentDecalColorIndex, 0, maxDecalColorId - 1);
            Showcase.SetCurrentCarDecalColorId(currentDecalColorIndex);
            currentPlayerCar.SetDecalColorId(currentDecalColorIndex);
        }
    }

    /// <summary>
    /// change is an absolute index from the decal cycler. The icon underlay is refreshed even when
    /// the car has no decals.
    /// </summary>
    private void ChangeDecal(int change)
    {
        if (decals.Length != 0)
        {
            currentDecalIndex = change;
            currentDecalIndex = Helper.ClampRepeat(currentDecalIndex, 0, decals.Length - 1);
            ShowDecal(decals[currentDecalIndex].decalId);
            decalCycler.currentDecalId = CarManager.Instance.GetDecal(decals[currentDecalIndex].decalId).iconName;
            TutorialManager.Instance.TutorialEventCompleted(TutorialEvent.CustomizeDecalChanged);
            RefreshTutorial();
        }
        decalCycler.SetDecalIconUnderlay();
    }

    private void ChangePartGroup(int change)
    {
        if (hasPartGroups)
        {
            currentPartGroupIndex += change;
            currentPartGroupIndex = Helper.ClampRepeat(currentPartGroupIndex, 0, partGroups.Length - 1);
            ShowPartGroup(partGroups[currentPartGroupIndex].id);
        }
    }

    /// <summary>
    /// The popup is created only after BlurTexture reports the screenshot ready, waiting one frame
    /// per loop. A shortfall popup names cash when the price has a cash part, otherwise premium.
    /// Both price buttons' clicked flags are cleared afterwards, whichever popup was shown.
    /// </summary>
    private IEnumerator WaitForScreenShoot()
    {
        BlurTexture.Instance.TakeScreenShot();
        while (!BlurTexture.Instance.canGo)
        {
            yield return null;
        }
        if (hasPartGroups)
        {
            if (PlayerData.CanSpendResources(currentPartGroup.price))
            {
                PopupManager.CreateBuyDecalPopup(currentPartGroup.price, ConfirmBuy);
            }
            else
            {
                PopupManager.CreateInsufficientFundsPopup(currentPartGroup.price.HasCashPrice() ? CurrencyType.Cash : CurrencyType.Premium);
            }
        }
        else if (PlayerData.CanSpendResources(currentDecal.price))
        {
            PopupManager.CreateBuyDecalPopup(currentDecal.price, ConfirmBuy);
        }
        else
        {
            PopupManager.CreateInsufficientFundsPopup(currentDecal.price.HasCashPrice() ? CurrencyType.Cash : CurrencyType.Premium);
        }
        priceButtons.cashButton.clicked = false;
        priceButtons.premiumButton.clicked = false;
    }

    private void BuyCurrent()
    {
        // Started by name, so renaming the coroutine breaks buying.
        StartCoroutine("WaitForScreenShoot");
    }

    /// <summary>
    /// Runs from the popup's confirm. Resources are spent only if TrySpendingResources succeeds,
    /// and then the item is unlocked, equipped and redrawn. On failure the shortfall popup appears
    /// instead.
    /// </summary>
    private void ConfirmBuy()
    {
        if (hasPartGroups)
        {
            if (PlayerData.TrySpendingResources(currentPartGroup.price))
            {
                currentPlayerCar.UnlockPartGroup(currentPartGroup.id);
                currentPlayerCar.SetCurrentPartGroup(currentPartGroup.id);
                Refresh();
            }
            else
            {
                PopupManager.CreateInsufficientFundsPopup(currentPartGroup.price.HasCashPrice() ? CurrencyType.Cash : CurrencyType.Premium);
            }
        }
        else if (PlayerData.TrySpendingResources(currentDecal.price))
        {
            // Only decal purchases report a tutorial event; part-group purchases do not.
            TutorialManager.Instance.TutorialEventCompleted(TutorialEvent.CustomizeDecalBought);
            currentPlayerCar.UnlockDecal(currentDecal.decalId);
            currentPlayerCar.SetCurrentDecal(currentDecal.decalId);
            Refresh();
        }
        else
        {
            PopupManager.CreateInsufficientFundsPopup(currentDecal.price.HasCashPrice() ? CurrencyType.Cash : CurrencyType.Premium);
        }
    }

    /// <summary>
    /// Shows the hint for the current customize tutorial step: colour, then decal, then buy and
    /// leave. Outside the tutorial all hints are hidden, and an unknown step throws.
    /// </summary>
    private void RefreshTutorial()
    {
        switch (TutorialManager.Instance.CustomizeStep)
        {
            case CustomizeTutorialStep.NotStarted:
            case CustomizeTutorialStep.Finished:
                MenuTutorialItems.instance.customizeBuy.SetActive(false);
                MenuTutorialItems.instance.customizeLeave.SetActive(false);
                MenuTutorialItems.instance.customizeColor.SetActive(false);
                MenuTutorialItems.instance.customizeDecal.SetActive(false);
                break;
            case CustomizeTutorialStep.Started:
                MenuTutorialItems.instance.customizeColor.SetActive(true);
                break;
            case CustomizeTutorialStep.ChangedColor:
                MenuTutorialItems.instance.customizeColor.SetActive(false);
                MenuTutorialItems.instance.customizeDecal.SetActive(true);
                break;
            case CustomizeTutorialStep.ChangedDecal:
                MenuTutorialItems.instance.customizeDecal.SetActive(false);
                MenuTutorialItems.instance.customizeBuy.SetActive(true);
                MenuTutorialItems.instance.customizeLeave.SetActive(true);
                break;
            default:
                throw new ArgumentOutOfRangeException(TutorialManager.Instance.CustomizeStep.ToString());
        }
    }

    private void UseButtonAction()
    {
        if (hasPartGroups)
        {
            currentPlayerCar.SetCurrentPartGroup(currentPartGroup.id);
        }
        else
        {
            currentPlayerCar.SetCurrentDecal(currentDecal.decalId);
        }
        Refresh();
    }

    /// <summary>
    /// The cash and premium buttons share one path; which currency is spent follows from the price
    /// itself.
    /// </summary>
    private void BuyWithCashAction()
    {
        BuyCurrent();
    }

    private void BuyWithPremiumAction()
    {
        BuyCurrent();
    }

    private string GetTag()
    {
        return "[CustomizeDecalsWindow] ";
    }
}
