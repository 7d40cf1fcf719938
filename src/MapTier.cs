/*
 * Builds and updates the pins for one race tier on the map. CreateItems spawns one item for each
 * race group the tier defines, plus a mechanic item, and registers each under its type in a
 * dictionary. It then runs Refresh, which recomputes visibility, clickability, graying and emblem
 * placement from RaceManager, DailyManager and the tier data. Presses come back from the items
 * through ItemPressed and go either to MapPane or to the mechanic screen. Each type can be
 * registered only once per tier, so a second CreateItems call on the same tier would throw on the
 * duplicate key.
 */
using UnityEngine;
using System.Collections.Generic;

public class MapTier : MonoBehaviour {
	private MapPane control;

	public Transform itemsAnchor;
	public Transform spawner;
	public Camera cam;

	private RaceTier tierData;

	/// <summary>
	/// Holds one item per type; Dictionary.Add throws ArgumentException if a second item of the
	/// same type is added.
	/// </summary>
	private Dictionary<MapItem.Type, MapItem> items = new Dictionary<MapItem.Type, MapItem>();

	public void Init(MapPane control) {
		this.control = control;
	}

	/// <summary>
	/// Groups left null get no item, but the mechanic item is always created. Refresh runs last
	/// because it reads the items from the dictionary filled above.
	/// </summary>
	public void CreateItems(RaceTier tierData) {
		this.tierData = tierData;

		if (tierData.bossRaceGroup != null) {
			CreateRaceItem<BossRaceData>(MapItem.Type.RaceBoss, tierData.bossRaceGroup);
		}
		if (tierData.zoneRaceGroup != null) {
			CreateRaceItem<ZoneRaceData>(MapItem.Type.RaceZone, tierData.zoneRaceGroup);
		}
		if (tierData.influenceRaceGroup != null) {
			CreateRaceItem<InfluenceRaceData>(MapItem.Type.RaceInfluence, tierData.influenceRaceGroup);
		}
		if (tierData.dailyRaceGroup != null) {
			CreateRaceItem<DailyRaceData>(MapItem.Type.RaceDaily, tierData.dailyRaceGroup);
		}
		if (tierData.modifiedGroup != null) {
			CreateRaceItem<ModifiedRaceData>(MapItem.Type.RaceModified, tierData.modifiedGroup);
		}
		if (tierData.limitedRaceGroup != null) {
			CreateRaceItem<LimitedRaceData>(MapItem.Type.RaceLimited, tierData.limitedRaceGroup);
		}
		if (tierData.masterRaceGroup != null) {
			CreateRaceItem<MasterRaceData>(MapItem.Type.RaceMaster, tierData.masterRaceGroup);
		}

		CreateMechanic(tierData.mechanicPosition, tierData.mechanicUnlocked, tierData.mechanicScale);

		Refresh();
	}

