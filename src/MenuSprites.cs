/*
 * Supplies menu sprites, partly from inspector arrays on a prefab instance and partly by loading
 * Resources paths. Instance lazily spawns that prefab under the persistent anchor, and the static
 * getters reach it mainly for errorSprite. Path loads fall back to errorSprite when the asset is
 * missing. The spritesheet searches in LoadFromMultipleSprite and GetDecalIcon return null when no
 * name matches.
 */
using UnityEngine;
using System;

public class MenuSprites : MonoBehaviour
{
    private const string PrefabPath = "MenuSprites";

    private static MenuSprites instance;

    public MenuSprites ()
    {
        
    }

    public static MenuSprites Instance
    {
        get
        {
            if (instance == null)
            {
                Create();
            }
            return instance;
        }
    }

	public static void Create()
	{
		// Recreating destroys any existing copy first, so only one instance is tracked.
		if (instance != null)
		{
			CleanUp();
		}

	    instance = CreationHelper.SpawnLocal<MenuSprites>(PrefabPath, PersistentAnchor.Get());
	}

    public static Sprite GetSprite(string path)
    {
        Sprite sprite = Resources.Load<Sprite>(path);
        // Resources.Load returns null for a missing asset, so that case yields errorSprite,
        // spawning the prefab if needed.
        if (sprite == null)
        {
            sprite = Instance.errorSprite;
        }
        return sprite;
    }

    public static Sprite GetTierSprite(int tierNum)
    {
        // Example: tier 3 loads "Sprites/Tiers/tier_3".
        string msg = "Sprites/Tiers/tier_" + tierNum;
        Sprite sprite = GetSprite(msg);
        return sprite;
    }

    public static Sprite GetTierSprite(string id)
    {
        string msg = "Sprites/Tiers/tier_" + id;
        Sprite sprite = GetSprite(msg);
        return sprite;
    }

    public Sprite GetTierIcon(int tierNum)
    {
        // Tiers are 1-based: tier 1 reads tierIcons[0].
        return tierIcons[tierNum - 1];
    }

    public Sprite GetUpgradeIcon(UpgradeType upgradeType)
    {
        // Indexed by the enum's numeric value, so upgradeIcons must follow UpgradeType's order.
        return upgradeIcons[(int) upgradeType];
    }

    public static Sprite LoadFromMultipleSprite(string path, string name)
    {
        // Loads every sub-sprite stored at the path and returns the first with an exactly matching
        // name, or null.
        Sprite[] sprites = Resources.LoadAll<Sprite>(path);

        for (int i = 0; i < sprites.Length; i++)
        {
            if (sprites[i].name == name)
                return sprites[i];
        }
        return null;
    }

    public static Sprite GetManufacturerSprite(string id)
    {
        return GetSprite("Sprites/Manufacturers/" + id);
    }

    public static Sprite GetUpgradeSprite(UpgradeType upgrade, int stage)
    {
        string spriteString=string.Empty;

        switch (upgrade)
        {
            case UpgradeType.Engine:
                spriteString = "engine_";
                break;
            case UpgradeType.Turbo:
                spriteString = "turbo_";
                break;
            case UpgradeType.Intake:
                // Intake uses the "exhaust_" asset names.
                spriteString = "exhaust_";
                break;
            case UpgradeType.Nitro:
                spriteString = "nitro_";
                break;
            case UpgradeType.Body:
                spriteString = "body_";
                break;
            case UpgradeType.Tires:
                spriteString = "tires_";
                break;
            case UpgradeType.Gearbox:
                spriteString = "gearbox_";
                break;
        }
        // Example: Turbo at stage 2 loads "Sprites/Upgrades/turbo_2"; an unlisted type leaves only
        // the stage number.
        spriteString += (stage);
        return GetSprite("Sprites/Upgrades/" + spriteString);
    }

    public static Sprite GetDecalIcon(string iconName)
    {
        // A null or empty name gets errorSprite, while a name not found in the sheet gets null.
        if (string.IsNullOrEmpty(iconName))
        {
            return Instance.errorSprite;
        }

        Sprite[] sprites = Resources.LoadAll<Sprite>("Sprites/Decals/spritesheet_company_logo");
        for (int i = 0; i < sprites.Length; i++)
        {
            if (sprites[i].name == iconName)
                return sprites[i];
        }
        return null;
    }

    public Sprite GetDistanceSprite(RaceDistance distance)
    {
        if (distance == RaceDistance.Quarter)
        {
            return distanceQuarter;
        }
        else 
        {
            return distanceHalf;
        }
    }

