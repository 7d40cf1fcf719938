/*
 * Runs the car dealer screen, where a list of five tier filters leads to the cars of one tier,
 * each shown with its stats, colours, price and buy, delivery or use controls. The entry points
 * (entry from the main menu, a specific car, manufacturer or tier, or a promotion) set the
 * dealerEnteredFromMain, dealerIsPreset and isSpecialPromo flags, which later decide which car is
 * shown first, how it is priced and whether the pane may hide. ShowFilteredCars fills currentCars,
 * builds the compact list and calls ShowCar, which sets currentCar and currentCarPrice; the buy,
 * skip and use actions read those fields, so ShowCar must run before any of them. Purchases, promo
 * popups and hiding go through coroutines that first wait for BlurTexture to report canGo.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class DealerPane : Pane, ICarChanger {
  public enum State { ChooseFilter, ShowCar };

  /// <summary>
  /// Which group is visible; WillShow restores this state when the pane is reopened from anywhere
  /// but the main menu.
  /// </summary>
  public State currentState;
  public StatDisplayGroup statDisplayGroup;
  public PriceButtonGroup priceButtonGroup;
  public SpecialPriceButtonGroup specialPriceButtonGroup;
  public PriceButton skipDeliveryButton;

  public OptionCycler colorPicker;
  /// <summary>
  /// Palette ids of the shown car's colours, set by LoadColors; currentColorIndex indexes into this
  /// array, and purchases read the id at that index.
  /// </summary>
  private int[] colorIds;
  private int currentColorIndex;

  private CarData[] currentCars;
  /// <summary>
  /// Position of the shown car in currentCars, used for the pagination dots and moved by ChangeCar.
  /// </summary>
  private int currentCarIndex;

  public FilterDisplay filterDisplay;
  public CyclicHorizontalList filterList;

  public GameObject filterGroup;
  public GameObject carGroup;
  /// <summary>
  /// Id of the focused filter or car item; SetState(ChooseFilter) uses it to find the filter
  /// element to focus.
  /// </summary>
  private string currentItemId = "T1";
  /// <summary>
  /// Filter item captured by ShowFilteredCars before currentItemId is replaced by a car id, so
  /// leaving the car view can return to that filter.
  /// </summary>
  private string filterItemId = "T1";
  private CarFilterType currentFilterType;
  private CarData currentCar;
  /// <summary>
  /// Price actually charged, which may differ from currentCar.price after a special or normal promo
  /// discount is applied in ShowCar.
  /// </summary>
  private Price currentCarPrice;

  public DeliveryButtonGroup deliveryGroup;
  public ToggleMenuButton useCarButton;

  public OptionCycler carCycler;
  public CompactList carCompactList;

  CarShowcase Showcase {
    get { return MenuControl.instance.mainShowcase; }
  }

  /// <summary>
  /// True when the pane was opened on a preset car, manufacturer, tier or special promo; it lets
  /// CanHide allow hiding straight from the car view.
  /// </summary>
  bool dealerIsPreset;
  bool dealerEnteredFromMain;

  bool isSpecialPromo;

  public GameObject discountGroup;
  public SpritableTextMeshPro discountDisplay;

  /// <summary>
  /// Counts car switches; with colorChangeCount it moves the buy tutorial hints from car switch to
  /// colour switch to buy.
  /// </summary>
  int carChangeCount;
  int colorChangeCount;
  public GameObject importPic;

  /// <summary>
  /// Guards PrepareToHide so that only one WaitForOneTimePopup coroutine runs at a time.
  /// </summary>
  bool oneTimeOfferShowed;

  /// <summary>
  /// Best normal promo car id, taken in WillShow and cleared when returning to the filter view;
  /// SetForBestPromo does nothing while it is null.
  /// </summary>
  string currentBestNormalPromoCar;

  public GameObject specialStamp;
  public GameObject noImportStamp;

  public GameObject newWarsawLogo;
  public GameObject meluzynaLogo;

  public GameObject rewardGroup;
  public SpriteRenderer rewardBtnUnderlay;

  public CarShowcase showcase;

  public SpritableTextMeshPro tierText;
  public SpritableTextMeshPro boatName;
  public SpriteRenderer[] paginationDots;
  public ShowcaseRotator rotator;
  int carCount = 0;

  public override void Init() {
    base.Init();

    filterList.Init();

    colorPicker.SetChangeAction(ChangeColor);
    // Fills nine swatches from palette entries 0 to 8, so CarManager's colours must hold at least
    // nine entries.
    for (int i = 0; i < 9; i++) {
      colorPicker.SetSpriteColor(i, CarManager.Instance.colors[i].bodyColor);
    }
    colorPicker.Set(true, true);
    carCycler.SetChangeAction(ChangeCar);
    carCycler.Set(true, true);

    priceButtonGroup.Init();

    // The filter list is built only once, on the first Init when the list is still empty.
    if (filterList.Count == 0) {
      CreateFilterList();
    }

    rotator.carChanger = this;

    // Car switching is allowed straight away once the tutorial has passed its switch-car step.
    if(TutorialManager.Instance.Step > Config.State.TUTORIAL__SWITCH_CAR){
      MenuTutorialItems.instance.canChangeCar = true;
    }
  }

  void SetState(State state, string newItemId) {
    // Records the item before switching state, because the ChooseFilter branch focuses the filter
    // element whose itemId matches it.
    currentItemId = newItemId;

    SetState(state);
  }
  void SetState(State state) {
    switch (state) {
      case State.ChooseFilter:
        filterGroup.SetActive(true);
        carGroup.SetActive(false);

        // Returning to the filter view frees assets of the cars browsed, resets the info bar and
        // shows the player's own car again.
        Resources.UnloadUnusedAssets();

        Menu.PlayerInfo.InfoBar.instance.ResetCar();
        Showcase.ShowCurrentPlayerCar();

        filterList.ForceCurrentElement(t => t.GetComponent<ButtonListItem>().itemId == currentItemId, true);

        currentBestNormalPromoCar = null;

        break;
      case State.ShowCar:
        filterGroup.SetActive(false);
        carGroup.SetActive(true);

        // Without a current car there is nothing to redraw, so the car group becomes visible
        // unchanged.
        if (currentCar != null) {
          Refresh();
        }
        break;
    }

    currentState = state;
  }

  public void EnteredFromMain() {
    dealerEnteredFromMain = true;
    dealerIsPreset = false;
    // Entry from the main menu always cancels any special promotion view.
    ClearSpecialPromo();
  }

  public void SetForSpecificCar(string id) {
    SetState(State.ShowCar);
    ShowFilteredCars(CarFilterType.Car, id);

    dealerIsPreset = true;
    dealerEnteredFromMain = false;
    ClearSpecialPromo();
  }

  public void SetForSpecificManufacturer(string id) {
    SetState(State.ShowCar);
    ShowFilteredCars(CarFilterType.Manufacturer, id);

    dealerIsPreset = true;
    dealerEnteredFromMain = false;
    ClearSpecialPromo();
  }

  public void SetForSpecificTier(int tier) {
    SetState(State.ShowCar);
    ShowFilteredCars(CarFilterType.Tier, "T" + tier);

    dealerIsPreset = true;
    dealerEnteredFromMain = false;
    ClearSpecialPromo();
  }

  public void SetForBestPromo() {
    // Used as the OK action of the normal promo popup; opens the tier of the best promo car, and
    // ShowFilteredCars switches to the car view.
    if (currentBestNormalPromoCar != null) {
      CarData car = CarManager.Instance.GetCar(currentBestNormalPromoCar);
      ShowFilteredCars(CarFilterType.Tier, "T" + car.tier);
    }
  }

  public void SetForSpecialPromo() {
    // Set before ShowFilteredCars so that ShowCar prices the car with the special promo discount
    // and hides the normal price buttons.
    isSpecialPromo = true;
    SetState(State.ShowCar);
    ShowFilteredCars(CarFilterType.Car, PromotionManager.Instance.GetCurrentSpecialPromoCar());
    PromotionManager.Instance.ShownPromoCar();
    GameSessionInfo.isViewingPromotion = true;
    dealerIsPreset = true;
    dealerEnteredFromMain = false;
  }

  protected override void WillShow() {
    base.WillShow();

    Showcase.SetForDealer();

    // From the main menu the pane starts at the filter list, and the promo popup appears once:
    // only while promotions were not yet announced, the tutorial is done and a best promo car
    // exists.
    if (dealerEnteredFromMain) {
      SetState(State.ChooseFilter);

      currentBestNormalPromoCar = PromotionManager.Instance.GetBestNormalPromoCar();
      if (!PromotionManager.Instance.NotifiedAboutNormalPromotions
        && TutorialManager.Instance.IsDone() && !string.IsNullOrEmpty(currentBestNormalPromoCar)) {
        ShowNormalPromoPopup();
      }
    } else {
      // We want to return to the state we were in when we left
      SetState(currentState);
    }

    // The car-switch tutorial hint shows only while no car switch has happened yet.
    if (carChangeCount == 0 && TutorialManager.Instance.ShouldBuyCar()) {
      MenuTutorialItems.instance.dealerCarSwitch.SetActive(true);
    }
  }

  protected override void HideFinished() {
    base.HideFinished();
    // Cleared so that a later reopening from another entry point restores the previous state
    // instead of restarting at the filters.
    dealerEnteredFromMain = false;
    Showcase.SetActive(false);
    Menu.PlayerInfo.InfoBar.instance.ResetCar();
    Resources.UnloadUnusedAssets();
  }

  public override void Refresh() {
    // Only the car view has content to redraw; this is also the method scheduled for the end of a
    // delivery.
    if (currentState == State.ShowCar) {
      ShowCar(currentCar);
    }
  }

  void ButtonPressed(ButtonListItem.Type buttonType, string value) {
    string itemId = value;

    // A leading "H" marks a press that only moves focus: "H3" becomes "3" with pressedCurrent set,
    // and the car list is not opened.
    bool pressedCurrent = false;
    if (itemId.StartsWith("H")) {
      itemId = itemId.Substring(1, itemId.Length - 1);
      pressedCurrent = true;
    }

    switch (buttonType) {
      case ButtonListItem.Type.FilterTier:
        ShowFilter(CarFilterType.Tier, itemId);

        //needed to update left guys
        filterList.ForceCurrentElement(t => t.GetComponent<ButtonListItem>().itemId == itemId, false);
        // A plain press on the tier that is already current opens its cars; the first press on
        // another tier only selects it.
        if (itemId == currentItemId && !pressedCurrent) {
          ShowFilteredCars(CarFilterType.Tier, itemId);
        }
        break;
      case ButtonListItem.Type.Car:
        ShowCar(itemId);
        break;
    }

    currentItemId = itemId;
  }

  void ElementChanged(ButtonListItem.Type buttonType, string value) {
    switch (buttonType) {
      case ButtonListItem.Type.FilterTier:
        ShowFilter(CarFilterType.Tier, value);
        break;
      case ButtonListItem.Type.FilterManufacturer:
        ShowFilter(CarFilterType.Manufacturer, value);
        break;
      case ButtonListItem.Type.Car:
        ShowCar(value);
        break;
    }

    currentItemId = value;
  }

  void ShowFilteredCars(CarFilterType filterType, string filterValue) {
    // Tier values carry a one-character prefix that is stripped before the lookup, e.g. "T3"
    // becomes "3".
    string tmpValue=filterValue;
    if(filterType== CarFilterType.Tier){
      tmpValue=tmpValue.Remove(0, 1);
    }
    currentCars = CarManager.Instance.GetCars(filterType, tmpValue, false);

    // GetCars must return at least one car, since both the element at currentCarIndex and element
    // 0 are read below.
    currentCarIndex = 0;
    // The promo car is put first only on a tier browse that began from the main menu.
    if (dealerEnteredFromMain && filterType == CarFilterType.Tier) {
      SwapPromoCarToBeginning(filterValue);
    }

    CreateCarList();
    ShowCar(currentCars[currentCarIndex]);
    // Taken before SetState replaces currentItemId with the first car's id.
    filterItemId = currentItemId;
    // SetState calls Refresh, which shows currentCar again with the state now set to ShowCar.
    SetState(State.ShowCar, currentCars[0].id);
  }

  /// <summary>
  /// Despite the name, only the starting index is moved to the promo car; the array order stays as
  /// it was.
  /// </summary>
  void SwapPromoCarToBeginning(string tierFilter) {
    int? tier = TierIdToTier(tierFilter);
    if (tier.HasValue) {
      string currentPromoCarId = GetNormalPromoCarId(tier.Value);

      if (!string.IsNullOrEmpty(currentPromoCarId)) {
        int promoIndex = Array.FindIndex(currentCars, (CarData car) => {
          return car.id == currentPromoCarId;
        });

        // Index 0 is already the default, and -1 (promo car not in this tier) leaves the index
        // unchanged.
        if (promoIndex > 0) {
          currentCarIndex = promoIndex;
        }
      }
    }
  }

  void ShowFilter(CarFilterType filterType, string filterValue) {
    // Remembered for ChooseCurrentFilterAction, which opens the cars of the filter last shown.
    currentFilterType = filterType;
    filterDisplay.SetFilter(filterType, filterValue);
  }

  void ShowCar(string carId) {
    ShowCar(CarManager.Instance.GetCar(carId));
  }
  void SetPagination(int index){
    // Every dot is reset to white first so that only the dot for index stays dark.
    for (int i = 0; i < paginationDots.Length; i++) {
      paginationDots[i].sprite=MenuSprites.Instance.paginationWhite;
    }
    // Cars past the last dot leave every dot light.
    if (index < paginationDots.Length) {
      paginationDots[index].sprite=MenuSprites.Instance.paginationDark;
    }
  }

  void ShowCar(CarData car) {
    // Tier 1 hides the last pagination dot.
    if(car.tier==1){
      paginationDots[paginationDots.Length-1].gameObject.SetActive(false);
    } else {
      paginationDots[paginationDots.Length-1].gameObject.SetActive(true);
    }

    // Car ids must be numeric, or int.Parse throws; the id modulo 5 picks one of palette entries 0
    // to 4 as the default colour, e.g. id "12" gives 2.
    int colorID = int.Parse(car.id) % 5;
    colorPicker.SetColorUnderlay(CarManager.Instance.colors[colorID].bodyColor);
    colorPicker.currentColorId = colorID;
    SetPagination(currentCarIndex);

    currentCar = car;
    currentCarPrice = car.price;

    statDisplayGroup.SetBoundsForTier(car.tier);
    statDisplayGroup.Set(car.stats);
    statDisplayGroup.SetRating(car.ratingBase);

    rewardGroup.SetActive(false);

    // Drops any refresh scheduled for the previous car's delivery before this car may schedule its
    // own.
    MonoBehExtensions.CancelInvoke(this, Refresh);

    LoadColors(car.colorIds);

    Menu.PlayerInfo.InfoBar.instance.SetCar(car);

    carCompactList.SetItemActive(car.id);
    carCycler.Set(car.displayName, true, true);
    string tierStage=StringManager.Get("upgrade_stage");
    tierText.SetText(string.Format(tierStage,car.tier));
    boatName.SetText(car.displayName);
    bool isCarOwned = CarManager.Instance.IsCarOwned(car.id);

    if (isCarOwned) {
      specialPriceButtonGroup.SetActive(false);
      priceButtonGroup.SetActive(false);
      if (TutorialManager.Instance.Step > Config.State.TUTORIAL__SWITCH_CAR) {
        carCycler.SetActive(true);
      }
      discountGroup.SetActive(false);

      PlayerCar playerCar = CarManager.Instance.GetPlayerCar(car.id);

      // While delivery runs the car cannot be used, and a Refresh is scheduled one second past the
      // remaining time, e.g. 30 seconds gives 31, so the view redraws after delivery.
      if (playerCar.IsBeingDelivered) {
        deliveryGroup.SetActive(true);
        deliveryGroup.SetDelivery(car.deliverySkipCost, playerCar.DeliverySeconds);
        MonoBehExtensions.Invoke(this, Refresh, playerCar.DeliverySeconds + 1);

        useCarButton.Set(false, false);
      }
      else {
        deliveryGroup.SetActive(false);
        // The use button is active only when this car is not already the current player car.
        useCarButton.Set(true, CarManager.Instance.CurrentPlayerCar != playerCar);
      }

      LoadModel(car.id, playerCar.currentColorId, playerCar.GetCurrentDecalId());

      Showcase.SetCurrentCarDecalColorId(playerCar.currentDecalColorId);

      if (car.HasPartGroups()) {
        Showcase.SetCurrentCarPartGroupId(car.id, playerCar.GetCurrentPartGroupId());
      }

      // The player's colour id is mapped to its index in this car's colour list; an id not in the
      // list falls back to index 0.
      currentColorIndex = Array.IndexOf(colorIds, playerCar.currentColorId);
      if (currentColorIndex < 0) {
        currentColorIndex = 0;
      }
      // Replaces the default underlay set at the top of the method with the owned car's colour.
      colorPicker.SetColorUnderlay(CarManager.Instance.colors[playerCar.currentColorId].bodyColor);
    }
    else {
      useCarButton.Set(false, false);
      deliveryGroup.SetActive(false);
      if (isSpecialPromo) {
        priceButtonGroup.SetActive(false);
        specialPriceButtonGroup.SetActive(true);
        carCycler.SetActive(false);
        // Only the premium price is discounted: 200 premium at a 0.25 discount becomes 150, shown
        // as 25 percent, while the cash price stays.
        float discount = PromotionManager.Instance.GetCurrentSpecialPromoDiscount();
        currentCarPrice = new Price(currentCarPrice.Cash, Mathf.RoundToInt((float)car.price.PremiumCurrency * (1f - discount)));
        specialPriceButtonGroup.Set(car.price.PremiumCurrency, currentCarPrice.PremiumCurrency, PromotionManager.Instance.GetCurrentSpecialPromoBonus(),Mathf.RoundToInt(discount*100));
        specialStamp.SetActive(true);
      } else {
        specialPriceButtonGroup.SetActive(false);
        if (TutorialManager.Instance.Step > Config.State.TUTORIAL__SWITCH_CAR) {
          carCycler.SetActive(true);
        }

        // The normal promo applies only to the tier's promo car and not in the player's unlocked
        // tier; it discounts cash only, e.g. 10000 at 0.1 becomes 9000, shown as "-10%".
        if (GetNormalPromoCarId(currentCar.tier) == currentCar.id
          && currentCar.tier != RaceManager.Instance.UnlockedTier) {
          float discount = PromotionManager.Instance.GetNormalPromoDiscount(currentCar.tier, RaceManager.Instance.UnlockedTier);
          currentCarPrice = new Price(Mathf.RoundToInt(currentCarPrice.Cash * (1f - discount)), currentCarPrice.PremiumCurrency);
          discountGroup.SetActive(true);
          discountDisplay.SetText(string.Format("-{0}%", Mathf.RoundToInt(discount * 100).ToString()));
        } else {
          discountGroup.SetActive(false);
        }
        // for reward car(my boat)
        if(car.id=="8"){
          priceButtonGroup.SetActive(false);
          rewardGroup.SetActive(true);
          rewardBtnUnderlay.material.SetFloat("_GrayscaleFactor",1);
        } else {
          rewardGroup.SetActive(false);
          priceButtonGroup.SetActive(true);
          priceButtonGroup.SetPrice(currentCarPrice);
        }

        specialStamp.SetActive(false);
      }

      // Import art is shown when the player already owns a car and this car has a delivery time
      // and a cash price.
      bool importable = CarManager.Instance.GetPlayerCarCount() > 0 && car.deliveryTime > 0 && car.price.HasCashPrice();
      importPic.SetActive(importable);
      noImportStamp.SetActive(importable);
      // Unowned cars use the id-based colour and the first decal, so car.decals must not be empty.
      LoadModel(car.id, colorID, car.decals[0].decalId);
    }
  }

  void CreateFilterList() {
    filterList.Clear();
    // Builds one filter element for each tier from 1 to 5, each reporting presses to
    // ButtonPressed.
    for (int i = 0; i < 5; i++) {
      ButtonListItem carFilter = ButtonListItem.CreateFilter();
      carFilter.SetTier((i + 1).ToString());
      carFilter.SetAction(ButtonPressed);
      carFilter.SetRoller(filterList);
      filterList.AddElement(carFilter.transform);
    }
    filterList.RefreshEnd();
    filterList.MoveBoundsBack();
    filterList.FocusElement(0);
    filterList.ForceCurrentElement(0, false);
    filterList.BalanceList();

    ShowFilter(CarFilterType.Tier, "1");

    // The change callback is attached only after the list is built, focused and balanced.
    filterList.onElementChange = ElementChanged;
  }
  void CreateCarList() {
    List<string> ids = new List<string>();

    foreach (CarData car in currentCars) {
      ids.Add(car.id);
    }

    carCompactList.Create(ids.ToArray());
    // The compact car list is shown only when the filter holds more than one car.
    carCompactList.SetActive(ids.Count>1);
  }

  void LoadModel(string id, int colorId, string decalId) {
    Showcase.ShowCar(id, colorId, decalId);
  }

  void LoadModel(string id) {
    currentColorIndex = 0;
    // Resets to the first colour and decal "1" and applies the default part group when the car has
    // part groups.
    Showcase.ShowCar(id, colorIds[currentColorIndex], "1");
    if (currentCar.HasPartGroups()) {
      Showcase.SetCurrentCarPartGroupId(currentCar.id, currentCar.GetDefaultPartGroupId());
    }
  }

  public void ChangeCar(int change) {
    // Ignored until the tutorial allows car switching.
    if(MenuTutorialItems.instance.canChangeCar){
      currentCarIndex += change;
      // Helper.ClampRepeat is given the bounds 0 and currentCars.Length - 1.
      currentCarIndex = Helper.ClampRepeat(currentCarIndex, 0, currentCars.Length - 1);
      ShowCar(currentCars[currentCarIndex].id);
      carChangeCount++;
      // The first car switch in buy tutorial mode moves the hint from the car switch to the colour
      // switch.
      if (carChangeCount == 1 && TutorialManager.Instance.ShouldBuyCar()) {
        MenuTutorialItems.instance.dealerCarSwitch.SetActive(false);
        MenuTutorialItems.instance.dealerColorSwitch.SetActive(true);
        colorChangeCount = 0;
      }
      // Takes the picker's colour id, set by ShowCar to the car id modulo 5, as the colour index
      // that later purchases use.
      currentColorIndex = colorPicker.currentColorId;
    }
  }

  void LoadColors(int[] colorIds) {
    this.colorIds = colorIds;
    // Each colour id indexes CarManager's colours, so every id must be a valid palette index.
    for (int i = 0; i < colorIds.Length; i++) {
      colorPicker.SetSpriteColor(i, CarManager.Instance.colors[colorIds[i]].bodyColor);
    }
  }

  void ChangeColor(int change) {
    if (colorIds.Length != 0) {
      currentColorIndex = change;
      // The value passed in is treated as an absolute index and wrapped into the nine swatches,
      // or fewer when the car has fewer colour ids.
      currentColorIndex = Helper.ClampRepeat(currentColorIndex, 0, Mathf.Min(colorIds.Length - 1, 8));

      // For an owned car the choice is stored on the player's car as well as shown in the
      // showcase.
      if (CarManager.Instance.IsCarOwned(currentCar.id)) {
        PlayerCar playerCar = CarManager.Instance.GetPlayerCar(currentCar.id);
        playerCar.SetColorId(colorIds[currentColorIndex]);
      }

      Showcase.SetCurrentCarColorId(colorIds[currentColorIndex]);
      
      colorPicker.SetColorUnderlay(CarManager.Instance.colors[colorIds[currentColorIndex]].bodyColor);

      colorChangeCount++;

      // The buy hint appears only on a colour change after at least one car switch, during the buy
      // tutorial.
      if (colorChangeCount == 1 && carChangeCount >= 1 && TutorialManager.Instance.ShouldBuyCar()) {
        MenuTutorialItems.instance.dealerColorSwitch.SetActive(false);
        MenuTutorialItems.instance.dealerBuy.SetActive(true);
        colorChangeCount = 0;
      }
    }
  }

  public override bool CanHide() {
    // Hiding is allowed from the filter list or a preset entry, and never while a special promo is
    // shown.
    return base.CanHide() && (currentState == State.ChooseFilter || dealerIsPreset) && !isSpecialPromo;
  }

  IEnumerator WaitForOneTimePopup() {
    oneTimeOfferShowed = true;
    BlurTexture.Instance.TakeScreenShot();

    // The popup waits until BlurTexture reports canGo after its screenshot.
    while (!BlurTexture.Instance.canGo) {
      yield return null;
    }

    base.PrepareToHide();

    if (isSpecialPromo) {
      // Leaving a special promo asks for confirmation; only "yes" calls ConfirmExitSpecialPromo,
      // so "no" keeps the promo on screen.
      CharacterPopup popup = PopupManager.GetCleanCharPopup();
      popup.Init();
      popup.SetPic("seller");
      popup.SetLabel("popup_boss_hello_label");
      popup.SetBody("popup_one_time");
      popup.SetButtons(
        new PopupButtonParams(PopupButton.Variant.Grey, ConfirmExitSpecialPromo, true, "popup_yes"),
        new PopupButtonParams(PopupButton.Variant.Orange, null, true, "popup_no")
        );
    } else {
      // if we're starting the dealer from scratch, we don't need to return us to the #2 state.
      if (currentState != State.ChooseFilter) {
        SetState(State.ChooseFilter, filterItemId);
      }
    }

    oneTimeOfferShowed = false;
  }

  public override void PrepareToHide() {
    if (!oneTimeOfferShowed) {
      // Started by method name, so renaming the coroutine breaks this call; the flag prevents a
      // second start while one runs.
      StartCoroutine("WaitForOneTimePopup");
    }
  }

  string GetNormalPromoCarId(int tier) {
    // No normal promo car exists until the tutorial is done.
    if (!TutorialManager.Instance.IsDone()) {
      return null;
    }

    return PromotionManager.Instance.GetNormalPromoCar(tier);
  }

  IEnumerator WaitForShowNormalPopup() {
    BlurTexture.Instance.TakeScreenShot();

    while (!BlurTexture.Instance.canGo) {
      yield return null;
    }

    // Marked before the popup opens, so the normal promo popup appears only once even if the
    // player declines it.
    PromotionManager.Instance.NotifiedAboutNormalPromotions = true;

    CharacterPopup popup = PopupManager.GetCleanCharPopup();
    popup.Init();
    popup.SetPic("agent");
    popup.SetLabel("popup_boss_hello_label");
    popup.SetBody("popup_normal_promotion");
    popup.SetButtons(
      new PopupButtonParams(PopupButton.Variant.Grey, null, true, "popup_no_thanks"),
      new PopupButtonParams(PopupButton.Variant.Orange, SetForBestPromo, true, "popup_ok")
      );
  }

  void ShowNormalPromoPopup() {
    StartCoroutine("WaitForShowNormalPopup");
  }

  void ConfirmExitSpecialPromo() {
    ClearSpecialPromo();
    // Reports the ignored car before GoBack leaves the dealer.
    PromotionManager.Instance.SpecialCarIgnored(currentCar);
    MenuControl.instance.GoBack();
  }

  void ClearSpecialPromo() {
    isSpecialPromo = false;
    PromotionManager.Instance.IsViewingSpecialPromo = false;
    GameSessionInfo.isViewingPromotion = false;
  }

  int? TierIdToTier(string id) {
    return Helper.TryParseNullableInt(id.Remove(0, 1));
  }

  void BuyWithCashConfirmed() {
    // Charges currentCarPrice, so a promo discount set in ShowCar is what the player pays.
    if (PlayerData.TrySpendingCash(currentCarPrice.Cash)) {
      bool firstCar = CarManager.Instance.GetPlayerCarCount() == 0;
      CarManager.Instance.BuyCar(currentCar.id, firstCar, colorIds[currentColorIndex], true);

      // The player's first car is not delivered; later cash purchases open the delivery window
      // with a premium skip option.
      if (!firstCar) {
        DeliveryWindow.instance.SetDeliveryConfirmation(currentCar.deliveryTime, currentCar.deliverySkipCost, DeliverySkipConfirmed);
        DeliveryWindow.instance.SetForCar(currentCar);
        DeliveryWindow.instance.Show();
      }else{
        showcase.AnimateBuyBoat();
      }

      FinalizePurchase();

      AchievementManager.Instance.CarCashSpent(currentCarPrice.Cash);
      ProfileData.AddCarCashSpent(currentCarPrice.Cash);
    }
    else {
      PopupManager.CreateInsufficientFundsPopup(CurrencyType.Cash);
    }
  }

  void BuyWithPremiumConfirmed() {
    if (PlayerData.TrySpendingPremium(currentCarPrice.PremiumCurrency)) {
      // Passes true where the cash path passes firstCar, and opens no delivery window.
      CarManager.Instance.BuyCar(currentCar.id, true, colorIds[currentColorIndex], true);

      FinalizePurchase();

      const string eventName = "premium_car";
      var eventAttributes = new Dictionary<string, object> {
        { "prem_car_id", "c" + currentCar.id },
        { "burned_fuel", ProfileData.TotalUsedFuel }
      };
      Analytics.ReportEvent(eventName, eventAttributes);

      ProfileData.AddCarPremiumSpent(currentCarPrice.PremiumCurrency);
      showcase.AnimateBuyBoat();
    }
    else {
      PopupManager.CreateInsufficientFundsPopup(CurrencyType.Premium);
    }
  }

  /// <summary>
  /// Shared purchase ending: experience and level awards, promo bookkeeping, end of any special
  /// promo, the tutorial event and a redraw of the now owned car.
  /// </summary>
  void FinalizePurchase() {
    PlayerData.AddExp(currentCar.xpForBuying);
    MenuControl.instance.AwardPendingLevels();
    PromotionManager.Instance.CarBought(currentCar);
    ClearSpecialPromo();

    if (!TutorialManager.Instance.IsDone()) {
      TutorialManager.Instance.TutorialEventCompleted(TutorialEvent.CarBought);
    }

    Refresh();
  }

  void DeliverySkipConfirmed() {
    // Premium has already been spent by the caller; afterwards the delivered car is made the
    // current car through UseAction.
    CarManager.Instance.GetPlayerCar(currentCar.id).SkipDelivery();

    const string eventName = "premium_skipcar";
    var eventAttributes = new Dictionary<string, object> {
      { "skip_car_id", "c" + currentCar.id },
      { "burned_fuel", ProfileData.TotalUsedFuel }
    };
    Analytics.ReportEvent(eventName, eventAttributes);

    Refresh();
    showcase.AnimateBuyBoat();
    UseAction();
  }

  IEnumerator BuyWithCash() {
    BlurTexture.Instance.TakeScreenShot();

    while (!BlurTexture.Instance.canGo) {
      yield return null;
    }

    // if this is the first session ever and the player has no cars, we can assume that they intended to buy their fist car
    if (GameSessionInfo.IsFirst() && !CarManager.Instance.PlayerHasAnyCars()) {
      const string eventName = "1st_session_firstcar";
      var eventAttributes = new Dictionary<string, object> {
        { "cardealer_buy_clicked", 1 }
      };
      Analytics.AddPendingEvent(eventName, eventAttributes);
    }

    // Checks funds only; the cash is taken in BuyWithCashConfirmed after the popup is confirmed.
    if (PlayerData.CanSpendCash(currentCarPrice.Cash)) {
      PopupManager.CreateBuyCarPopup(CurrencyType.Cash, currentCarPrice.Cash, BuyWithCashConfirmed);
    }
    else {
      PopupManager.CreateInsufficientFundsPopup(CurrencyType.Cash);
    }

    // Clears the button click flags so the buttons respond again after the popup is created.
    priceButtonGroup.cashButton.clicked = false;
    priceButtonGroup.premiumButton.clicked = false;
  }

  void BuyWithCashAction() {
    StartCoroutine("BuyWithCash");
  }

  IEnumerator WaitForBuyWithPremium() {
    BlurTexture.Instance.TakeScreenShot();

    while (!BlurTexture.Instance.canGo) {
      yield return null;
    }

    // Clears all three price button flags, including the special promo button.
    priceButtonGroup.cashButton.clicked = false;
    priceButtonGroup.premiumButton.clicked = false;
    priceButtonGroup.specialButton.clicked= false;

    if (PlayerData.CanSpendPremium(currentCarPrice.PremiumCurrency)) {
      PopupManager.CreateBuyCarPopup(CurrencyType.Premium, currentCarPrice.PremiumCurrency, BuyWithPremiumConfirmed);
    }
    else {
      PopupManager.CreateInsufficientFundsPopup(CurrencyType.Premium);
    }
  }

  void BuyWithPremiumAction() {
    StartCoroutine("WaitForBuyWithPremium");
  }

  void ChooseCurrentFilterAction() {
    // Opens the car list for the last filter type shown and the focused item.
    ShowFilteredCars(currentFilterType, currentItemId);
  }

  void SkipDeliveryAction() {
    if (PlayerData.TrySpendingPremium(currentCar.deliverySkipCost)) {
      DeliverySkipConfirmed();
    } else {
      PopupManager.CreateInsufficientFundsPopup(CurrencyType.Premium);
    }

    // Cleared on success and on failure so the button can be pressed again.
    skipDeliveryButton.clicked = false;
  }

  void UseAction() {
    CarManager.Instance.CurrentPlayerCarId = currentCar.id;

    Refresh();
    // Set after Refresh so the redraw does not overwrite it.
    useCarButton.Set(true, false);
  }
}
