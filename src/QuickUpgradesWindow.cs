/*
 * Shows a grid of upgrade stages for the current player car, so the player can try stages before a
 * race. The grid has one column per type in upgradeOrder and six stage items per column. Show
 * builds the grid once, then Refresh reads the car's unlocked and used levels. It dims stages
 * above the unlocked level, moves each column's dot to the used stage, and updates stats, rating,
 * difficulty and the race button. Clicking an enabled item calls ItemClicked, which sets the used
 * stage and refreshes. Callers should set the rating requirement and target time before Show,
 * since Refresh reads them.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class QuickUpgradesWindow : Window, IEscapeBackable
{
    private const string ItemPrefabPath = "Prefabs/QuickUpgradesWindowItem";
    public StatDisplayGroup statGroup;
    public Transform[] slots;
    public Transform[] dots;
    public SpritableTextMeshPro requirementDisplay;
    /// <summary>
    /// Highest car rating at which the race button stays enabled; it is 0 until SetReqRating is
    /// called.
    /// </summary>
    private int reqRating;
    private PlayerCar currentCar;
    public RaceButton raceButton;
    private bool initialized;
    public float itemHeight = 70;

    /// <summary>
    /// Column order: index i pairs each type with slots[i] and dots[i], so both arrays need at
    /// least seven entries.
    /// </summary>
    private UpgradeType[] upgradeOrder = new UpgradeType[] {
		UpgradeType.Tires,
		UpgradeType.Nitro,
		UpgradeType.Intake,
		UpgradeType.Engine,
		UpgradeType.Gearbox,
		UpgradeType.Turbo,
		UpgradeType.Body
	};
    public Dictionary<UpgradeType, QuickUpgradesWindowItem[]> items = new Dictionary<UpgradeType, QuickUpgradesWindowItem[]>();
    private int tier;
    private int targetTime;
    public TMPStringLabel difficultyDisplay;
    public SpriteRenderer difficultyPic;

    public QuickUpgradesWindow()
    {
    }

    /// <summary>
    /// Runs its body once per window instance, so later calls never spawn a second set of items.
    /// </summary>
    public void Init()
    {
        if (!initialized)
        {
		var transform = this.transform;
            for (int i = 0; i < upgradeOrder.Length; i++)
            {
                items.Add(upgradeOrder[i], new QuickUpgradesWindowItem[6]);

                for (int z = 0; z < 6; z++)
                {
                    Vector3 pos = slots[i].position;
                    // Stage z sits itemHeight * z below its slot; with the default 70, stage 3 is
                    // placed 210 units lower.
                    pos.y -= itemHeight * z;
				    pos.z ++;	// make items on the lower layers appear on top

				    var item = CreationHelper.SpawnLocal<QuickUpgradesWindowItem>(ItemPrefabPath, transform, new Vector3());
                    item.transform.position = pos;
                    item.Setup(this, upgradeOrder[i], z);
				    items[upgradeOrder[i]][z] = item;
                }
            }
            initialized = true;
        }

    }

    public void SetReqRating(int rating)
    {
        requirementDisplay.SetText(rating.ToString());
        reqRating = rating;
    }


    public void SetTargetTime(int targetTime, int tier)
    {
        this.targetTime = targetTime;
        this.tier = tier;
    }

    /// <summary>
    /// Stage j is clickable when j &lt;= unlocked; for example, unlocked 2 leaves stages 0 to 2
    /// active and dims stages 3 to 5.
    /// </summary>
    public void Refresh()
    {
        currentCar = CarManager.Instance.CurrentPlayerCar;
        for (int i = 0; i < upgradeOrder.Length; i++)
        {
            CarUpgradeStatus upgradeStatus = currentCar.upgradeStatuses[upgradeOrder[i]];
            int used = upgradeStatus.UsedLevel;
            int unlocked = upgradeStatus.UnlockedLevel;
            for (int j = 0; j < 6; j++)
            {
                GetItem(upgradeOrder[i], j).SetClickable((unlocked >= j));
            }
            // The used level indexes the six-item column, so it has to be between 0 and 5.
            dots[i].SetPositionY(GetItem(upgradeOrder[i], used).transform.position.y);
        }
        CarParams carParams = currentCar.GetParams();
        StatGroup stats = carParams.Stats;
        statGroup.Set(stats);
        int rating = carParams.Rating;
        statGroup.SetRating(rating);
        // Difficulty compares the car's simulated time with the target time stored for the tier.
        RaceDifficulty difficulty = RaceManager.Instance.CalcRelativeDifficultyByTime(tier, targetTime, carParams.GetSimTime(false, false));
        difficultyPic.sprite = MenuSprites.Instance.GetDifficultySprite(difficulty);
        difficultyDisplay.RefreshWithId(GetDifficultyId(difficulty));
        // Racing is allowed only when the car's rating does not exceed the required rating.
        raceButton.SetEnabled((reqRating >= rating));
    }

    private QuickUpgradesWindowItem GetItem(UpgradeType type, int level)
    {
        return items[type][level];
    }

    /// <summary>
    /// Refreshing right after the change moves the dot and updates stats and difficulty for the new
    /// stage.
    /// </summary>
    public void ItemClicked(UpgradeType type, int level)
    {
        this.currentCar.SetUsedUpgradeStage(type, level);
        Refresh();
    }

    /// <summary>
    /// Init has to run before Refresh, which reads the spawned items. RecordPreRaceUpgrades here is
    /// paired with RestorePreRaceUpgrades in Hide.
    /// </summary>
    public override void Show() {
        base.Show();
        Init();
        Refresh();
        EscapeButtonHandler.Register(this);
        CarManager.Instance.suppressAutomaticFitting = true;    // The will prevent CarFitter from trying to auto-fit every  time a upgrade is applied
		CarManager.Instance.RecordPreRaceUpgrades();
	}

    /// <summary>
    /// Turns automatic fitting back on and calls RestorePreRaceUpgrades, the counterpart of the
    /// record taken in Show.
    /// </summary>
    public override void Hide() {
        base.Hide();
        EscapeButtonHandler.Deregister(this);
        CarManager.Instance.suppressAutomaticFitting = false;
		CarManager.Instance.RestorePreRaceUpgrades();
	}

    /// <summary>
    /// Any value not listed falls back to the easy label id.
    /// </summary>
    string GetDifficultyId(RaceDifficulty raceDifficulty)
    {

        switch (raceDifficulty)
        {
            case RaceDifficulty.Easy:
                return "difficulty_easy";
            case RaceDifficulty.Challenging:
                return "difficulty_medium";
            case RaceDifficulty.Difficult:
                return "difficulty_hard";
            case RaceDifficulty.Impossible:
                return "difficulty_impossible";
            default:
                return "difficulty_easy";
        }
    }
	
	// Implementation of IEscapeBackable
	public void EscapeButtonAction()  {
		Hide();
	}
	
	private void RaceAction()
	{
		MenuControl.instance.GoRace();
	}
}
