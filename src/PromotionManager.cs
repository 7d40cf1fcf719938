/*
 * Keeps the game's car promotions and starter-pack offers in a lazily created singleton whose
 * state is saved as one string under the "Promos" key. Init prepares a history list for each tier
 * 1 to 5 and then loads the save, which may pick fresh promotions and save at once. It also
 * refreshes the pack after every store purchase. Normal promotions give one cash-priced car per
 * tier per local day, rotating without repeats. Special promotions list premium-priced cars the
 * player cannot yet afford, and starter packs keep an active id, a queued id, an end time and a
 * prompt counter.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Text;
using System.Linq;

public class PromotionManager : MonoBehaviour
{
    /// <summary>
    /// Latest normal promo car for tiers 1 to 5, rebuilt by DebugRefresh.
    /// </summary>
    public List<string> debugPreview = new List<string>();

    #region Constants
    /// <summary>
    /// Written under the "version" key; Load does not read it.
    /// </summary>
    private const int SaveVersion = 1;

    private const string PrefsKey = "Promos";
    private const string DatePrefsKey = "PromosDate";
    private const string SpecialPrefsKey = "PromosSpecial";
    private const string UpgradePrefsKey = "PromosUpg";
    private const string BossPrefsKey = "PBC";
    private const string FreeFuelPrefsKey = "FFU";

    private const string StarterPackPrefsKey = "PromosSP";

    /// <summary>
    /// '.' joins ids inside a list and the starter-pack fields, ';' separates tiers in the main
    /// string, and '|' separates key-value pairs. No saved id may contain any of them.
    /// </summary>
    private const char SaveSeparator1 = '.';
    private const char SaveSeparator2 = ';';
    private const char SaveSeperator3 = '|';
    #endregion

    #region Members
    private static PromotionManager instance = null;

    /// <summary>
    /// Candidate special promo car ids in sorted order. GetCurrentSpecialPromoCar picks the current
    /// offer from this list, and the list is rebuilt once its last id is removed.
    /// </summary>
    private List<string> specialPromotions = new List<string>();
    /// <summary>
    /// For each tier 1 to 5, the normal promo cars picked in the current cycle; the last entry is
    /// that tier's current promo car.
    /// </summary>
    private Dictionary<int, List<string>> usedNormalPromotions = new Dictionary<int, List<string>>();
    /// <summary>
    /// GameSessionInfo.winCount when a special promo was last shown; eligibility needs seven more
    /// wins than this.
    /// </summary>
    public int winsAtLastSpecialPromotion = 0;

    /// <summary>
    /// Local time the normal promotions were last chosen; their day ends at the following midnight.
    /// </summary>
    private DateTime normalPromotionStartDate;

    /// <summary>
    /// Set by MarkTierFinished to the finished tier minus one and set to null by MarkBossCarShown;
    /// saved as an empty string when null.
    /// </summary>
    private int? pendingBossCarTier = null;

    public string currentStarterPackId = null;

    public string newStarterPackId = null;

    /// <summary>
    /// Absolute local end time of the active pack, written through SecondsUntilCurrentPackEnd.
    /// </summary>
    public DateTime currentStarterPackEnd;

    /// <summary>
    /// -1 means no prompt is pending. MarkStarterPackPending sets a screen count that
    /// DecrementStarterPackCounter lowers to 0, and RefreshPack only swaps packs at -1.
    /// </summary>
    public int starterPackPromptCounter = -1;

    private bool firstBossRaced;

    /// <summary>
    /// Set by MarkRefreshedPackShown; not part of the save string.
    /// </summary>
    public bool packWasRefreshed = false;
    #endregion

    #region Properties
    public static PromotionManager Instance
    {
        get
        {
            // Unity's bool conversion is also false for a destroyed object, so a destroyed
            // instance is created again.
            if (!instance)
            {
                Create();
            }
            return instance;
        }
    }

    /// <summary>
    /// Set by ShownPromoCar; CarBought only pays the special bonus while this is true.
    /// </summary>
    public bool IsViewingSpecialPromo { get; set; }

    private int SecondsUntilDayEnd
    {
        get
        {
            // Seconds from now to the local midnight that ends the day the normal promotions
            // started. Promotions are chosen again when this is below zero on load.
            return (int)(normalPromotionStartDate.Date.AddDays(1) - DateTime.Now).TotalSeconds;
        }
    }

    public bool NotifiedAboutNormalPromotions { get; set; }

    public bool FreeFuelRefillUsed { get; private set; }

    /// <summary>
    /// Negative once the pack has expired; setting 3600 moves the end to one hour from now.
    /// </summary>
    public int SecondsUntilCurrentPackEnd
    {
        get
        {
            return (int)(currentStarterPackEnd - DateTime.Now).TotalSeconds;
        }
        set
        {
            currentStarterPackEnd = DateTime.Now.AddSeconds(value);
        }
    }
    #endregion

    #region Public Static Methods
    /// <summary>
    /// Init runs Load, which may call Save, so SaveManager must be usable at creation.
    /// </summary>
    public static void Create()
    {
        instance = CreationHelper.SpawnScriptInstance<PromotionManager>(PersistentAnchor.Get());
        instance.Init();
    }
    #endregion

    #region Init
    private void Init()
    {
        // The tier lists must exist before Load, which assigns them and whose fresh picks read
        // them.
        for (int i = 1; i <= 5; ++i)
        {
            usedNormalPromotions.Add(i, new List<string>());
        }

        Load();

        // Any store purchase refreshes the starter pack; the handler ignores its arguments.
        StoreManager.ItemPurchasedEvent += SomePurchaseCompleted;
    }
    #endregion

    #region Normal Promotions
    /// <summary>
    /// Restarts the day, picks a new car for every tier, and saves.
    /// </summary>
    private void ChooseNormalPromotions()
    {
        normalPromotionStartDate = DateTime.Now;
        for (int i = 1; i <= 5; ++i)
        {
            ChooseNormalPromotions(i);
        }
        DebugRefresh();

        Save();
    }

    /// <summary>
    /// Picks a random cash-priced car of the tier not yet used in this cycle and appends it to the
    /// history. With cars A, B and C and history [A, B], only C remains and is picked. Next time
    /// nothing remains, so the history is cleared and all three are candidates again, C included. A
    /// tier with no cash-priced cars gets an empty history and so has no promo car.
    /// </summary>
    private void ChooseNormalPromotions(int tier)
    {
        List<CarData> hardCurrencyCars =
            new List<CarData>(CarManager.Instance.GetCars(car => { return car.tier == tier && car.price.HasCashPrice(); }, true));

        if (hardCurrencyCars.Count == 0)
        {
            usedNormalPromotions[tier].Clear();
            return;
        }

        List<string> carIds = hardCurrencyCars.GetFilteredList(car => { return car.id; });
        List<string> allCarIds = new List<string>(carIds);
        foreach (var id in usedNormalPromotions[tier])
        {
            carIds.Remove(id);
        }
        if (carIds.Count == 0)
        {
            carIds = allCarIds;
            usedNormalPromotions[tier].Clear();
        }

        // Random.Range with int arguments excludes the upper bound, so the index stays inside the
        // list.
        string carId = carIds[UnityEngine.Random.Range(0, carIds.Count)];

        usedNormalPromotions[tier].Add(carId);
    }

    /// <summary>
    /// Searches from one tier above the player's, capped at 5, down to 1, skipping the player's own
    /// tier, and returns the first non-empty pick. Player tier 3 tries 4, then 2, then 1, and gets
    /// null if all are empty.
    /// </summary>
    public string GetBestNormalPromoCar()
    {
        int playerTier = RaceManager.Instance.UnlockedTier;
        string id = null;
        bool foundCar = false;

        int maxTier = Mathf.Min(playerTier + 1, 5);
        for (int i = maxTier; i >= 1 && !foundCar; --i)
        {
            id = GetNormalPromoCar(i);
            if (!string.IsNullOrEmpty(id) && playerTier != i)
            {
                foundCar = true;
            }
        }

        if (foundCar)
        {
            return id;
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Returns the tier's current pick, or the next tier's current pick if the player owns the
    /// tier's one. The replacement is always tier + 1, so the shift is at most one tier, and tier 5
    /// never shifts.
    /// </summary>
    public string GetNormalPromoCar(int tier)
    {
        List<string> toSearchFrom = usedNormalPromotions[tier];
        PlayerCar[] cars = CarManager.Instance.GetPlayerCars();
        for (int j = 0; j < cars.Length; j++)
        {
            if (toSearchFrom.Count > 0 && cars[j].carId == toSearchFrom[toSearchFrom.Count - 1] && tier < 5)
            {
                toSearchFrom = usedNormalPromotions[tier + 1];
            }
        }

        return toSearchFrom.Count > 0 ? toSearchFrom[toSearchFrom.Count - 1] : null;
    }

    /// <summary>
    /// Discount fraction from how far the player's tier is above the car's: player tier 3 and car
    /// tier 1 give delta 2 and 0.33. Negative deltas and deltas above 4 fall back to 0.15, and any
    /// player tier above 5 gets 0.75.
    /// </summary>
    public float GetNormalPromoDiscount(int carTier, int playerTier)
    {
        if (playerTier > 5) { return 0.75f; }
        int delta = playerTier - carTier;
        switch (delta)
        {
            case 0:
                return 0.15f;
            case 1:
                return 0.25f;
            case 2:
                return 0.33f;
            case 3:
                return 0.5f;
            case 4:
                return 0.75f;
            default:
                return 0.15f;
        }
    }

    /// <summary>
    /// Replaces the tier's normal pick if this car was it. For special promos, the bonus cash is
    /// only paid when the bought car is the current offer and the offer is being viewed; any listed
    /// car is removed from the list either way.
    /// </summary>
    public void CarBought(CarData car)
    {
        if (GetNormalPromoCar(car.tier) == car.id)
        {
            ChooseNormalPromotions(car.tier);
            DebugRefresh();
        }

        if (GetCurrentSpecialPromoCar() == car.id)
        {
            if (IsViewingSpecialPromo)
            {
                PlayerData.AddCash(GetCurrentSpecialPromoBonus());
            }
            RemoveSpecialPromotionCar(car.id);
        }
        else if (specialPromotions.Contains(car.id))
        {
            RemoveSpecialPromotionCar(car.id);
        }
        DebugRefresh();
    }
    #endregion

    #region Special Promotions
    /// <summary>
    /// Only the current offer is dropped, so the next call moves on to the next candidate.
    /// </summary>
    public void SpecialCarIgnored(CarData car)
    {
        if (GetCurrentSpecialPromoCar() == car.id)
        {
            RemoveSpecialPromotionCar(car.id);
        }
    }

    public bool HasAnySpecialPromotion()
    {
        return !(GetCurrentSpecialPromoCar() == null);
    }

    /// <summary>
    /// Collects premium-only cars (no cash price) that cost more premium currency than the player
    /// holds, orders them with CompareCarsForSpecialPromos, and saves.
    /// </summary>
    private void ChooseSpecialPromotions()
    {
        List<CarData> softCurrencyCars = new List<CarData>(
            CarManager.Instance.GetCars(
            car =>
            {
                return !car.price.HasCashPrice() && car.price.PremiumCurrency > PlayerData.PremiumCurrency;
            },
            true));
        softCurrencyCars.Sort((c1, c2) =>
        {
            return CompareCarsForSpecialPromos(c1, c2, RaceManager.Instance.ClampedUnlockedTier);
        });

        specialPromotions = softCurrencyCars.GetFilteredList(car => { return car.id; });
        Save();
    }

    /// <summary>
    /// Starts the seven-win wait and marks the offer as being viewed.
    /// </summary>
    public void ShownPromoCar()
    {
        winsAtLastSpecialPromotion = GameSessionInfo.winCount;
        IsViewingSpecialPromo = true;
    }

    /// <summary>
    /// At tier 5 the first candidate is offered; otherwise the first candidate whose tier is at
    /// least the player's, or null if there is none. With player tier 3 and order 1, 2, 4, 3, the
    /// tier-4 car is offered.
    /// </summary>
    public string GetCurrentSpecialPromoCar()
    {
        int playerTier = RaceManager.Instance.ClampedUnlockedTier;

        if (specialPromotions.Count > 0)
        {
            if (playerTier == 5)
            {
                return specialPromotions[0];
            }
            return specialPromotions.Find(cid => { return CarManager.Instance.GetCar(cid).tier >= playerTier; });
        }

        return null;
    }

    public float GetCurrentSpecialPromoDiscount()
    {
        return 0.25f;
    }

    /// <summary>
    /// Cash bonus by clamped tier; any other tier value gives 1000000.
    /// </summary>
    public int GetCurrentSpecialPromoBonus()
    {
        switch (RaceManager.Instance.ClampedUnlockedTier)
        {
            case 1:
                return 37500;
            case 2:
                return 75000;
            case 3:
                return 150000;
            case 4:
                return 225000;
            case 5:
                return 450000;
        }
        return 1000000;
    }

    public void RefreshSpecialPromotions()
    {
        ChooseSpecialPromotions();
    }

    /// <summary>
    /// An emptied list is rebuilt at once, and it may still be empty if the player can afford every
    /// premium car.
    /// </summary>
    public void RemoveSpecialPromotionCar(string id)
    {
        specialPromotions.Remove(id);
        if (specialPromotions.Count == 0)
        {
            RefreshSpecialPromotions();
        }

        Save();
    }

    /// <summary>
    /// Needs at least seven wins since the last shown offer, a connection, and a candidate.
    /// </summary>
    public bool IsEligibleForSpecialPromo()
    {
        return GameSessionInfo.winCount >= winsAtLastSpecialPromotion + 7
            && Device.IsConnected() && this.HasAnySpecialPromotion();
    }

    private void DebugRefresh()
    {
        debugPreview = new List<string>
            {
                GetNormalPromoCar(1),
                GetNormalPromoCar(2),
                GetNormalPromoCar(3),
                GetNormalPromoCar(4),
                GetNormalPromoCar(5),
            };
    }

    /// <summary>
    /// Cars of different tiers sort by ascending tier, except that a car on maxPlayerTier goes
    /// after the other; cars of the same tier get a random order. With maxPlayerTier 3, tiers 3, 1,
    /// 4, 2 sort as 1, 2, 4, 3.
    /// </summary>
    public static int CompareCarsForSpecialPromos(CarData x, CarData y, int maxPlayerTier)
    {
        if (x == null || y == null) { return 0; }
        int tierCompare = x.tier.CompareTo(y.tier);
        if (tierCompare != 0)
        {
            if (x.tier.CompareTo(maxPlayerTier) == 0)
            {//if the one with x is on max tier, return 1 if it's on the same tier as max player
                return 1;
            }
            else if (y.tier.CompareTo(maxPlayerTier) == 0)
            {//or -1
                return -1;
            }
            else
            {
                return tierCompare;
            }
        }

        return UnityEngine.Random.Range(0, 2) == 0 ? -1 : 1;
    }
    #endregion

    #region Boss
    /// <summary>
    /// Stores the tier below the finished one, so finishing tier 2 stores 1. An active pack is
    /// replaced at once. The prompt counter is set after GetNewStarterPack because that call resets
    /// it to -1; then special promos are rebuilt for the new tier.
    /// </summary>
    public void MarkTierFinished(int tier)
    {
        pendingBossCarTier = tier - 1;

        if (this.HasStarterPackActive())
        {
            this.GetNewStarterPack(true, true);
        }
        this.MarkStarterPackPending();

        this.RefreshSpecialPromotions();

        Save();
    }

    public void MarkBossCarShown()
    {
        pendingBossCarTier = null;
        Save();
    }

    public int? PendingBossCarTier
    {
        get
        {
            return pendingBossCarTier;
        }
    }
    #endregion

    #region Free Fuel
    public void MarkFreeFuelUsed()
    {
        FreeFuelRefillUsed = true;
        Save();
    }
    #endregion

    #region Starter Packs
    private void SomePurchaseCompleted(string id, int arg)
    {
        this.RefreshPack();
    }

    /// <summary>
    /// Runs only once per save. MarkStarterPackPending does not save by itself, so this method
    /// saves.
    /// </summary>
    public void FirstBossRaced()
    {
        if (!firstBossRaced)
        {
            MarkStarterPackPending();
            firstBossRaced = true;
            Save();
        }
    }

    /// <summary>
    /// Stops at 0 and leaves -1 untouched, so a cleared counter stays cleared.
    /// </summary>
    public void DecrementStarterPackCounter()
    {
        if (starterPackPromptCounter > 0)
        {
            starterPackPromptCounter--;
            Save();
        }
    }

    /// <summary>
    /// Does not save; callers that need it persisted save afterwards.
    /// </summary>
    public void MarkStarterPackPending(
        int screenCount = 2)
    {
        starterPackPromptCounter = screenCount;
    }

    public void ResetStarterPackCounter()
    {
        starterPackPromptCounter = -1;

        Save();
    }

    public void MarkStarterPackStarted(
        string id,
        int secondsToGo)
    {
        currentStarterPackId = id;
        SecondsUntilCurrentPackEnd = secondsToGo;

        Save();
    }

    public bool HasStarterPackActive()
    {
        return !string.IsNullOrEmpty(currentStarterPackId);
    }

    public bool HasNewStarterPackPending()
    {
        return !string.IsNullOrEmpty(newStarterPackId);
    }

    public void MarkRefreshedPackShown()
    {
        packWasRefreshed = true;
    }

    /// <summary>
    /// Acts only while a pack is active and no prompt is pending. The end time is kept, so a
    /// differing pack is only queued.
    /// </summary>
    public void RefreshPack()
    {
        if (this.HasStarterPackActive()
            && this.starterPackPromptCounter == -1)
        {
            this.GetNewStarterPack(refreshTime: false);
        }
    }

    /// <summary>
    /// Picks the first valid pack in shop-data order, or a fallback by id based on unlimited fuel
    /// when none is valid. With no active pack, or with bypassNew, that pack becomes active with
    /// its own duration and any queued pack is dropped. Otherwise a different pack is queued in
    /// newStarterPackId, and refreshTime restarts the countdown with its duration. The same pack
    /// changes nothing beyond the counter reset.
    /// </summary>
    public void GetNewStarterPack(
        bool refreshTime = false,
        bool bypassNew = false)
    {
        ShopData data = GameData.instance.shopData;
        List<StarterPackData> validStarterPacks = GetValidStarterPacks(data.starterPacks);

        // Having a new pack available means in the meantime we added someone, reset prompt counter.
        this.ResetStarterPackCounter();

        StarterPackData localPack = null;
        if (validStarterPacks.Count == 0)
        {
            // We hit the 'bottom' of the packs => assume universal pack
            if (!PlayerData.UnlimitedFuel)
            {
                localPack = Array.Find(data.starterPacks, sp => sp.id == "starterpack_39");
            }
            else
            {
                localPack = Array.Find(data.starterPacks, sp => sp.id == "starterpack_40");
            }
        }
        else if (validStarterPacks.Count > 1)
        {
            localPack = validStarterPacks[0];
        }
        else
        {
            localPack = validStarterPacks[0];
        }

        if (String.IsNullOrEmpty(currentStarterPackId) || bypassNew)
        {
            // No current have, mark this one as active
            this.MarkStarterPackStarted(localPack.id, localPack.time);
            newStarterPackId = null;
            Save();
        }
        else if (currentStarterPackId != localPack.id)
        {
            // We issue a new pack, but we should only promote it if the active one expires
            if (refreshTime)
            {
                SecondsUntilCurrentPackEnd = localPack.time; // start over since we got a new pack
            }
            newStarterPackId = localPack.id;
            Save();
        }
    }

    /// <summary>
    /// The queued pack becomes active with the end time unchanged; with nothing queued, the active
    /// pack is cleared.
    /// </summary>
    public void MarkNewStarterPackShown()
    {
        currentStarterPackId = newStarterPackId;
        newStarterPackId = null;
        Save();
    }

    /// <summary>
    /// Also sets the end time to now.
    /// </summary>
    public void ClearStarterPack()
    {
        currentStarterPackId = null;
        newStarterPackId = null;
        SecondsUntilCurrentPackEnd = 0;
        Save();
    }

    /// <summary>
    /// A pack qualifies when four checks pass. Its tier must equal the clamped unlocked tier. With
    /// needsCashSpent, total purchases must reach the amount; otherwise they must stay below it.
    /// With needsCarFromCurrentTier, the player must own a car of that tier but not the pack's
    /// carId; without it, the player must own no car of that tier. Its endless-energy flag must
    /// equal the player's unlimited fuel. A pack at or above the player's tier also passes the tier
    /// check when the boss car for its tier is owned.
    /// </summary>
    private List<StarterPackData> GetValidStarterPacks(StarterPackData[] allStarterPacks)
    {
        List<StarterPackData> validPacks = new List<StarterPackData>();

        CarManager carManager = CarManager.Instance;
        // Ownership of the boss car for tiers 1 to 5, indexed by tier minus one.
        bool[] hasBossCars = new bool[]
        {
                carManager.IsCarOwned("71"),
                carManager.IsCarOwned("72"),
                carManager.IsCarOwned("73"),
                carManager.IsCarOwned("74"),
                carManager.IsCarOwned("75"),
        };

        int maxTier = RaceManager.Instance.ClampedUnlockedTier;
        for (int i = 0; i < allStarterPacks.Length; ++i)
        {
            var pack = allStarterPacks[i];
            bool eligibleForPack = pack.tier == maxTier;
            bool spentMoreThanPackLimit = pack.needsCashSpent ? StoreManager.totalPurchasedCost >= pack.needsCashSpentMoreThanAmount : StoreManager.totalPurchasedCost < pack.needsCashSpentMoreThanAmount;
            bool upgradePrecondition = (!pack.needsCarFromCurrentTier) != (CarManager.Instance.GetPlayerCarCountForTier(pack.tier) > 0);
            if (upgradePrecondition && pack.needsCarFromCurrentTier)
            {
                upgradePrecondition = !CarManager.Instance.IsCarOwned(pack.carId);
            }
            // True exactly when the two flags match, both set or both clear.
            bool fuelConditionsMet = !(pack.playerHasEndlessEnergy) ^ PlayerData.UnlimitedFuel;

            // Check for previously unlocked boss cars
            if (upgradePrecondition && pack.tier >= maxTier && hasBossCars[pack.tier - 1])
            {
                eligibleForPack = true;
            }

            if (eligibleForPack && spentMoreThanPackLimit && upgradePrecondition && fuelConditionsMet)
            {
                validPacks.Add(pack);
            }
        }
        return validPacks;
    }

    /// <summary>
    /// Same checks as GetValidStarterPacks, without the boss-car exception.
    /// </summary>
    private bool BestPackPredicate(StarterPackData pack)
    {
        bool eligibleForPack = pack.tier == RaceManager.Instance.ClampedUnlockedTier;
        bool spentMoreThanPackLimit = pack.needsCashSpent ? StoreManager.totalPurchasedCost >= pack.needsCashSpentMoreThanAmount : StoreManager.totalPurchasedCost < pack.needsCashSpentMoreThanAmount;
        bool upgradePrecondition = (!pack.needsCarFromCurrentTier) != (CarManager.Instance.GetPlayerCarCountForTier(pack.tier) > 0);
        if (upgradePrecondition && pack.needsCarFromCurrentTier)
        {
            upgradePrecondition = !CarManager.Instance.IsCarOwned(pack.carId);
        }
        bool fuelConditionsMet = !(pack.playerHasEndlessEnergy) ^ PlayerData.UnlimitedFuel;

        return eligibleForPack && spentMoreThanPackLimit && upgradePrecondition && fuelConditionsMet;
    }
    #endregion

    #region Saving & Reading
    /// <summary>
    /// Tier picks are joined by '.' and tiers by ';', giving "A.B;;C;;" for picks only in tiers 1
    /// and 3, with RemoveLast trimming each trailing separator. Load reads field i as tier i + 1.
    /// </summary>
    private string GetMainSaveString()
    {
        StringBuilder mainString = new StringBuilder();
        foreach (KeyValuePair<int, List<string>> valuePair in usedNormalPromotions)
        {
            if (valuePair.Value.Count > 0)
            {
                foreach (string promoId in valuePair.Value)
                {
                    mainString.Append(promoId).Append(SaveSeparator1);
                }
                mainString.RemoveLast();
            }
            mainString.Append(SaveSeparator2);
        }
        mainString.RemoveLast();

        return mainString.ToString();
    }

    /// <summary>
    /// "0" marks an ended day, which makes the next Load choose new normal promotions.
    /// </summary>
    private string GetDateSaveString()
    {
        if (SecondsUntilDayEnd > 0)
        {
            return normalPromotionStartDate.Ticks.ToString();
        }
        else
        {
            return "0";
        }
    }

    private string GetSpecialSaveString()
    {
        StringBuilder specialString = new StringBuilder();
        foreach (string promoId in specialPromotions)
        {
            specialString.Append(promoId).Append(SaveSeparator1);
        }
        specialString.RemoveLast();

        return specialString.ToString();
    }

    /// <summary>
    /// Five '.'-separated fields: prompt counter, active id, queued id, end ticks ("0" when no pack
    /// is active) and the first-boss flag. Null ids become empty fields.
    /// </summary>
    private string GetStarterPackSaveString()
    {
        return
            this.starterPackPromptCounter
            + SaveSeparator1.ToString()
            + this.currentStarterPackId
            + SaveSeparator1.ToString()
            + this.newStarterPackId
            + SaveSeparator1.ToString()
            + (String.IsNullOrEmpty(currentStarterPackId) ? "0" : currentStarterPackEnd.Ticks.ToString())
            + SaveSeparator1.ToString()
            + this.firstBossRaced.ToBitString();
    }

    /// <summary>
    /// Each section goes under its own key, and all pairs are joined with '|' into one string.
    /// </summary>
    public void Save()
    {
        Dictionary<string, string> pairs = new Dictionary<string, string>()
            {
                {"version", SaveVersion.ToString()},
                {"main", this.GetMainSaveString()},
                {"date", this.GetDateSaveString()},
                {"special", this.GetSpecialSaveString()},
                {"boss", this.PendingBossCarTier.HasValue ? pendingBossCarTier.ToString() : String.Empty},
                {"freefuel", FreeFuelRefillUsed.ToBitString()},
                {"starterpacks", this.GetStarterPackSaveString()}
            };

        SaveManager.Instance.SetString(PrefsKey, pairs.DictionaryToString(SaveSeperator3));
    }

    public void Load()
    {
        Load(SaveManager.Instance.GetString(PrefsKey).ParseStringToDictionary(SaveSeperator3));
    }

    public void Load(Dictionary<string, string> save)
    {
        // An empty save picks both promotion kinds from scratch, and each of those picks saves.
        if (save.Count != 0)
        {
            string stringVal = save.ContainsKey("main") ? save["main"] : string.Empty;
            string[] tiers = stringVal.Split(SaveSeparator2);

            // Fields 0 to 4 are read without a length check, so the main value needs at least five
            // ';'-separated fields. An empty field keeps that tier's current list.
            for (int i = 0; i < 5; ++i)
            {
                if (!string.IsNullOrEmpty(tiers[i]))
                {
                    List<string> carIds = new List<string>(tiers[i].Split(SaveSeparator1));
                    usedNormalPromotions[i + 1] = carIds;
                }
            }

            stringVal = save.ContainsKey("date") ? save["date"] : string.Empty;
            // A missing date or "0" picks new normal promotions; saved ticks are kept unless their
            // day has already ended.
            if (!string.IsNullOrEmpty(stringVal))
            {
                if (stringVal == "0")
                {
                    ChooseNormalPromotions();
                }
                else
                {
                    normalPromotionStartDate = new DateTime(Int64.Parse(stringVal));
                    if (SecondsUntilDayEnd < 0)
                    {
                        ChooseNormalPromotions();
                    }
                }
            }
            else
            {
                ChooseNormalPromotions();
            }
            DebugRefresh();

            stringVal = save.ContainsKey("special") ? save["special"] : string.Empty;
            if (!string.IsNullOrEmpty(stringVal))
            {
                specialPromotions = new List<string>(stringVal.Split(SaveSeparator1));
            }
            else
            {
                ChooseSpecialPromotions();
            }

            stringVal = save.ContainsKey("boss") ? save["boss"] : string.Empty;
            if (!string.IsNullOrEmpty(stringVal))
            {
                pendingBossCarTier = int.Parse(stringVal);
            }

            stringVal = save.ContainsKey("starterpacks") ? save["starterpacks"] : string.Empty;
            if (!string.IsNullOrEmpty(stringVal))
            {
                string[] stringComponents = stringVal.Split(SaveSeparator1);
                starterPackPromptCounter = int.Parse(stringComponents[0]);
                currentStarterPackId = stringComponents[1];
                newStarterPackId = stringComponents[2];
                // "0" was saved when no pack was active, so the end becomes now.
                currentStarterPackEnd = stringComponents[3] == "0"
                    ? DateTime.Now
                    : new DateTime(Int64.Parse(stringComponents[3]));
                firstBossRaced = stringComponents[4] == "1";
            }

            // A missing key or any value other than "1" reads as not used.
            FreeFuelRefillUsed = save.ContainsKey("freefuel") && save["freefuel"] == "1";
        }
        else
        {
            ChooseNormalPromotions();
            ChooseSpecialPromotions();
        }
    }
    #endregion

    #region Pause & Quite
    /// <summary>
    /// For an active pack found in shop data with more than an hour left, schedules a notification
    /// one hour before it ends and sets a widget timer for the full remainder. With 5400 seconds
    /// left, the notification fires in 1800 seconds.
    /// </summary>
    void SetNotifications()
    {
        if (this.HasStarterPackActive())
        {
            StarterPackData details
                = Array.Find(GameData.instance.shopData.starterPacks, sp => sp.id == currentStarterPackId);
            if (details != null)
            {
                if (SecondsUntilCurrentPackEnd - 3600 > 0)
                {
                    Notifications.CreateNotification(
                    "starterpack",
                    DateTime.Now.AddSeconds(SecondsUntilCurrentPackEnd - 3600),
                    String.Format(StringManager.Get("notif_starter_pack_1"),
                        StringManager.Get("starter_pack_label"), details.discountPercent.ToString()),
                    StringManager.Get("notif_starter_pack_2"));
                    GraphicalNotifications.SetTimer("starterpack",
                        StringManager.Get("widget_deals_label"), StringManager.Get("widget_deals_full_label"),
                        SecondsUntilCurrentPackEnd);
                }
            }
        }
    }

    /// <summary>
    /// Unity passes true when the app goes to the background. Notifications are set only then, and
    /// not when the pause event is suppressed.
    /// </summary>
    void OnApplicationPause(bool pause)
    {
        if (Global.PauseEventSuppressed()) { return; }

        if (pause)
        {
            SetNotifications();
        }
    }

    void OnApplicationQuit()
    {
        SetNotifications();
    }
    #endregion

    #region My Methods
    private static string GetTag()
    {
        return "[PromotionManager] ";
    }
    #endregion
}
