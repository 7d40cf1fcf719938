/*
 * Shows a race's distance, relative difficulty and win rewards. The first SetInfo overload works
 * out the difficulty from the player's car and passes it to the second, which sets the sprites,
 * text and reward groups. Both overloads run Init, which widens the premium layout bounds by
 * screen aspect only once.
 */
using UnityEngine;

public class RaceInfoDisplayGroup : MonoBehaviour {
	public SpriteRenderer distancePic;
	public SpriteRenderer difficultyPic;

	public TMPStringLabel difficultyDisplay;

	public SpritableTextMeshPro cashRewardDisplay, premiumRewardDisplay;

	public GameObject distanceGroup, difficultyGroup, cashRewardGroup, premiumRewardGroup;

	public float withPremiumStartX = -117.8083f;
	public float withPremiumEndX = 115.037f;
	public float withoutPremiumStartX = -117.8083f;
	public float withoutPremiumEndX = 115.037f;

	private bool initialized = false;

	/// <summary>
	/// Scales only the with-premium bounds. For ScreenAspectRaw 1.7778, k = (1.3333 + 1) / 2 ≈
	/// 1.1667, so the start X of -117.81 becomes about -137.44. The flag stops repeated calls from
	/// compounding the scale.
	/// </summary>
	private void Init() {
		if (!initialized) {
			float k = (Device.ScreenAspectRaw / 1.3333334f + 1f) / 2f;
			withPremiumStartX *= k;
			withPremiumEndX *= k;
			initialized = true;
		}
	}

	public void SetInfo(RaceData race, bool boostActive = false) {
		Init();

		// Difficulty stays Easy when the player owns no cars, and daily races are always
		// Challenging. Other races compare the race's target time with the current car's simulated
		// time, with or without boost.
		RaceDifficulty difficulty = RaceDifficulty.Easy;
		if (CarManager.Instance.PlayerHasAnyCars()) {
			if (race.Variant == RaceVariant.Daily) {
				difficulty = RaceDifficulty.Challenging;
			} else {
				difficulty = RaceManager.Instance.CalcRelativeDifficultyByTime(race.Tier, race.targetTime, CarManager.Instance.CurrentPlayerCar.GetParams().GetSimTime(false, boostActive));
			}
		}

		SetInfo(race, difficulty);
	}

	public void SetInfo(RaceData race, RaceDifficulty relativeDifficulty) {
		Init();

		distancePic.sprite = MenuSprites.Instance.GetDistanceSprite(race.distance);
		difficultyPic.sprite = MenuSprites.Instance.GetDifficultySprite(relativeDifficulty);
		if (difficultyDisplay != null) {
			difficultyDisplay.RefreshWithId(GetDifficultyId(relativeDifficulty));
		}

		Reward winReward = race.winReward;

		if (cashRewardDisplay != null) {
			// "n0" prints the whole number with group separators as numberFormatter defines them.
			cashRewardDisplay.SetText(winReward.Cash.ToString("n0", FormatHelper.numberFormatter));
		}
		if (premiumRewardDisplay != null) {
			premiumRewardDisplay.SetText(winReward.PremiumCurrency.ToString("n0", FormatHelper.numberFormatter));
		}

		// A group shows only when its amount is positive.
		cashRewardGroup.SetActive(winReward.Cash > 0);
		premiumRewardGroup.SetActive(winReward.PremiumCurrency > 0);

		DistributeGroups(winReward.PremiumCurrency > 0);
	}

	private string GetDifficultyId(RaceDifficulty raceDifficulty) {
		switch (raceDifficulty) {
			case RaceDifficulty.Easy:
				return "difficulty_easy";
			case RaceDifficulty.Challenging:
				return "difficulty_medium";
			case RaceDifficulty.Difficult:
				return "difficulty_hard";
			case RaceDifficulty.Impossible:
				return "difficulty_impossible";
		}

		// Unlisted values fall back to the easy label.
		return "difficulty_easy";
	}

	private void DistributeGroups(bool hasPremiumReward) {
		int groupCount = 2;
		// The count starts at 2 and adds one for each visible reward group, e.g. cash alone gives
		// 3.
		if (cashRewardGroup.activeSelf) {
			++groupCount;
		}
		if (premiumRewardGroup.activeSelf) {
			++groupCount;
		}
	}
}