	/// <summary>
	/// Locked groups still get an item, registered but deactivated, so Refresh can show it later.
	/// Boss items keep their prefab scale, while the other race kinds are scaled uniformly by the
	/// group's mapScale. Master items reuse the RaceMapItem prefab with the picture, backdrop,
	/// pointer and text turned off.
	/// </summary>
	private void CreateRaceItem<T>(MapItem.Type type, RaceGroup<T> raceGroup) where T : RaceData, new() {
		switch (type) {
			case MapItem.Type.RaceBoss:
				BossRaceMapItem bossRaceItem = BossRaceMapItem.Create();
				bossRaceItem.Setup(raceGroup);
				AddItem(bossRaceItem);

				// The emblem is deactivated on its own, in addition to the item.
				if (!raceGroup.isUnlocked) {
					if (bossRaceItem.emblem) {
						bossRaceItem.emblem.SetActive(false);
					}
					bossRaceItem.SetActive(false);
				}
				break;
			case MapItem.Type.RaceInfluence:
				RankingRaceMapItem rankingItem = RankingRaceMapItem.Create();
				AddItem(rankingItem);

				rankingItem.Setup(raceGroup);
				rankingItem.transform.localScale = new Vector3(raceGroup.mapScale, raceGroup.mapScale, raceGroup.mapScale);

				if (!raceGroup.isUnlocked) {
					rankingItem.SetActive(false);
				}
				break;
			case MapItem.Type.RaceZone:
				StreetRaceMapItem streetItem = StreetRaceMapItem.Create();
				AddItem(streetItem);

				streetItem.Setup(raceGroup);
				streetItem.transform.localScale = new Vector3(raceGroup.mapScale, raceGroup.mapScale, raceGroup.mapScale);

				if (!raceGroup.isUnlocked) {
					streetItem.SetActive(false);
				}
				break;
			case MapItem.Type.RaceModified:
			case MapItem.Type.RaceDaily:
			case MapItem.Type.RaceLimited:
				RaceMapItem raceItem = RaceMapItem.Create(type);
				AddItem(raceItem);

				raceItem.Setup(raceGroup);
				raceItem.transform.localScale = new Vector3(raceGroup.mapScale, raceGroup.mapScale, raceGroup.mapScale);

				if (!raceGroup.isUnlocked) {
					raceItem.SetActive(false);
				}
				break;
			case MapItem.Type.RaceMaster:
				RaceMapItem masterItem = RaceMapItem.Create(type);

				AddItem(masterItem);

				masterItem.Setup(raceGroup);
				masterItem.transform.localScale = new Vector3(raceGroup.mapScale, raceGroup.mapScale, raceGroup.mapScale);

				masterItem.pic.gameObject.SetActive(false);
				masterItem.back.gameObject.SetActive(false);
				masterItem.pointer.gameObject.SetActive(false);
				masterItem.text.gameObject.SetActive(false);

				if (!raceGroup.isUnlocked) {
					if (masterItem.emblem) {
						masterItem.emblem.SetActive(false);
					}
					masterItem.SetActive(false);
				}
				break;
		}
	}

	/// <summary>
	/// GetComponentInParent searches this object and its ancestors, so the roller is the
	/// MapTierList this tier sits under, or null if there is none.
	/// </summary>
	private void AddItem(MapItem item) {
		item.transform.parent = itemsAnchor;
		item.SetControl(this);
		items.Add(item.type, item);

		item.SetRoller(GetComponentInParent<MapTierList>());
	}

	/// <summary>
	/// Returns null both when no item of that type exists and when the stored item is not a
	/// RaceMapItem.
	/// </summary>
	public RaceMapItem GetRaceItem(MapItem.Type type) {
		if (!items.ContainsKey(type)) return null;
		return items[type] as RaceMapItem;
	}

	/// <summary>
	/// Unlike GetRaceItem, this throws KeyNotFoundException when no item of that type was created.
	/// </summary>
	public MapItem GetItem(MapItem.Type type) {
		return items[type];
	}

	/// <summary>
	/// The position is local to itemsAnchor, because AddItem reparents the item before it is set; z
	/// is fixed at 0.
	/// </summary>
	private void CreateMechanic(Vector2 position, bool unlocked, float scale) {
		MapItem mapItem = MapItem.CreateMechanic();
		AddItem(mapItem);
		mapItem.transform.localPosition = new Vector3(position.x, position.y, 0f);
		mapItem.transform.localScale = new Vector3(scale, scale, scale);

		if (!unlocked) {
			mapItem.SetActive(false);
		}
	}

	private void CreateOtherItem<T>(MapItem.Type type) {
		MapItem item = null;

		switch (type) {
			case MapItem.Type.Mechanic:
				item = MapItem.CreateMechanic();
				break;
		}

		item.SetControl(this);
	}

	public void SetLocked(bool locked) {
		// Hiding the anchor hides every item at once, while each item keeps its own active state.
		itemsAnchor.gameObject.SetActive(!locked);
	}

	public void ItemPressed(MapItem item) {
		switch (item.type) {
			case MapItem.Type.RaceInfluence:
			case MapItem.Type.RaceBoss:
			case MapItem.Type.RaceZone:
			case MapItem.Type.RaceModified:
			case MapItem.Type.RaceDaily:
			case MapItem.Type.RaceLimited:
			case MapItem.Type.RaceMaster:
				// All race kinds go to MapPane.PlayerSelectedRace; the as-cast yields null for any
				// item that is not a RaceMapItem.
				control.PlayerSelectedRace(item as RaceMapItem);
				break;
			case MapItem.Type.Mechanic:
				MenuControl.instance.ShowMechanic(MechanicPane.Mode.Race);
				break;
		}
	}