    public Sprite GetDifficultySprite(RaceDifficulty difficulty)
    {
        // Expects four sprites in Easy-to-Impossible order; unlisted values fall back to the Easy
        // sprite.
        switch (difficulty)
        {
            case RaceDifficulty.Easy:
                return difficultySprites[0];
            case RaceDifficulty.Challenging:
                return difficultySprites[1];
            case RaceDifficulty.Difficult:
                return difficultySprites[2];
            case RaceDifficulty.Impossible:
                return difficultySprites[3];
            default:
                return difficultySprites[0];
        }

    }

    public enum CurrencySpriteType
    {
        CashSmall,
        CashBig,
        PremiumWhiteMedium,
        PremiumOrangeSmall,
        PremiumOrangeMedium,
        PremiumOrangeBig,
    }
    


    public Sprite GetCurrencySprite(CurrencySpriteType type)
    {
        // currencySprites needs six entries in CurrencySpriteType order; an undefined value
        // throws.
        switch (type)
        {
            case CurrencySpriteType.CashSmall:
                return currencySprites[0];
            case CurrencySpriteType.CashBig:
                return currencySprites[1];
            case CurrencySpriteType.PremiumWhiteMedium:
                return currencySprites[2];
            case CurrencySpriteType.PremiumOrangeSmall:
                return currencySprites[3];
            case CurrencySpriteType.PremiumOrangeMedium:
                return currencySprites[4];
            case CurrencySpriteType.PremiumOrangeBig:
                return currencySprites[5];
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

	public Sprite GetMapSprite(string id)
	{
		// Empty ids get null; other ids load the "_small" map sprite, with errorSprite as the
		// fallback.
		if (!string.IsNullOrEmpty(id)) 
		{
			return GetSprite("Sprites/Map/" + id + "_small");
		}
		return null;
	}

    public static Sprite GetBigCharacterSprite(string id)
    {
        return null;
    }

    public static Sprite GetCharacterNameSprite(string id)
    {
        if (!string.IsNullOrEmpty(id))
        {
            Sprite[] sprites = Resources.LoadAll<Sprite>("Sprites/spritesheet_name_boss");

            // Matches by name prefix and takes the first hit in sheet order. Unity's bool
            // conversion makes the check below true when nothing matched.
            Sprite nameSprite = Array.Find(sprites, s => s.name.StartsWith(id));
            if (!nameSprite)
            {
                nameSprite = Instance.errorSprite;
            }
            return nameSprite;
        }
        return Instance.errorSprite;
    }

    public Sprite GetIAPSprite(string id)
    {
        // Any id containing "cash" gets the cash sprite; every other id gets the gold one.
        if (id.Contains("cash"))
        {
            return cashSprite;
        }
        else
        {
            return goldSprite;
        }
    }

    public Sprite GetCarSprite(string id)
    {
		return GetSprite("Sprites/Placeholders/car_placeholder");
    }

    public Sprite GetTierLoaderSprite(int tier)
    {
        // Tiers above the array length get errorSprite; tiers are 1-based, so tier 1 gets the
        // first background.
        if (tier > tierLoaderBackgrounds.Length)
        {
            return errorSprite;
        }
        else
        {
            return tierLoaderBackgrounds[tier - 1];
        }
    }

    public static void CleanUp()
	{
		if (instance != null)
		{
			// Destroys the spawned object and clears the reference, so the next Instance access
			// spawns a fresh one.
			GameObject.Destroy(instance.gameObject);
			instance = null;
		}
	}

    private static string GetTag()
    {
    	return "[MenuSprites] ";
    }

    public Sprite cashIcon;
    public Sprite premiumCurrencyIcon;
    public Sprite errorSprite;
    public Sprite arrowUp;
    public Sprite arrowDown;
    public Sprite[] upgradeIcons;

    public Sprite distanceQuarter;
    public Sprite distanceHalf;

    public Sprite[] difficultySprites;

    public Sprite[] currencySprites;

    public Sprite bigCashSprite;
    public Sprite bigPremiumSprite;

    public Sprite checkSprite;

    public Sprite crossSprite;


    public Sprite iconUnlock;
    public Sprite[] tierLoaderBackgrounds;
    public Sprite[] tierIcons;

    public Sprite[] dailyCharacters;

    public Sprite policeBadge;

	public Sprite[] bossesTier01; 
	public Sprite[] bossesTier02; 
	public Sprite[] bossesTier03; 
	public Sprite[] bossesTier04; 
	public Sprite[] bossesTier05; 

    public Sprite[] upgradeLogos;

    public Sprite[] emblemSprites;

    public Sprite cashSprite;
    public Sprite goldSprite;

    public Sprite winer;
    public Sprite loser;

    public Sprite paginationWhite;
    public Sprite paginationDark;


    public Sprite[] starterPackBoatsSprites;


}
