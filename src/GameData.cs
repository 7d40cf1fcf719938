/*
 * Holds the game's tuning data as one XML-serialized singleton and rebuilds it from spreadsheet
 * rows. Init loads the instance from a bundled XML asset, spawns viewers on the persistent anchor,
 * then runs Setup, which numbers race tiers and builds the float formats that ParseRawFloat relies
 * on. The Load...FromRaw methods each take a sheet as string[][], skip its header rows, parse
 * cells through ParseRawInt and ParseRawFloat, and replace or patch fields. Car-keyed sheets look
 * cars up in the cars array, so LoadCarsFromRaw must run first and LoadEngine before LoadGears.
 * Race loaders place races through GetOrCreateTier and fit opponent engine multipliers with
 * throwaway GameSimulator instances, and SaveToXML writes the instance back out.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Globalization;

/// <summary>
/// Root of the XML tree read by LoadFromXML and written by SaveToXML. XmlSerializer writes only
/// public members, so the private StringBuilders and format infos never reach the file, and fields
/// marked XmlIgnore keep their initializer values after a load.
/// </summary>
[Serializable]
[XmlRoot("gamedata")]
public class GameData
{
	public CarData[] cars = new CarData[]{new CarData(), new CarData()};
	public Manufacturer[] manufacturers = new Manufacturer[]{new Manufacturer()};
	[XmlArray("raceTiers"), XmlArrayItem("raceTier")]
	public RaceTier[] raceTiers = new RaceTier[]{new RaceTier()};
	public MechanicData mechanic = new MechanicData();

	/// <summary>
	/// Overwritten by LoadShopFromRaw from column 10 of the fuel_time row.
	/// </summary>
	public int fuelRefillSeconds = 360;
	public int customPlateCost = 10;
	public ShopData shopData = new ShopData();
	public OpponentNames opponentNames = new OpponentNames();
	[XmlArrayItem("decal")]
	public DecalData[] decals = new DecalData[]{new DecalData()};
	[XmlIgnore]
	public float[] shiftOffsets = new float[]{-0.009f, -0.009f, -0.01f, -0.012f, -0.015f};
	[XmlIgnore]
	public Car.PowerCompressionVals revPowerCompression = new Car.PowerCompressionVals(450f, 1300f, 1300f);
	[XmlIgnore]
	public Car.PowerCompressionVals racePowerCompression = new Car.PowerCompressionVals(450f, 1300f, 700f);
	/// <summary>
	/// GetLevelData reads this array by player level minus one, clamped to its bounds;
	/// LoadLevelsFromRaw replaces it.
	/// </summary>
	[XmlArrayItem("level")]
	public PlayerLevelData[] levels = new PlayerLevelData[]{new PlayerLevelData(200, 3, true),
	                                                        new PlayerLevelData(500, 3, true),
	                                                        new PlayerLevelData(800, 3, true)};
	public float dailyOpponentPowerFactor = 0.95f;
	public CarColorPreset[] carColors = new CarColorPreset[]{new CarColorPreset(Color.white, Color.gray, Color.white)};
	public Color[] carDecalColors = new Color[]{Color.white};
	[XmlIgnore] public float accelFactorLateStart = 0.61f;
	/// <summary>
	/// LoadDifficulties always rebuilds this with exactly five groups, one per sheet row 2 to 6.
	/// </summary>
	public DifficultyThresholdGroup[] difficultyThresholds = new DifficultyThresholdGroup[]
	{
		new DifficultyThresholdGroup(1000, 500, 250),
		new DifficultyThresholdGroup(1000, 500, 250),
		new DifficultyThresholdGroup(1000, 500, 250),
		new DifficultyThresholdGroup(1000, 500, 250),
		new DifficultyThresholdGroup(1000, 500, 250)
	};
	[XmlIgnore]
	public TutorialData tutorialData = new TutorialData();
	[XmlIgnore]
	public string version = "17_06_1500_\nFinalv4";
	/// <summary>
	/// Debug accumulators: GetTime and GetEngineMult append one line per simulation, the Simulate
	/// methods append one line per sheet row, and ClearDebugSimData empties both at the start of
	/// each such load.
	/// </summary>
	private StringBuilder debugSimMultVals = new StringBuilder();
	private StringBuilder debugSimTimeVals = new StringBuilder();
	[XmlIgnore]
	public bool fixedStep = true;


	/// <summary>
	/// Resources.Load path, given without the file extension as Unity's Resources API expects;
	/// InternalDataFilePath names the same asset as a project-relative file.
	/// </summary>
	const string InternalResourceDataFilePath = "XML/Stats/gamedata";
	const string InternalDataFilePath = "Assets" + "/Resources/XML/Stats/gamedata.xml";

	public static string ExternalDataFilePath
	{
		// Rebuilt on each access from Application.persistentDataPath, the per-user writable
		// folder, inside its own subfolder.
		get { return Application.persistentDataPath + "/Racer4/gamedata.xml"; }
	}
	/// <summary>
	/// Shared instance; null until Init or LoadFromXML runs, and replaced by each LoadFromXML call.
	/// </summary>
	public static GameData instance;


	/// <summary>
	/// Handed to FileManager on every load and save so the XML serializer can handle GearboxUpgrade
	/// objects.
	/// </summary>
	private static readonly Type[] extraSerializationTypes = {typeof(GearboxUpgrade)};

	/// <summary>
	/// Created in Setup: the first uses a comma decimal separator, the second a dot, and
	/// ParseRawFloat tries them in that order.
	/// </summary>
	private NumberFormatInfo floatFormatInfo;
	private NumberFormatInfo altFloatFormatInfo;

	public static void Init()
	{
		// Runs only once; later calls leave the existing instance, viewers and setup untouched.
		if (instance == null)
		{
			LoadFromXML();

			// Both viewers are spawned on PersistentAnchor.Get(), and the data viewer is pointed
			// at the freshly loaded instance.
			CreationHelper.SpawnScriptInstance<GameDataViewer>(PersistentAnchor.Get()).data = instance;
			CreationHelper.SpawnScriptInstance<PlayerCarViewer>(PersistentAnchor.Get());

			// Setup has to follow LoadFromXML because it works on the deserialized tiers and shop
			// data; until it runs, ParseRawFloat has no format infos to use.
			instance.Setup();
		}
	}

	private void Setup()
	{
		// Tiers are numbered from 1, so raceTiers[0] becomes tier 1.
		for ( int i = 0; i < raceTiers.Length; i ++ )
		{
			raceTiers[i].Setup(i+1);
		}
		floatFormatInfo = (NumberFormatInfo)NumberFormatInfo.InvariantInfo.Clone();
		floatFormatInfo.NumberDecimalSeparator = ",";
		
		altFloatFormatInfo = (NumberFormatInfo)NumberFormatInfo.InvariantInfo.Clone();
		altFloatFormatInfo.NumberDecimalSeparator = ".";

		shopData.Setup();
	}

	public void ClearCars()
	{
		// Afterwards every loader that searches cars with Array.Find or Where throws until
		// LoadCarsFromRaw assigns a new array.
		cars = null;
	}
	public void ClearRaces()
	{
		// Leaves one empty tier rather than none, and GetOrCreateTier grows the array from there.
		raceTiers = new RaceTier[]{new RaceTier()};
	}

	public PlayerLevelData GetLevelData(int level)
	{
		// Levels are 1-based: level 1 reads levels[0]. Out-of-range levels clamp, so with three
		// entries level 0 gives levels[0] and level 7 gives levels[2]. An empty array would give
		// index -1 and throw.
		return levels[Mathf.Clamp(level-1, 0, levels.Length-1)];
	}

	/// <summary>
	/// Reads the bundled XML asset into instance; it spawns no viewers and runs no Setup, which
	/// only Init does.
	/// </summary>
	public static void LoadFromXML()
	{	   
		TextAsset ta = Resources.Load<TextAsset>(InternalResourceDataFilePath);
		instance = FileManager.GetFromXMLFile<GameData>(ta, extraSerializationTypes);
		// The TextAsset is unloaded right after deserializing, so only the GameData object stays
		// in memory.
		Resources.UnloadAsset(ta);

		// Each car's own Init runs here, before the static Init spawns viewers and calls Setup.
		foreach (CarData carData in instance.cars)
		{
			carData.Init();
		}
	}

	public static void SaveToXML(bool forceExternal = false)
	{
		forceExternal = true;
		// Saving with nothing loaded writes a default-constructed GameData built from the field
		// initializers above.
		if (instance == null)
		{
			instance = new GameData();
		}

		if (forceExternal)
		{
			// The existing external file is passed to FileManager.BackupFile before it is
			// overwritten.
			FileManager.BackupFile(ExternalDataFilePath);
			FileManager.XMLFileFromObject<GameData>(ExternalDataFilePath, instance, extraSerializationTypes);
		}
		else
		{
			FileManager.XMLFileFromObject<GameData>(InternalDataFilePath, instance, extraSerializationTypes);
		}
	}

	/// <summary>
	/// Rebuilds cars from the car sheet; every other car-keyed loader searches the array this
	/// produces.
	/// </summary>
	public void LoadCarsFromRaw(string[][] rawCarData)
	{
		List<CarData> tempCars = new List<CarData>();


		// Each parsed car is paired with its sheet Order value from column 2 so the sort below can
		// use it without storing it on CarData.
		List<CarWithOrder> orderedCars = new List<CarWithOrder>();
		// Rows 0 and 1 are headers. Rows with no id in column 0 or no model id in column 28 are
		// skipped.
		for (int i = 2; i < rawCarData.Length; i++)
		{
			string[] row = rawCarData[i];
			if (string.IsNullOrEmpty(row[0]) || string.IsNullOrEmpty(row[28]))
			{
				continue;
			}

			CarData carData = new CarData();
			carData.id = row[0];
			carData.tier = this.ParseRawInt(row[1]);
			carData.displayName = row[6];
			carData.price = new Price(this.ParseRawInt(row[7]), this.ParseRawInt(row[8]));
			carData.xpForBuying = this.ParseRawInt(row[9]);
			carData.ratingBase = this.ParseRawInt(row[30]);
			carData.ratingMax = this.ParseRawInt(row[31]);
			carData.deliveryTime = this.ParseRawInt(row[12]);
			carData.deliverySkipCost = this.ParseRawInt(row[13]);
			// Stat columns are every other column from 14 to 20; the last two stats start at 0 and
			// come from upgrades.
			carData.stats = new StatGroup
				(this.ParseRawInt(row[14]),
					this.ParseRawInt(row[16]),
					this.ParseRawInt(row[18]),
					this.ParseRawInt(row[20]),
					0,
					0);

			// Only exact RWD and FWD are recognized; any other text, including an empty cell,
			// becomes AWD.
			if (row[24] == "RWD")
			{
				carData.driveType = DriveType.RWD;
			}
			else if (row[24] == "FWD")
			{
				carData.driveType = DriveType.FWD;
			}
			else
			{
				carData.driveType = DriveType.AWD;
			}


			// Column 23 holds 0 for cars that can be bought; any other value, even an empty cell,
			// makes the car not buyable.
			carData.buyable = (row[23] == "0");
			// An empty manufacturer cell falls back to the id "0".
			carData.manufacturerId = !string.IsNullOrEmpty(row[26]) ? row[26] : "0";
			carData.modelId = string.IsNullOrEmpty(row[28]) ? string.Empty : row[28];
			// A car counts as upgradable unless column 27 is exactly "5;5".
			carData.upgradable = row[27] != "5;5";

			int order = this.ParseRawInt(row[2]);
			tempCars.Add(carData);
			CarWithOrder carWithOrder = new CarWithOrder(carData, order);
			orderedCars.Add(carWithOrder);
		}

		//reorder cars based on tier, and then from the order in the "Order" column 
		orderedCars = orderedCars.OrderBy(carWithOrder => carWithOrder.car.tier).ThenBy(carWithOrder => carWithOrder.order).ToList();

		// OrderBy and ThenBy are stable, so equal tier and order keep sheet order; e.g. tiers 2,
		// 1, 1 with orders 1, 3, 2 come out as tier 1 order 2, tier 1 order 3, tier 2 order 1. The
		// whole cars array is replaced with new CarData objects, so upgrades, decals, parts,
		// colors and engine profiles must be loaded again afterwards.
		cars = orderedCars.GetFilteredList(carWithOrder => carWithOrder.car).ToArray();
	}

	public void LoadManufacturersFromRaw(string[][] rawData)
	{
		manufacturers = new Manufacturer[rawData.Length - 2];
		List<Manufacturer> manufacturersTemp = new List<Manufacturer>();

		// Rows with an empty id are skipped; the name comes from column 2 and the icon from column
		// 5.
		for (int i = 2; i < rawData.Length; i ++)
		{
			string[] row = rawData[i];
			if (string.IsNullOrEmpty(row[0]))
			{
				continue;
			}

			Manufacturer manufacturer = new Manufacturer();
			manufacturer.displayName = row[2];
			manufacturer.id = row[0];
			manufacturer.icon = row[5];
			manufacturersTemp.Add(manufacturer);
		}

		manufacturers = manufacturersTemp.ToArray();
	}

	public void LoadUpgradesFromRaw(string[][] rawUpgradeData)
	{
		for (int j = 2; j < rawUpgradeData.Length; j++)
		{
			// Each row attaches one upgrade level to one car, matched by the car id in column 1;
			// rows for unknown cars are dropped, so cars must already be loaded.
			if (!string.IsNullOrEmpty(rawUpgradeData[j][1]))
			{
				string[] row = rawUpgradeData[j];
				CarData carData = Array.Find(cars, (CarData c) => c.id == row[1]);
				if (carData != null)
				{
					int type = 0;

					// Column 3's upgrade name picks the index into upgradeGroupsRaw, and
					// unrecognized names land in the Engine group.
					type = RawUpgradeTypeToInt(row[3]);
					Upgrade upgrade = new Upgrade();
					upgrade.level = ParseRawInt(row[4]);
					upgrade.description = row[5];
					upgrade.price = new Price(ParseRawInt(row[6]),
						ParseRawInt(row[7]));
					upgrade.deliveryDelay = ParseRawInt(row[8]);
					upgrade.deliverySkipCost = ParseRawInt(row[9]);

					// Columns 14 and 15 are swapped going into StatGroup: column 15 is the fifth
					// argument and column 14 the sixth.
					upgrade.statChange = new StatGroup(
						ParseRawInt(row[10]),
						ParseRawInt(row[11]),
						ParseRawInt(row[12]),
						ParseRawInt(row[13]),
						ParseRawInt(row[15]),
						ParseRawInt(row[14]));

					upgrade.rankModifier = (ParseRawInt(row[18]));
					upgrade.xp = ParseRawInt(row[17]);

					UpgradeGroup upgradeGroup = carData.upgradeGroupsRaw[type];
					// The level number is the array index, so the group grows to level + 1 slots;
					// e.g. a level 3 row on a 2-entry group resizes it to 4, leaving slot 2 null
					// unless another row fills it. Rows with the same car, type and level
					// overwrite each other.
					if (upgradeGroup.upgrades.Length <= upgrade.level)
					{
						Array.Resize<Upgrade>(ref upgradeGroup.upgrades, upgrade.level + 1);
					}

					upgradeGroup.upgrades[upgrade.level] = upgrade;
				}
			}

			//do a check to see all upgrade groups have at least 1 upgrade, otherwise add zeroth upgrade
			foreach (CarData car in cars)
			{
				// Gives every group of every car at least one slot and a non-null slot 0; empty
				// slots above 0 stay null.
				foreach (UpgradeGroup upgradeGroup in car.upgradeGroupsRaw)
				{
					if (upgradeGroup.upgrades.Length == 0)
					{
						Array.Resize<Upgrade>(ref upgradeGroup.upgrades, 1);
					}

					if (upgradeGroup.upgrades[0] == null)
					{
						upgradeGroup.upgrades[0] = new Upgrade();
					}
				}
			}
		}
	}

	public void LoadDecalsFromRaw(string[][] rawData)
	{
		List<DecalData> decalsList = new List<DecalData>();
		// Replaces all decals; rows with an empty id are skipped.
		for (int k = 2; k < rawData.Length; k++)
		{
			string[] row = rawData[k];
			if (string.IsNullOrEmpty(row[0]))
			{
				continue;
			}

			DecalData decalData = new DecalData();
			decalData.id = row[0];
			decalData.name = row[1];
			decalData.textureName = row[2];
			decalData.iconName = row[3];
			decalsList.Add(decalData);
		}

		decals = decalsList.ToArray();
	}

	public void LoadDecalConnectionsFromRaw(string[][] rawData)
	{
		// No blank-row check here: every row after the headers builds a CarDecalData, and only a
		// car id with no match drops it.
		for (int i = 2; i < rawData.Length; i ++)
		{
			string[] row = rawData[i];

			CarDecalData carDecalData = new CarDecalData();
			carDecalData.decalId = row[3];

			// Column 2 is a 1-based slot: "3" gives index 2. An empty or non-numeric cell parses
			// to 0, becomes -1 and is clamped to slot 0.
			int order = ParseRawInt(row[2]) - 1;

			if (order < 0)
			{
				order = 0;
			}

			carDecalData.price = new Price(
				ParseRawInt(row[5]), 
				ParseRawInt(row[6]));
			carDecalData.cashBonus = ParseRawInt(row[7]);

			CarData carData = Array.Find(cars, (CarData c) => c.id == row[1]);
			if (carData != null)
			{
				// The car's decal array grows to fit, e.g. index 4 on a 2-entry array resizes it
				// to 5 with slots 2 and 3 null; a later row for the same slot overwrites.
				if (order >= carData.decals.Length)
				{
					Array.Resize(ref carData.decals, order + 1);
				}

				carData.decals[order] = carDecalData;
			}
		}
	}

	public void LoadPartGroupsFrowRaw(string[][] rawData)
	{
		for (int i = 2; i < rawData.Length; i ++)
		{
			string[] row = rawData[i];
			if (string.IsNullOrEmpty(row[0]))
			{
				continue;
			}

			string modelId = row[1];

			// Parts are matched by modelId in column 1, not car id, and only the first car with
			// that model receives the group.
			CarData carData = cars.Where(c => c.modelId == modelId).FirstOrDefault();
			if (carData != null)
			{
				CarPartGroupData carPartData = new CarPartGroupData();
				carPartData.id = row[0];
				carPartData.path = row[2];
				carPartData.price = new Price(ParseRawInt(row[3]),
					ParseRawInt(row[4]));
				// Only the first Reward component comes from the sheet, column 5; the other two
				// are 0.
				carPartData.winReward = new Reward(ParseRawInt(row[5]),
					0,
					0);

				carPartData.displayName = row[6];

				// The array is copied into a list, extended by one and copied back for each row,
				// so parts keep sheet order.
				List<CarPartGroupData> partGroupsList = new List<CarPartGroupData>(carData.partGroups);
				partGroupsList.Add(carPartData);
				carData.partGroups = partGroupsList.ToArray();
			}
		}
	}

	public void LoadColorsFromRaw(string[][] rawData)
	{
		List<CarColorPreset> carColorsList = new List<CarColorPreset>();

		for (int i = 2; i < rawData.Length; i ++)
		{
			string[] row = rawData[i];

			// A preset needs non-empty columns 0 and 1; columns 2 and 3 are converted as they are.
			if (!string.IsNullOrEmpty(row[0]) && !string.IsNullOrEmpty(row[1]))
			{
				carColorsList.Add(new CarColorPreset(
					FormatHelper.HexToColor(row[1]), 
					FormatHelper.HexToColor(row[2]), 
					FormatHelper.HexToColor(row[3])));
			}
		}

		carColors = carColorsList.ToArray();

		List<Color> carDecalColorsList = new List<Color>();

		// A second pass over the same rows reads decal colors from column 6 whenever columns 5 and
		// 6 are both filled, independently of whether the row produced a preset.
		for (int i = 2; i < rawData.Length; i++)
		{
			string[] row = rawData[i];

			if (!string.IsNullOrEmpty(row[5]) && !string.IsNullOrEmpty(row[6]))
			{
				carDecalColorsList.Add(FormatHelper.HexToColor(row[6]));
			}
		}

		carDecalColors = carDecalColorsList.ToArray();
	}

	public void LoadColorConnectionsFromRaw(string[][] rawData)
	{
		// Only the car id in column 0 is read, and duplicate ids collapse into one key.
		Dictionary<string, List<int>> allColorIdsPerCarId = new Dictionary<string, List<int>>();

		for (int i = 2; i < rawData.Length; i ++)
		{
			string[] row = rawData[i];
			if (!string.IsNullOrEmpty(row[0]) && !allColorIdsPerCarId.ContainsKey(row[0]))
			{
				allColorIdsPerCarId.Add(row[0], new List<int>());
			}
		}

		foreach (KeyValuePair<string, List<int>> pair in allColorIdsPerCarId)
		{
			// Every list starts empty, so each listed car ends up with all 27 color ids, 0 through
			// 26, in order.
			for (int i = 0; i < 27; i++)
			{
				if (!pair.Value.Contains(i))
				{
					pair.Value.Add(i);
				}
			}
		}

		foreach (KeyValuePair<string, List<int>> pair in allColorIdsPerCarId)
		{
			// Ids with no matching car are ignored; cars absent from the sheet keep their existing
			// colorIds.
			CarData car = Array.Find(cars, (CarData c) => c.id == pair.Key);
			if (car != null)
			{
				car.colorIds = pair.Value.ToArray();
			}
		}

	}

	/// <summary>
	/// Builds one engine profile per row with per-gear speed bands; needs LoadCarsFromRaw first,
	/// and LoadGears later refines what it builds.
	/// </summary>
	public void LoadEngine(string[][] rawData)
	{

		for (int i = 2; i < rawData.Length; i ++)
		{
			string[] row = rawData[i];
			if (string.IsNullOrEmpty(row[0]) )
			{
				continue;
			}

			string carId = row[1];
			// Column 2 is the profile number: "1" maps to upgrade level 0 and profile index 0; any
			// other value maps to level 4 and to its own value minus one, so "2" fills profile
			// index 1.
			int upgradeLevel = row[2] == "1" ? 0 : 4;
			int engineProfileRealIndex = ParseRawInt(row[2]) - 1;

			EngineProfile engineProfile = new EngineProfile();
			engineProfile.upgradeLevel = upgradeLevel;

			List<EngineProfile.GearData> gearData = new List<EngineProfile.GearData>();

			// Columns 3 to 9 hold up to seven gear top speeds; empty cells are skipped, but the
			// gear number still comes from the column position.
			for (int j = 3; j <= 9; j++)
			{
				string rawGearProperty = row[j];
				if (!string.IsNullOrEmpty(rawGearProperty))
				{
					// A "+" marks an overdrive gear, which adds 5 to the parsed speed: "120+"
					// becomes 125.
					bool isGearOverDrive = rawGearProperty.Contains("+");
					rawGearProperty = rawGearProperty.Replace("+", string.Empty);
					int gearSpeed = ParseRawInt(rawGearProperty) + (isGearOverDrive ? 5 : 0);
	
					EngineProfile.GearData gear = new EngineProfile.GearData();
					gear.maxSpeed = gearSpeed;
					// Each gear starts at half of the previous entry's top speed; the first starts
					// at 0.
					if (gearData.Count > 0)
					{
						EngineProfile.GearData lastGear = gearData[gearData.Count - 1];
						gear.minSpeed = (lastGear.maxSpeed * 0.5f);
					}
					else
					{
						gear.minSpeed = 0f;
					}
					gear.gear = j - 3;
					// Shift points sit at fixed fractions between min and max speed. With min 40
					// and max 125, a span of 85: over 109.7, perfect 103.75, good 103.665, early
					// 65.5. LoadGears may replace these with RPM-based fractions.
					gear.overSpeed = Mathf.Lerp(gear.minSpeed, gear.maxSpeed, 0.82f);
					gear.perfectSpeed = Mathf.Lerp(gear.minSpeed, gear.maxSpeed, 0.75f);
					gear.goodSpeed = Mathf.Lerp(gear.minSpeed, gear.maxSpeed, 0.749f);
					gear.earlySpeed = Mathf.Lerp(gear.minSpeed, gear.maxSpeed, 0.3f);

					// Default RPM range that LoadGears overwrites per gear.
					gear.minRPM = 1000;
					gear.maxRPM = 8000;

					gearData.Add(gear);

					// The column 3 gear is added twice, so array index 1 is built from index 0 and
					// each later column sits one index above its gear number; LoadGears addresses
					// gears by this array index.
					if (j == 3)
					{
						gearData.Add(new EngineProfile.GearData(gear));
					}
				} 
			}

			engineProfile.gearData = gearData.ToArray();

			CarData carData = Array.Find(this.cars, (CarData c) => c.id == carId);
			if (carData != null)
			{
				// Rows for unknown car ids are dropped; the car's engineProfiles array must
				// already have room for this index.
				carData.engineProfiles[engineProfileRealIndex] = engineProfile;
			}
		}
	}

	public void LoadGears(string[][] rawData)
	{
		for (int i = 2; i < rawData.Length; i ++)
		{
			string[] row = rawData[i];

			// A row needs both a row id in column 0 and a car id in column 1; unknown cars are
			// skipped.
			if (!string.IsNullOrEmpty(row[0]) && !string.IsNullOrEmpty(row[1]))
			{
				string carId = row[1];
				CarData carData = Array.Find(cars, (CarData c)=>c.id == carId);
				if (carData == null)
				{
					continue;
				}

				// Column 2 is a 0-based index into gearData, which counts the duplicated first
				// gear added by LoadEngine.
				int gearIndex = ParseRawInt(row[2]);
				int optMin = ParseRawInt(row[3]);
				int earlyShift = ParseRawInt(row[4]);
				int perfectShift = ParseRawInt(row[5]);
				int minRpm = ParseRawInt(row[6]);
				int maxRpm = ParseRawInt(row[7]);

				// The same gear settings go to both engine profiles, indices 0 and 1, so
				// LoadEngine must have filled both; gear indices past a profile's count are
				// skipped.
				for (int j = 0; j < 2; j++)
				{
					EngineProfile engineProfile = carData.engineProfiles[j];
					if (gearIndex < engineProfile.GearCount)
					{
						EngineProfile.GearData gear = engineProfile.gearData[gearIndex];
						gear.minRPM = optMin;
						gear.maxRPM = maxRpm;
						// Shift speeds are rescaled by fractions of maxRpm. With maxRpm 8000:
						// minRpm 6560 gives 0.82 for over, perfectShift 6000 gives 0.75 for
						// perfect and 5999/8000 for good, earlyShift 2400 gives 0.3. The stored
						// minRPM comes from column 3, while over uses column 6.
						gear.overSpeed = Mathf.Lerp(gear.minSpeed, gear.maxSpeed, (float)minRpm / maxRpm);
						gear.perfectSpeed = Mathf.Lerp(gear.minSpeed, gear.maxSpeed, (float)perfectShift / maxRpm);
						gear.goodSpeed = Mathf.Lerp(gear.minSpeed, gear.maxSpeed, (float)(perfectShift-1) / maxRpm);
						gear.earlySpeed = Mathf.Lerp(gear.minSpeed, gear.maxSpeed, (float)earlyShift / maxRpm);
					}
				}
			}
		}
	}

	public void LoadInfluenceRacesFromRaw(string[][] rawData)
	{
		// Starts a fresh debug log for this sheet's simulations.
		ClearDebugSimData();

		for (int i = 2; i < rawData.Length; i ++)
		{
			string[] row = rawData[i];
			//check for empty rows
			if (string.IsNullOrEmpty(row[0]))
			{
				// The first row with an empty id ends the whole sheet, unlike loaders that skip
				// blank rows, so races below a gap are never read.
				break;
			}

			InfluenceRaceData race = new InfluenceRaceData();
			// Tier and step are 1-based in the sheet and stored 0-based.
			int tier = ParseRawInt(row[1]) - 1;
			int step = ParseRawInt(row[2]) - 1;
			race.distance = ParseRaceDistance(row[4]);
			race.allowedTiers = row[6];
			race.step = step;
			race.winReward = new Reward(ParseRawInt(row[14]), 0, ParseRawInt(row[15]));
			race.loseReward = new Reward(ParseRawInt(row[7]), 0, ParseRawInt(row[8]));
			race.idealShiftCashBonus = ParseRawInt(row[23]);
			race.idealStartCashBonus = ParseRawInt(row[20]);
			// Column 30 is a time in seconds, possibly with a comma decimal, turned into whole
			// milliseconds: "12,5" gives 12500.
			race.targetTime = Mathf.RoundToInt(ParseRawFloat(row[30]) * 1000F);
			Opponent opponent = new Opponent();
			CarParams opponent_carParams = RawToCarParams(
				row[12],
				row[39], 
				row[40], 
				row[41]);
			opponent.rating = ParseRawInt(row[27]);
			opponent.name = row[10];
			opponent.baseEngineMultiplier = ParseRawInt(row[29]) / 100f;
			// An empty column 28 passes null, so GetUpgradesUnderRating gets no override; a filled
			// cell passes its number, or 0 if it cannot be parsed.
			int? overrideTo5 = !string.IsNullOrEmpty(row[28]) ? ParseRawInt(row[28]) : (int?)null;
			opponent_carParams.SetUpgrades(CarManager.Instance.GetUpgradesUnderRating(opponent_carParams.id,
				opponent.rating,
				overrideTo5));

			//get the opponents time and the engine mult to complete the race within target
			opponent.carParams = opponent_carParams;
			// The sheet multiplier set above is replaced by one GameSimulator fits against
			// targetTime. The fit always uses quarter distance, whatever race.distance holds.
			opponent.baseEngineMultiplier = GetEngineMult(opponent_carParams, RaceDistance.Quarter,
				opponent.rating,
				race.targetTime);
			race.opponent = opponent;
			RaceTier raceTier = GetOrCreateTier(tier);
			InfluenceRaceData[] races = raceTier.influenceRaceGroup.races;
			// The tier's race array grows to step + 1 when needed; e.g. step 4 on 2 races resizes
			// it to 5, leaving slots 2 and 3 null until their rows arrive. Duplicate steps
			// overwrite.
			if (races.Length <= step)
			{
				Array.Resize(ref races, step + 1);
			}
			races[step] = race;
			// Assigned back because Array.Resize creates a new array that the group would not
			// otherwise see.
			raceTier.influenceRaceGroup.races = races;
		}

		PrintDebugSimData();
	}

	public void LoadDailyRacesFromRaw(string[][] rawData)
	{
		for (int i = 2; i < rawData.Length; i ++)
		{
			string[] row = rawData[i];

			// No blank-row check: every row after the headers becomes a daily race.
			DailyRaceData dailyRace = new DailyRaceData();
			int step = 0; //daily races only have 1 tier
			// Day is 1-based and stored at index day - 1; all daily races go into tier index 0.
			int day = ParseRawInt(row[1]);
			dailyRace.distance = ParseRaceDistance(row[3]);
			dailyRace.allowedTiers = null;
			dailyRace.day = day;
			dailyRace.cooldownSeconds = ParseRawInt(row[13]);
			dailyRace.winReward = new Reward(ParseRawInt(row[8]), 
				ParseRawInt(row[9]),
				ParseRawInt(row[11]));
			dailyRace.loseReward = new Reward(ParseRawInt(row[10]), 0,
				ParseRawInt(row[12]));
			dailyRace.idealStartCashBonus = ParseRawInt(row[18]);
			dailyRace.idealShiftCashBonus = ParseRawInt(row[21]);
			dailyRace.carModelOverride = row[24];
			dailyRace.carNameOverride = row[25];
			dailyRace.mapTierOverride = 4; //it will always show in tier 4 on the maps
			dailyRace.criminalPicIndex = ParseRawInt(row[26]) - 1;

			Opponent opponent = new Opponent();
			CarParams opponent_carParams = RawToCarParams(
				row[5],
				row[28],
				row[29],
				row[30]);
			// Daily opponents always get 5 in all seven upgrade slots, their rating is read back
			// from the car params rather than the sheet, and no engine multiplier fit is run.
			opponent_carParams.SetUpgrades(new UpgradeVals(5, 5,5,5,5,5,5));
			opponent.rating = opponent_carParams.Rating;
			opponent.name = row[7];
			opponent.baseEngineMultiplier = ParseRawInt(row[23]) / 100F;
			opponent.carParams = opponent_carParams;
			dailyRace.opponent = opponent;
			RaceTier raceTier = GetOrCreateTier(step);
			DailyRaceData[] races = raceTier.dailyRaceGroup.races;
			// Grows to exactly day entries when day is at or past the array length; e.g. day 3
			// with 1 race resizes it to 3 and fills index 2.
			if (races.Length <= day)
			{
				Array.Resize(ref races, day);
			}

			races[day - 1] = dailyRace;
			raceTier.dailyRaceGroup.races = races;
		}
	}

	public void LoadModifiedFromRaw(string[][] rawData)
	{
		ClearDebugSimData();

		for (int i = 2; i < rawData.Length; i++)
		{
			string[] row = rawData[i];
			if (string.IsNullOrEmpty(row[0]))
			{
				// As with influence races, the first empty id stops the sheet.
				break;
			}

			ModifiedRaceData race = new ModifiedRaceData();
			int tier = ParseRawInt(row[1]) - 1;
			int step = ParseRawInt(row[2])- 1;
			race.distance = ParseRaceDistance(row[4]);
			race.allowedTiers = row[6];
			race.step = step;
			race.winReward = new Reward(ParseRawInt(row[7]), 0, ParseRawInt(row[9]));
			race.loseReward = new Reward(ParseRawInt(row[8]), 0, ParseRawInt(row[10]));
			race.idealShiftCashBonus = ParseRawInt(row[31]);
			race.idealStartCashBonus = ParseRawInt(row[28]);
			// Step 0 of each tier is shown on map tier 6.
			if (step == 0)
			{
				race.mapTierOverride = 6;
			}
			Opponent opponent = new Opponent();
			opponent.name = row[12];

			CarParams opponent_carParams = RawToCarParams(row[13],
				row[47], 
				row[48],
				row[49]);
			opponent.rating = ParseRawInt(row[33]);
			opponent.baseEngineMultiplier = ParseRawInt(row[35]) / 100F;
			int? overrideTo5 = !string.IsNullOrEmpty(row[36]) ? ParseRawInt(row[36]) : (int?)null;
			opponent_carParams.SetUpgrades(CarManager.Instance.GetUpgradesUnderRating(
				opponent_carParams.id,
				opponent.rating,
				overrideTo5));

			// Column 37 is used directly as the integer target, without the seconds conversion
			// done for influence races.
			race.targetTime = ParseRawInt(row[37]);
			opponent.baseEngineMultiplier = GetEngineMult(opponent_carParams, RaceDistance.Quarter,
				opponent.rating,
				race.targetTime);
			opponent.carParams = opponent_carParams;
			race.opponent = opponent;
			race.maxRating = ParseRawInt(row[34]);
			RaceTier raceTier = GetOrCreateTier(tier);
			ModifiedRaceData[] races = raceTier.modifiedGroup.races;
			if (races.Length <= step)
			{
				Array.Resize(ref races, step + 1);
			}
			races[step] = race;
			raceTier.modifiedGroup.races = races;
		}
		PrintDebugSimData();
	}

	public void LoadMasterFromRaw(string[][] rawData)
	{
		ClearDebugSimData();
		// No blank-row check: every row becomes a master race, and every master race is shown on
		// map tier 6.
		for (int i = 2; i < rawData.Length; i++)
		{
			string[] row = rawData[i];

			MasterRaceData race = new MasterRaceData();
			int tier = ParseRawInt(row[1]) - 1;
			int step = ParseRawInt(row[2]) - 1;
			race.distance = ParseRaceDistance(row[4]);
			race.allowedTiers = row[6];
			race.step = step;
			race.winReward = new Reward(ParseRawInt(row[12]), 0, ParseRawInt(row[13]));
			race.loseReward = new Reward(ParseRawInt(row[7]), 0, ParseRawInt(row[8]));
			race.idealShiftCashBonus = ParseRawInt(row[21]);
			race.idealStartCashBonus = ParseRawInt(row[18]);
			race.fuelCost = ParseRawInt(row[5]);
			race.mapTierOverride = 6;

			Opponent opponent = new Opponent();
			opponent.name = row[9];

			//opponent params
			CarParams opponent_carParams = RawToCarParams(row[10],
				row[14],
				row[15],
				row[16]);
			opponent.rating = ParseRawInt(row[25]);
			opponent.baseEngineMultiplier = ParseRawInt(row[27]) / 100F;
			int? overrideTo5 = !string.IsNullOrEmpty(row[26]) ? ParseRawInt(row[26]) : (int?)null;
			opponent_carParams.SetUpgrades(CarManager.Instance.GetUpgradesUnderRating(
				opponent_carParams.id,
				opponent.rating,
				overrideTo5));
			race.targetTime = ParseRawInt(row[28]);
			opponent.baseEngineMultiplier = GetEngineMult(opponent_carParams, RaceDistance.Quarter,
				opponent.rating,
				race.targetTime);
			opponent.carParams = opponent_carParams;
			race.opponent = opponent;

			// Column 12 names the car the player must use, while the opponent's car comes from
			// column 10.
			race.requiredCarId = row[12];

			RaceTier raceTier = GetOrCreateTier(tier);
			MasterRaceData[] races = raceTier.masterRaceGroup.races;
			if (races.Length <= step)
			{
				Array.Resize(ref races, step + 1);
			}
			races[step] = race;
			raceTier.masterRaceGroup.races = races;
		}

		PrintDebugSimData();
	}

	public void LoadLimitedFromRaw(string[][] rawData)
	{
		ClearDebugSimData();
		
		for (int i = 2; i < rawData.Length; i ++)
		{
			string[] row = rawData[i];
			LimitedRaceData race = new LimitedRaceData();
			int tier = ParseRawInt(row[1]) - 1;

			int step = ParseRawInt(row[2]) - 1;
			race.distance = ParseRaceDistance(row[4]);
			// Limited races carry no allowed-tier string.
			race.allowedTiers = null;
			race.step = step;
			race.winReward = new Reward(ParseRawInt(row[14]), 0, ParseRawInt(row[15]));
			race.loseReward = new Reward(ParseRawInt(row[7]), 0, ParseRawInt(row[8]));
			race.idealShiftCashBonus = ParseRawInt(row[23]);
			race.idealStartCashBonus = ParseRawInt(row[20]);
			Opponent opponent = new Opponent();

			opponent.name = row[10];

			//opponent params
			CarParams opponent_carParams = RawToCarParams(row[12], 
				row[30], 
				row[31], 
				row[32]);
			opponent.rating = ParseRawInt(row[24]);
			opponent.baseEngineMultiplier = ParseRawInt(row[25]) / 100F;
			int? overrideTo5 = !string.IsNullOrEmpty(row[26]) ? ParseRawInt(row[26]) : (int?)null;
			opponent_carParams.SetUpgrades(CarManager.Instance.GetUpgradesUnderRating(
				opponent_carParams.id,
				opponent.rating,
				overrideTo5));

			race.targetTime = ParseRawInt(row[27]);
			opponent.baseEngineMultiplier = GetEngineMult(opponent_carParams, RaceDistance.Quarter,
				opponent.rating,
				race.targetTime);
			opponent.carParams = opponent_carParams;
			race.opponent = opponent;

			// The required car is the same column 12 id the opponent drives.
			race.requiredCarId = row[12];

			RaceTier raceTier = GetOrCreateTier(tier);
			LimitedRaceData[] races = raceTier.limitedRaceGroup.races;
			if (races.Length <= step)
			{
				Array.Resize(ref races, step + 1);
			}
			races[step] = race;
			raceTier.limitedRaceGroup.races = races;
		}

		PrintDebugSimData();
	}

	public void LoadBossFromRaw(string[][] rawData)
	{
		ClearDebugSimData();

		for (int i = 2; i < rawData.Length; i ++)
		{
			string[] row = rawData[i];
			if (string.IsNullOrEmpty(row[0]))
			{
				continue;
			}

			BossRaceData bossRace = new BossRaceData();
			int tier = this.ParseRawInt(row[1]) - 1;
			// Boss number is 1-based, stored at index bossNumber - 1, and the array grows to
			// exactly bossNumber entries when needed.
			int bossNumber = ParseRawInt(row[2]);
			bossRace.distance = ParseRaceDistance(row[4]);
			bossRace.fuelCost = ParseRawInt(row[5]);
			bossRace.allowedTiers = row[6];
			// Win reward takes columns 14, 16 and 15 in that order, so its middle component comes
			// from column 16.
			bossRace.winReward = new Reward(ParseRawInt(row[14]),
				ParseRawInt(row[16]),
				ParseRawInt(row[15]));
			bossRace.loseReward = new Reward(ParseRawInt(row[21]), 0,
				ParseRawInt(row[22]));
			bossRace.idealShiftCashBonus = ParseRawInt(row[30]);
			bossRace.idealStartCashBonus = ParseRawInt(row[27]);
			bossRace.entryTextId = row[24];
			bossRace.loseTextId = row[25];
			bossRace.winTextId = row[26];
			// Seconds to milliseconds, as for influence races.
			bossRace.targetTime = Mathf.RoundToInt(ParseRawFloat(row[38]) * 1000F);

			// Only the fifth boss of the first tier is moved to map tier 6.
			if (tier == 0 && bossNumber == 5)
			{
				bossRace.mapTierOverride = 6;
			}

			Opponent opponent = new Opponent();

			// Boss cars are built inline instead of through RawToCarParams: no decal color is
			// read, and an empty decal cell becomes "1".
			CarParams opponent_carParams = new CarParams();
			opponent_carParams.id = row[12];
			if (!string.IsNullOrEmpty(row[7]))
			{
				opponent_carParams.colorId = ParseRawInt(row[7]);
			}

			opponent_carParams.decalId = string.IsNullOrEmpty(row[8]) ? "1" : row[8];

			opponent.rating = this.ParseRawInt(row[35]);
			opponent.name = row[10];
			opponent.baseEngineMultiplier = this.ParseRawInt(row[37]) / 100f;
			int? overrideTo5 = !string.IsNullOrEmpty(row[36]) ? this.ParseRawInt(row[36]) : (int?)null;
			opponent_carParams.SetUpgrades(CarManager.Instance.GetUpgradesUnderRating(
				opponent_carParams.id,
				opponent.rating,
				overrideTo5));


			opponent.baseEngineMultiplier = GetEngineMult(opponent_carParams, RaceDistance.Quarter,
				opponent.rating,
				bossRace.targetTime);
			opponent.carParams = opponent_carParams;
			bossRace.opponent = opponent;

			bossRace.picIdOverride = row[31];
			RaceTier raceTier = GetOrCreateTier(tier);
			BossRaceData[] races = raceTier.bossRaceGroup.races;
			if (races.Length <= bossNumber)
			{
				Array.Resize(ref races, bossNumber);
			}
			races[bossNumber - 1] = bossRace;
			raceTier.bossRaceGroup.races = races;

		}


		PrintDebugSimData();
	}

	public void LoadZoneFromRaw(string[][] rawData)
	{
		ClearDebugSimData();
		for (int i = 2; i < rawData.Length; i ++)
		{
			string[] row = rawData[i];

			if (string.IsNullOrEmpty(row[0]))
			{
				continue;
			}

			// Consecutive rows sharing the race number in column 2 form one race, each row adding
			// one opponent.
			List<Opponent> opponents = new List<Opponent>();
			string raceNum = row[2];
			string[] currentRow = row;
			// Target time comes from column 21, or from column 23 when that gives 0 ms, e.g. for
			// an empty cell.
			int targetMs = Mathf.RoundToInt(ParseRawFloat(row[21]) * 1000f);
			if (targetMs == 0)
			{
				targetMs = Mathf.RoundToInt(ParseRawFloat(row[23]) * 1000f);
			}
			
			do
			{
				Opponent opponent = new Opponent();
				opponent.name = null;
				// Rating, engine multiplier and override come from the group's first row, and only
				// the car id comes from currentRow, so every opponent in a race shares those
				// values.
				opponent.rating = ParseRawInt(row[18]);
				opponent.baseEngineMultiplier = ParseRawInt(row[19]) / 100F;

				CarParams opponent_carParams = new CarParams();
				opponent_carParams.id = currentRow[5];
				// Zone opponents take the literal decal id "random" and no color settings.
				opponent_carParams.decalId = "random";
				int? overrideTo5 = !string.IsNullOrEmpty(row[20]) ? ParseRawInt(row[20]) : (int?)null;
				opponent_carParams.SetUpgrades(CarManager.Instance.GetUpgradesUnderRating(
					opponent_carParams.id,
					opponent.rating,
					overrideTo5));

				opponent.baseEngineMultiplier = GetEngineMult(opponent_carParams, RaceDistance.Quarter,
					opponent.rating,
					targetMs);
				opponent.carParams = opponent_carParams;
				opponents.Add(opponent);

				// Moves to the next row; past the end raceNum becomes null, which stops the loop.
				i++;
				if (i < rawData.Length)
				{
					currentRow = rawData[i];
					raceNum = currentRow[2];
				}
				else
				{
					raceNum = null;
				}

			}
			while(raceNum == row[2] && !string.IsNullOrEmpty(row[2]));

			// Steps back one so the for loop's i++ lands on the first row of the next group. E.g.
			// rows 5, 6 and 7 hold "2" and row 8 holds "3": the loop leaves i at 8, this makes it
			// 7, and the next pass starts at 8. An empty race number stops after one opponent.
			i--;

			int tier = ParseRawInt(row[1]) - 1;
			RaceTier raceTier = GetOrCreateTier(tier);
			// Rank comes from the same race number: 1 Rookie, 2 Amateur, 3 Pro, anything else
			// Rookie; the fields below are set on whatever race GetRace returns for that rank.
			ZoneRaceData.Rank rank = RawRankToEnum(row[2]);
			ZoneRaceData race = raceTier.zoneRaceGroup.GetRace(rank);

			race.winReward = new Reward(ParseRawInt(row[8]), 0, ParseRawInt(row[9]));
			// Lose reward takes columns 13 and 10.
			race.loseReward = new Reward(ParseRawInt(row[13]), 0, ParseRawInt(row[10]));
			race.idealStartCashBonus = ParseRawInt(row[14]);
			race.idealShiftCashBonus = ParseRawInt(row[17]);

			race.targetTime = targetMs;
			race.distance = ParseRaceDistance(row[3]);
			race.opponents = opponents.ToArray();
		}

		PrintDebugSimData();
	}

	public void LoadMapInfo(string[][] rawData)
	{
		// No blank-row check. Tiers are indexed directly in raceTiers rather than through
		// GetOrCreateTier, so every tier named here must already exist from a race loader, or the
		// access throws.
		for (int i = 2; i < rawData.Length; i ++)
		{
			string[] row = rawData[i];
			int tier = ParseRawInt(row[0]) - 1;
			string picId = row[2];
			// Every listed group is marked unlocked.
			bool isUnlocked = true;

			Vector2 position = new Vector2(ParseRawInt(row[4]), ParseRawInt(row[5]));
			// Scale is stored in tenths: 15 gives 1.5, and an empty cell gives 0.
			float scale = (float)ParseRawInt(row[6]) / 10F;

			// Type names in column 1 that match no case are ignored.
			switch (row[1])
			{
				case "Zone":
				{
					ZoneRaceGroup raceGroup = this.raceTiers[tier].zoneRaceGroup;
					raceGroup.isUnlocked = isUnlocked;
					raceGroup.mapPicId = picId;
					raceGroup.mapPosition = position;
					raceGroup.mapScale = scale;
					break;
				}
				case "Influence":
				{
					InfluenceRaceGroup raceGroup = this.raceTiers[tier].influenceRaceGroup;
					raceGroup.isUnlocked = isUnlocked;
					raceGroup.mapPicId = picId;
					raceGroup.mapPosition = position;
					raceGroup.mapScale = scale;
					break;
				}
				case "Boss":
				{
					// Boss groups take no scale.
					BossRaceGroup raceGroup = this.raceTiers[tier].bossRaceGroup;
					raceGroup.isUnlocked = isUnlocked;
					raceGroup.mapPicId = picId;
					raceGroup.mapPosition = position;
					break;
				}
				case "Daily":
				{
					DailyRaceGroup raceGroup = this.raceTiers[tier].dailyRaceGroup;
					raceGroup.isUnlocked = isUnlocked;
					raceGroup.mapPicId = picId;
					raceGroup.mapPosition = position;
					raceGroup.mapScale = scale;
					break;
				}
				case "Restriction":
				{
					ModifiedRaceGroup raceGroup = this.raceTiers[tier].modifiedGroup;
					raceGroup.isUnlocked = isUnlocked;
					raceGroup.mapPicId = picId;
					raceGroup.mapPosition = position;
					raceGroup.mapScale = scale;
					break;
				}
				case "Limited":
				{
					LimitedRaceGroup raceGroup = this.raceTiers[tier].limitedRaceGroup;
					raceGroup.isUnlocked = isUnlocked;
					raceGroup.mapPicId = picId;
					raceGroup.mapPosition = position;
					raceGroup.mapScale = scale;
					break;
				}
				case "Master":
				{
					MasterRaceGroup raceGroup = this.raceTiers[tier].masterRaceGroup;
					raceGroup.isUnlocked = isUnlocked;
					raceGroup.mapPicId = picId;
					raceGroup.mapPosition = position;
					raceGroup.mapScale = scale;
					break;
				}
				case "Mechanic":
				{
					// The Mechanic entry sets fields on the tier itself rather than on a race
					// group.
					this.raceTiers[tier].mechanicUnlocked = isUnlocked;
					this.raceTiers[tier].mechanicPosition = position;
					this.raceTiers[tier].mechanicScale = scale;
					break;
				}
			}
		}
	}

	public void LoadShopFromRaw(string[][] rawData)
	{
		List<ShopData.Item> shopItems = new List<ShopData.Item>();

		// mechanic and its helpDatas may be missing after loading; both are created here so the
		// loop can write into them.
		if (mechanic == null)
		{
			mechanic = new MechanicData();
		}

		MechanicHelpData[] mechanicHelpDatas = mechanic.helpDatas;
		if (mechanicHelpDatas == null)
		{
			mechanicHelpDatas = new MechanicHelpData[1];
		}

		// The three special offers are fixed in code, not read from the sheet, and replace any
		// earlier ones.
		ShopData.SpecialItem[] specialItems = new ShopData.SpecialItem[3];
		ShopData.SpecialItem specialItem = null;
		specialItem = new ShopData.SpecialItem
		{
			id = "special_iap_1",
			cashVariantAmount = new Reward(50000, 0, 0),
			premiumVariantAmount = new Reward(0, 100, 0),
			comboVariantAmount = new Reward(25000, 50, 0),
			extra = "refill",
			descriptionExtra = "10"
		};
		specialItems[0] = specialItem;
		specialItem = new ShopData.SpecialItem
		{
			id = "special_iap_2",
			cashVariantAmount = new Reward(100000, 0, 0),
			premiumVariantAmount = new Reward(0, 200, 0),
			comboVariantAmount = new Reward(50000, 100, 0),
			extra = "refill",
			descriptionExtra = "15"
		};
		specialItems[1] = specialItem;
		specialItem = new ShopData.SpecialItem
		{
			id = "special_iap_3",
			cashVariantAmount = new Reward(207500, 0, 0),
			premiumVariantAmount = new Reward(0, 415, 0),
			comboVariantAmount = new Reward(103750, 208, 0),
			extra = "refill",
			descriptionExtra = "20"
		};
		specialItems[2] = specialItem;
		shopData.rawSpecialItems = specialItems;

		// Each row is tested against every rule below independently, so one row can feed more than
		// one setting.
		for (var i = 2; i < rawData.Length; i ++)
		{
			string[] row = rawData[i];

			// Only exact CASH or GOLD rows become purchasable items; CASH amounts go in the
			// Reward's first slot and GOLD amounts in the second.
			if (row[1] == "CASH" || row[1] == "GOLD")
			{
				ShopData.Item storeItem = new ShopData.Item()
				{
					type = row[1] == "CASH" ? CurrencyType.Cash : CurrencyType.Premium,
					id = row[4],
					titleId = row[6],
				};
				if (storeItem.type == CurrencyType.Cash)
				{
					storeItem.amount = new Reward(ParseRawInt(row[8]), 0, 0);
					storeItem.freeAmount = new Reward(ParseRawInt(row[13]), 0, 0);
				}
				else
				{
					storeItem.amount = new Reward(0, ParseRawInt(row[8]), 0);
					storeItem.freeAmount = new Reward(0, ParseRawInt(row[13]), 0);
				}
				storeItem.referenceCost = ParseRawFloat(row[10]);
				shopItems.Add(storeItem);
			}
			
			// Column 3 is a 1-based help level; level 0 or an unparseable cell is ignored. The
			// array grows to fit, e.g. level 3 on a 1-entry array resizes it to 3.
			if (row[4].Contains("mech_tune"))
	        {
				int mechanicHelp = this.ParseRawInt(row[3]) - 1;
				if (mechanicHelp >= 0)
                {
					if (mechanicHelp >= mechanicHelpDatas.Length)
					{
						Array.Resize(ref mechanicHelpDatas, mechanicHelp + 1);
					}
					
					mechanicHelpDatas[mechanicHelp] = new MechanicHelpData(
						this.ParseRawInt(row[10]), 
						ParseRawInt(row[8]), 
						5);
				}
			}

			if (row[4] == "fuel_time")
			{
				fuelRefillSeconds = ParseRawInt(row[10]);
			}

			// Column 3 is a 1-based tier index into bossCarReferenceCosts, which is not resized
			// here.
			if (row[4].Contains("bosscar"))
			{
				int tier= this.ParseRawInt(row[3]) - 1;
				shopData.bossCarReferenceCosts[tier] = ParseRawFloat(row[10]);
			}

			if (row[4] == "ext_fuel")
			{
				shopData.extFuelReferenceCost = ParseRawFloat(row[10]);
			}

			if (row[4] == "unlimited_fuel")
			{
				shopData.unlFuelReferenceCost = ParseRawFloat(row[10]);
			}
		}

		// Written back because a resize produces a new array.
		mechanic.helpDatas = mechanicHelpDatas;
		shopData.rawItems = shopItems.ToArray();

		// Setup runs again so the shop processes the new items.
		shopData.Setup();
	}

	public void LoadStarterPacksFromRaw(string[][] rawData)
	{
		List<StarterPackData> starterPacks = new List<StarterPackData>();

		for (int i = 2; i < rawData.Length; i ++)
		{
			string[] row = rawData[i];
			if (string.IsNullOrEmpty(row[0]))
			{
				continue;
			}

			// Flags are true only when their cell parses to exactly 1; a car cell containing n/a
			// means no car.
			StarterPackData starterPack = new StarterPackData()
			{
				id = row[22],
				tier = ParseRawInt(row[3]),
				needsCarFromCurrentTier = ParseRawInt(row[4]) == 1,
				playerHasEndlessEnergy = ParseRawInt(row[5]) == 1,
				hasUnlimitedFuel = ParseRawInt(row[6]) == 1,
				needsCashSpent = ParseRawInt(row[7]) == 1,
				needsCashSpentMoreThanAmount = ParseRawFloat(row[8]),
				carId = row[10].Contains("n/a") ? string.Empty : row[10].Trim(),
			};

			// n/a in the picture column means no cash pack; otherwise column 13 must be a plain
			// integer, because Int32.Parse throws on anything else where ParseRawInt would give 0.
			if (!row[12].Contains("n/a"))
			{
				StarterPackData.CurrencyPack rewardPack1 = new StarterPackData.CurrencyPack();
				rewardPack1.picId = row[12];
				rewardPack1.amount = Int32.Parse(row[13]);
				rewardPack1.type = CurrencyType.Cash;
				starterPack.currency1 = rewardPack1;
			}

			if (!row[15].Contains("n/a"))
			{
				StarterPackData.CurrencyPack rewardPack2 = new StarterPackData.CurrencyPack();
				rewardPack2.picId = row[15];
				rewardPack2.amount = Int32.Parse(row[16]);
				rewardPack2.type = CurrencyType.Premium;
				starterPack.currency2 = rewardPack2;
			}

			starterPack.discountPercent = ParseRawInt(row[19]);
			starterPack.referenceCost = ParseRawFloat(row[20]);
			// Column 21 is in hours and stored in seconds: 24 gives 86400.
			starterPack.time = ParseRawInt(row[21]) * 60 * 60;

			starterPacks.Add(starterPack);
		}

		shopData.starterPacks = starterPacks.ToArray();
	}

	public void LoadLevelsFromRaw(string[][] rawData)
	{
		List<PlayerLevelData> levels = new List<PlayerLevelData>();

		// This sheet has three header rows instead of two.
		for (int i = 3; i < rawData.Length; i ++)
		{
			string[] row = rawData[i];
			if (string.IsNullOrEmpty(row[0]))
			{
				continue;
			}

			PlayerLevelData levelData = new PlayerLevelData();
			levelData.refillFuel = row[4] == "1";
			// Int32.Parse throws on empty or non-numeric cells, so every non-blank row needs
			// numbers in columns 2 and 3; refillFuel is true only for "1".
			levelData.reward = Int32.Parse(row[3]);
			levelData.xpToNextLevel = Int32.Parse(row[2]);
			levels.Add(levelData);
		}

		// Replaces the whole table; entry 0 is level 1 for GetLevelData.
		this.levels = levels.ToArray();
	}

	public void LoadNames(string[][] rawData)
	{
		List<string> names = new List<string>();

		int i = 2;
		string name = string.Empty;
		// Reads column 1 from row 2 down and stops at the first empty name, so names after a gap
		// are not loaded.
		while (i < rawData.Length && !string.IsNullOrEmpty(name = rawData[i][1]))
		{
			names.Add(name);
			i++;
		}
		opponentNames.names = names.ToArray();
	}

	public void LoadDifficulties(string[][] rawData)
	{
		DifficultyThresholdGroup[] groups = new DifficultyThresholdGroup[5];

		// Reads exactly rows 2 to 6 into five groups, whatever the sheet length; a sheet with
		// fewer than seven rows throws.
		for (int i = 2; i < 7; i ++)
		{
			groups[i-2] = new DifficultyThresholdGroup(
				ParseRawInt(rawData[i][1]),
				ParseRawInt(rawData[i][2]),
				ParseRawInt(rawData[i][3]));
		}

		difficultyThresholds = groups;
	}

	public void LoadCredits(string[][] rawData)
	{
		List<string> creditsList = new List<string>();
		for (int i = 2; i < rawData.Length; i ++)
		{
			string[] row = rawData[i];

			if (string.IsNullOrEmpty(row[0]))
			{
				continue;
			}

			// An x in column 1 marks a heading, which gets two blank lines before it and size and
			// color rich-text tags; other rows stay plain lines.
			if (row[1].Trim() == "x")
			{
				creditsList.Add("\n\n<size=+20><#E79500>" + row[0] + "</color></size>");
			}
			else
			{
				creditsList.Add(row[0]);
			}
		}

		// Lines are joined with newlines into one string.
		this.creditsJoined = string.Join("\n", creditsList.ToArray());
	}

	public string creditsJoined;

	public void SimulateFromData(string[][] rawData)
	{
		ClearDebugSimData();
		for (int i = 2; i < rawData.Length; i ++)
		{
			string[] row = rawData[i];
			CarData car = CarManager.Instance.GetCar(row[1]);
			// Rows that cannot be simulated still add an empty line, so the output keeps one line
			// per sheet row; a modelId of exactly "Car_" counts as not simulatable.
			if (string.IsNullOrEmpty(row[0]) || car == null || string.IsNullOrEmpty(car.modelId) || car.modelId == "Car_")
			{
				debugSimTimeVals.AppendLine();
				continue;
			}

			CarParams parameters = new CarParams();
			parameters.id = row[1];
			// Columns 4 to 10 are the seven upgrade values.
			UpgradeVals upgrades = new UpgradeVals(
				ParseRawInt(row[4]),
				ParseRawInt(row[5]),
				ParseRawInt(row[6]),
				ParseRawInt(row[7]),
				ParseRawInt(row[8]),
				ParseRawInt(row[9]),
				ParseRawInt(row[10]));
			parameters.SetUpgrades(upgrades);
			debugSimTimeVals.Append(parameters.GetSimTime(true, false)).AppendLine();

		}
		PrintDebugSimData();
	}

	public void SimulateFromDataForCar(string[][] rawData, string carId)
	{
		ClearDebugSimData();
		for (int i = 2; i < rawData.Length; i ++)
		{
			string[] row = rawData[i];

			// Works as SimulateFromData but only on rows for one car id; rows for other cars add
			// no line.
			if (carId != row[1])
			{
				continue;
			}

			CarData car = CarManager.Instance.GetCar(row[1]);
			if (string.IsNullOrEmpty(row[0]) || car == null || string.IsNullOrEmpty(car.modelId) || car.modelId == "Car_")
			{
				debugSimTimeVals.AppendLine();
				continue;
			}

			CarParams parameters = new CarParams();
			parameters.id = row[1];
			UpgradeVals upgrades = new UpgradeVals(
				ParseRawInt(row[4]),
				ParseRawInt(row[5]),
				ParseRawInt(row[6]),
				ParseRawInt(row[7]),
				ParseRawInt(row[8]),
				ParseRawInt(row[9]),
				ParseRawInt(row[10]));
			parameters.SetUpgrades(upgrades);
			debugSimTimeVals.Append(parameters.GetSimTime(true, false)).AppendLine();

		}
		PrintDebugSimData();
	}

	private void PrintDebugSimData()
	{
	}

	/// <summary>
	/// Empties both debug builders so each simulation-driven load logs only its own runs.
	/// </summary>
	private void ClearDebugSimData()
	{
		debugSimMultVals.Clear();
		debugSimTimeVals.Clear();
	}

	/// <summary>
	/// Spawns a throwaway simulator, maps Quarter to 0.25 and any other distance to 0.5, simulates
	/// with the given engine multiplier, and logs the multiplier as a percentage (1.05 becomes 105)
	/// along with the time. Unity's Object.Destroy removes the simulator's object only at the end
	/// of the frame.
	/// </summary>
	private int GetTime(CarParams carParams, RaceDistance distance, int rating, float engMult)
	{
		GameSimulator sim = CreationHelper.SpawnScriptInstance<GameSimulator>(null);
		sim.Setup(carParams, distance == RaceDistance.Quarter ? 0.25f : 0.5f, rating, false);
		int timeMs = sim.SimulateCompletionTime(engMult);
		debugSimMultVals.Append(Mathf.RoundToInt(engMult * 100F)).AppendLine();
		debugSimTimeVals.Append(timeMs).AppendLine();
		UnityEngine.Object.Destroy(sim.gameObject);
		return timeMs;
	}

	/// <summary>
	/// Same setup as GetTime, but asks the simulator for the multiplier that fits targetTime, then
	/// runs one more simulation with it only to log the resulting time.
	/// </summary>
	private float GetEngineMult(CarParams carParams, RaceDistance distance, int rating, int targetTime)
	{
		GameSimulator sim = CreationHelper.SpawnScriptInstance<GameSimulator>(null);
		sim.Setup(carParams, distance == RaceDistance.Quarter ? 0.25f : 0.5f, rating, false);
		float result = sim.FindBestEngineMult(targetTime);
		debugSimMultVals.Append(Mathf.RoundToInt(result * 100F)).AppendLine();
		debugSimTimeVals.Append(sim.SimulateCompletionTime(result)).AppendLine();
		UnityEngine.Object.Destroy(sim.gameObject);
		return result;
	}

	/// <summary>
	/// Tier is 0-based, and a new tier gets Tier = tier + 1. E.g. with one tier, tier 3 resizes the
	/// array to 4 and creates slot 3 as tier 4, while slots 1 and 2 stay null until requested.
	/// </summary>
	private RaceTier GetOrCreateTier(int tier)
	{
		if (raceTiers.Length <= tier)
		{
			Array.Resize(ref raceTiers, tier + 1);
		}

		if (raceTiers[tier] == null)
		{
			raceTiers[tier] = new RaceTier();
			raceTiers[tier].Tier = tier + 1;
		}

		return raceTiers[tier];
	}

	/// <summary>
	/// Empty cells leave the CarParams defaults in place; non-numeric color cells become 0.
	/// </summary>
	private CarParams RawToCarParams(string id, string colorId, string decalId, string decalColorId)
	{
		CarParams carParams = new CarParams();
		carParams.id = id;
		if (!string.IsNullOrEmpty(colorId))
		{
			carParams.colorId = ParseRawInt(colorId);
		}

		if (!string.IsNullOrEmpty(decalId))
		{
			carParams.decalId = decalId;
		}

		if (!string.IsNullOrEmpty(decalColorId))
		{
			carParams.decalColorId = ParseRawInt(decalColorId);
		}

		return carParams;
	}

	private int RawUpgradeTypeToInt(string upgradeName)
	{
		// The enum value is used as an index into upgradeGroupsRaw, so the enum order has to match
		// the group positions.
		return (int)RawUpgradeTypeToEnum(upgradeName);
	}

	private UpgradeType RawUpgradeTypeToEnum(string upgradeName)
	{
		// Names must match exactly, including the space in GEAR BOX; anything else maps to Engine.
		switch (upgradeName)
		{
			case "ENGINE":
				return UpgradeType.Engine;
			case "TURBO":
				return UpgradeType.Turbo;
			case "INTAKE":
				return UpgradeType.Intake;
			case "NITROUS":
				return UpgradeType.Nitro;
			case "BODY":
				return UpgradeType.Body;
			case "TIRES":
				return UpgradeType.Tires;
			case "GEAR BOX":
				return UpgradeType.Gearbox;
			default:
				return UpgradeType.Engine;
		}
	}

	private ZoneRaceData.Rank RawRankToEnum(string rawRank)
	{
		switch (rawRank)
		{
			case "1": return ZoneRaceData.Rank.Rookie;
			case "2": return ZoneRaceData.Rank.Amateur;
			case "3": return ZoneRaceData.Rank.Pro;
			default:
				return ZoneRaceData.Rank.Rookie;
		}
	}

	/// <summary>
	/// Any failure, including null or empty text, gives 0; parsing follows the current culture's
	/// integer rules.
	/// </summary>
	public int ParseRawInt(string val)
	{
		int result;
		return int.TryParse(val, out result) ? result : 0;
	}

	/// <summary>
	/// Tries the comma-decimal format first, then the dot format, and returns 0 if both fail; both
	/// formats are created in Setup.
	/// </summary>
	public float ParseRawFloat(string val)
	{
		float result;
		bool parsed = float.TryParse(val, NumberStyles.Any, floatFormatInfo, out result);
		if (parsed)
		{
			return result;
		}

		parsed = float.TryParse(val, NumberStyles.Any, altFloatFormatInfo, out result);
		return parsed ? result : 0f;
	}

	public RaceDistance ParseRaceDistance(string rawDistance)
	{
		// Only the exact text "0,25" means Quarter; "0.25" or anything else, including an empty
		// cell, gives Half.
		return rawDistance == "0,25" ? RaceDistance.Quarter : RaceDistance.Half;
	}

	public DriveType ParseDriveType(string rawDrive)
	{
		// Unlike the inline mapping in LoadCarsFromRaw, this accepts "4WD" for AWD and falls back
		// to FWD.
		switch (rawDrive)
		{
			case "RWD": return DriveType.RWD;
			case "FWD": return DriveType.FWD;
			case "4WD": return DriveType.AWD;
			default:
				return DriveType.FWD;
		}
	}

	public override string ToString()
	{
		return string.Format("[GameStats: cars={0}, manufacturers={1}]", cars.ToPrintableString(), manufacturers.ToPrintableString());
	}

	public static string GetTag()
	{
		return "[GameData] ";
	}

	/// <summary>
	/// Pairs a parsed car with its sheet Order value, used only for the sort in LoadCarsFromRaw.
	/// </summary>
	private class CarWithOrder
	{
		public CarData car;
		public int order;

		public CarWithOrder(CarData car, int order)
		{
			this.car = car;
			this.order = order;
		}
	}
}