	public void Refresh() {
		// The tier is locked while it is beyond the highest unlocked one, e.g. tier 3 with
		// UnlockedTier 2. The lookups below index the dictionary directly, so the daily, modified,
		// limited, influence, zone, master and boss items must all exist, and the boss and master
		// groups must be non-null.
		SetLocked(tierData.Tier > RaceManager.Instance.UnlockedTier);

		MapItem dailyItem = items[MapItem.Type.RaceDaily];
		dailyItem.SetClickable(true);
		dailyItem.SetGrayedOut(!DailyManager.Instance.CanRace());

		bool unlockRaceDebug = RaceManager.Instance.debugUnlockRaces;
		// && binds tighter than ||, so the debug flag alone unlocks the modified race. Otherwise
		// the modified feature must be unlocked and this tier's boss group completed.
		bool unlockModified = unlockRaceDebug || RaceManager.Instance.IsModifiedUnlocked() && tierData.bossRaceGroup != null && tierData.bossRaceGroup.IsCompleted();
		items[MapItem.Type.RaceModified].SetActive(unlockModified);
		if (unlockModified) {
			// When the modified race is not unlocked, buttonEnabled keeps its previous value, and
			// the gray state set below follows it.
			items[MapItem.Type.RaceModified].SetClickable(tierData.modifiedGroup.CanRace());
		}
		items[MapItem.Type.RaceModified].SetGrayedOut(!items[MapItem.Type.RaceModified].buttonEnabled);

		MapItem limitedItem = items[MapItem.Type.RaceLimited];
		limitedItem.SetGrayedOut(!limitedItem.buttonEnabled);

		// This only ever turns gray on; nothing in this method clears it.
		if (!items[MapItem.Type.RaceInfluence].buttonEnabled) {
			items[MapItem.Type.RaceInfluence].SetGrayedOut(true);
		}
		// MaxStep / 2 is integer division: with MaxStep 7, the limited race appears once
		// CurrentStep reaches 3.
		bool unlockLimited = unlockRaceDebug || RaceManager.Instance.IsLimitedUnlocked() && tierData.influenceRaceGroup != null && tierData.influenceRaceGroup.CurrentStep >= tierData.influenceRaceGroup.MaxStep / 2;
		limitedItem.SetActive(unlockLimited);

		MapItem zoneItem = items[MapItem.Type.RaceZone];
		zoneItem.Refresh();

		// Master races show from UnlockedTier 6 upward.
		bool masterUnlocked = RaceManager.Instance.UnlockedTier > 5;

		RaceMapItem masterItem = (RaceMapItem)items[MapItem.Type.RaceMaster];
		masterItem.SetActive(masterUnlocked);

		BossRaceMapItem raceItem = (BossRaceMapItem)items[MapItem.Type.RaceBoss];
		// Once master races unlock, the emblem moves from the boss item to the master item: the
		// master emblem is created only the first time, and the boss emblem is destroyed.
		if (masterUnlocked) {
			if (!masterItem.emblem) {
				masterItem.AttachEmblemParent(spawner, cam);
				masterItem.SetupMasterEmblem(tierData.Tier);
			}
			if (raceItem.emblem) {
				Destroy(raceItem.emblem.gameObject);
			}
		} else {
			// While master races are locked, the boss emblem is created once and then shown only
			// while the boss group is unlocked.
			if (!raceItem.emblem) {
				raceItem.AttachEmblemParent(spawner, cam);
				raceItem.SpawnEmblem(tierData.Tier);
			}
			raceItem.emblem.SetActive(tierData.bossRaceGroup.isUnlocked);
		}

		if (tierData.bossRaceGroup.IsCompleted()) {
			items[MapItem.Type.RaceBoss].SetGrayedOut(true);
		}

		// This overrides the SetActive above, hiding a completed master race even when master
		// races are unlocked.
		if (tierData.masterRaceGroup.IsCompleted()) {
			items[MapItem.Type.RaceMaster].SetActive(false);
		}
	}

	public void MakeEmblemGray(bool value) {
		if (items.ContainsKey(MapItem.Type.RaceBoss)) {
			items[MapItem.Type.RaceBoss].SetGrayedOut(value);
		}
	}
}
