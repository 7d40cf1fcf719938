/*
 * Keeps session and race statistics in static fields. The session count is stored in PlayerPrefs,
 * and Init loads it, adds one and saves it again. RaceCompleted sends each result to the win or
 * loss bookkeeping. That updates the counters, the run of losses on one race, and a ten-slot ring
 * of recent results that GetWonRaceCountIn and IsLastRaceWon read.
 */
using UnityEngine;

/// <summary>
/// Game session info.
/// </summary>
public class GameSessionInfo
{
	const string PrefsKey = "SessionCount";
	public static int sessionNumber;
	public static bool askedAboutLowFuel = false;
	public static RaceData lastRaceData = null;
	public static int timesLostLastRace = 0;
	public static bool isViewingPromotion;
	public static int winCount;
	public static int gameBalance; // +1 when win, -1 when lose, never below zero
	public static int winsInARow;
	public static int totalWinCount;
	public static int totalLoseCount;
	public static int totalGameCount;
	/// <summary>
	/// The next ring slot to write. It goes back to 0 after the last slot.
	/// </summary>
	private static int lastRaceIndex;
	/// <summary>
	/// A null slot has not been filled yet, a true slot is a win and a false slot is a loss.
	/// </summary>
	public static bool?[] lastRaceStates = new bool?[10];

	public static int resultsOfferShownTimes = 0;
	public static int resultsOfferClicks = 0;
	public static bool resultsOfferIAPClicked = false;

	public static bool manuallyEnteredIntoStarter = false;

	public static int iapsBought;

	public static void Init()
	{
		Load();
		sessionNumber++;
		Save();
	}

	public static void RaceCompleted(RaceData raceData, bool playerWon)
	{
		if (playerWon)
		{
			RaceWon(raceData);
		}
		else
		{
			RaceLost(raceData);
		}
	}

	private static void RaceWon(RaceData raceData)
	{
		winCount++;
		winsInARow++;
		gameBalance++;
		totalWinCount++;
		ResetLostRaces();

		lastRaceStates[lastRaceIndex] = true;
		lastRaceIndex++;
		if (lastRaceIndex >= lastRaceStates.Length)
		{
			lastRaceIndex = 0;
		}
	}

	private static void RaceLost(RaceData raceData)
	{
		totalLoseCount++;
		winsInARow = 0;
		gameBalance--;
		if (gameBalance < 0)
		{
			gameBalance = 0;
		}
		// Races are compared by reference. Losing a different RaceData instance starts the count
		// again at 1, and a win clears it through ResetLostRaces.
		if (lastRaceData == null || lastRaceData != raceData)
		{
			lastRaceData = raceData; // init or reset
			timesLostLastRace = 1;
		}
		else
		{
			timesLostLastRace++;
		}

		lastRaceStates[lastRaceIndex] = false;
		lastRaceIndex++;
		if (lastRaceIndex >= lastRaceStates.Length)
		{
			lastRaceIndex = 0;
		}
	}

	// if there are less items, return null
	public static int? GetWonRaceCountIn(int itemCount)
	{
		// Looks back itemCount slots, starting from the most recent result. Only filled slots are
		// counted. For example, after the results W, L, W, asking for 2 returns 1, while asking
		// for 5 returns null. An itemCount of zero or less returns 0.
		int count = 0;
		int wonCount = 0;
		for (int i = 0; i < itemCount; i++)
		{
			int j = Helper.ClampRepeat(lastRaceIndex - i - 1, 0, lastRaceStates.Length - 1);
			if (lastRaceStates[j] != null)
			{
				count++;
				if (lastRaceStates[j].Value)
				{
					wonCount++;
				}
			}
		}

		if (count >= itemCount)
		{
			return wonCount;
		}
		else
		{
			return null;
		}
	}

	public static bool IsFirst()
	{
		return sessionNumber == 1;
	}

	public static bool IsLastRaceWon()
	{
		int j = Helper.ClampRepeat(lastRaceIndex - 1, 0, lastRaceStates.Length - 1);
		// An empty slot reads as false, so before any race this returns false.
		return lastRaceStates[j] ?? false;
	}

	public static void ResetLostRaces()
	{
		lastRaceData = null;
		timesLostLastRace = 0;
	}

	private static void Load()
	{
		// GetInt returns 0 when the key is missing, so the first launch becomes session 1 and
		// IsFirst is true.
		sessionNumber = PlayerPrefs.GetInt(PrefsKey);
	}

	private static void Save()
	{
		PlayerPrefs.SetInt(PrefsKey, sessionNumber);
	}

}
