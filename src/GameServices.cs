/*
 * Wraps the Prime31 Google Play Games plugin for sign-in, achievements, leaderboards, sharing and
 * cloud snapshot loading, all through static members. Init subscribes to the plugin's events and
 * then starts sign-in. The sign-in callbacks mark the startup snapshot step as done, start the
 * Loader, run any deferred action, and resend achievements and scores that were kept locally.
 * Scores are first written to PlayerPrefs as pipe-separated id|score pairs, so the best value
 * survives while the player is signed out. The firstSnapshotProcessed and isLoadingSnapshot flags
 * coordinate cloud data loading with the startup Loader.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;
using Prime31;

public static class GameServices 
{
	#region STATIC FIELDS
	/// <summary>
	/// Guards Init so the plugin events are not subscribed a second time.
	/// </summary>
	static bool initialized = false;
	public static string defaultShareMessage = string.Empty;
	public static string defaultShareUrl = string.Empty;
	#endregion
	static bool logEnagled = true;
	/// <summary>
	/// Becomes true once startup has settled on its data source: Drive turned off, offline, sign-in
	/// failed, or a snapshot that was empty, failed or applied. PlayerAuthenticated calls
	/// LoadSnapshot only while this is false.
	/// </summary>
	public static bool firstSnapshotProcessed = false;
	/// <summary>
	/// Set by LoadSnapshot and cleared by the snapshot load callbacks, so a second call to
	/// LoadSnapshot does nothing while this is set.
	/// </summary>
	static bool isLoadingSnapshot = false;

	/// <summary>
	/// Must be set before Init. When false, Init marks the first snapshot as processed straight
	/// away and ListenForEvents leaves out the snapshot handlers.
	/// </summary>
	public static bool useGoogleDrive = true;

	/// <summary>
	/// Filled from the "totalraces" entry of the first snapshot that gets applied.
	/// </summary>
	public static string snapProgress;

	#region MAPS

	/// <summary>
	/// GetAchieveBundleId also reads this map by casting a numeric string to AchievID, so an id
	/// that is not listed here throws KeyNotFoundException.
	/// </summary>
	static readonly Dictionary<AchievID, string> achievIDMap = new Dictionary<AchievID, string>()
	{
		{AchievID.ExampleAchieve, "empty_id"},
		{AchievID.ShiftingMaster, "ACHIEVEMENT_ID_SHIFTING_MASTER"},
		{AchievID.StartingMaster, "ACHIEVEMENT_ID_STARTING_MASTER"},
		{AchievID.IKnowHowToShift, "ACHIEVEMENT_ID_I_KNOW_HOW_TO_SHIFT"},
		{AchievID.IKnowHowToStart, "ACHIEVEMENT_ID_I_KNOW_HOW_TO_START"},
		{AchievID.LuckyDriver, "ACHIEVEMENT_ID_LUCKY_DRIVER"},
		{AchievID.SkilledDriver, "ACHIEVEMENT_ID_SKILLED_DRIVER"},
		{AchievID.MasterDriver, "ACHIEVEMENT_ID_MASTER_DRIVER"},
		{AchievID.SerialWinner, "ACHIEVEMENT_ID_SERIAL_WINNER"},
		{AchievID.ThisIsYourDay, "ACHIEVEMENT_ID_THIS_IS_YOUR_DAY"},
		{AchievID.LoyalCustomer, "ACHIEVEMENT_ID_LOYAL_CUSTOMER"},
		{AchievID.CarCollector, "ACHIEVEMENT_ID_CAR_COLLECTOR"},
		{AchievID.ShoppingManiac, "ACHIEVEMENT_ID_SHOPPING_MANIAC"},
		{AchievID.UpgradesManiac, "ACHIEVEMENT_ID_UPGRADES_MANIAC"},
		{AchievID.DocksBossBattlesCompleted, "ACHIEVEMENT_ID_DOCKS_BOSS_BATTLES_COMPLETED"},
		{AchievID.DocksAllRacesCompleted, "ACHIEVEMENT_ID_DOCKS_ALL_RACES_COMPLETED"},
		{AchievID.SuburbsBossBattlesCompleted, "ACHIEVEMENT_ID_SUBURBS_BOSS_BATTLES_COMPLETED"},
		{AchievID.SuburbsAllRacesCompleted, "ACHIEVEMENT_ID_SUBURBS_ALL_RACES_COMPLETED"},
		{AchievID.HighwayBossBattlesCompleted, "ACHIEVEMENT_ID_HIGHWAY_BOSS_BATTLES_COMPLETED"},
		{AchievID.HighwayAllRacesCompleted, "ACHIEVEMENT_ID_HIGHWAY_ALL_RACES_COMPLETED"},
		{AchievID.LittleAsiaBossBattlesCompleted, "ACHIEVEMENT_ID_LITTLE_ASIA_BOSS_BATTLES_COMPLETED"},
		{AchievID.LittleAsiaAllRacesCompleted, "ACHIEVEMENT_ID_LITTLE_ASIA_ALL_RACES_COMPLETED"},
		{AchievID.DowntownBossBattlesCompleted, "ACHIEVEMENT_ID_DOWNTOWN_BOSS_BATTLES_COMPLETED"},
		{AchievID.DowntownAllRacesCompleted, "ACHIEVEMENT_ID_DOWNTOWN_ALL_RACES_COMPLETED"},
		{AchievID.EngineTweaker, "ACHIEVEMENT_ID_ENGINE_TWEAKER"},
		{AchievID.NitrousTweaker, "ACHIEVEMENT_ID_NITROUS_TWEAKER"},
		{AchievID.IntakeTweaker, "ACHIEVEMENT_ID_INTAKE_TWEAKER"},
		{AchievID.TurboTweaker, "ACHIEVEMENT_ID_TURBO_TWEAKER"},
		{AchievID.BodyTweaker, "ACHIEVEMENT_ID_BODY_TWEAKER"},
		{AchievID.TiresTweaker, "ACHIEVEMENT_ID_TIRES_TWEAKER"},
		{AchievID.GearboxTweaker, "ACHIEVEMENT_ID_GEARBOX_TWEAKER"},
		{AchievID.JustOneMoreRace, "ACHIEVEMENT_ID_JUST_ONE_MORE_RACE"},
		{AchievID.Millionare, "ACHIEVEMENT_ID_MILLIONARE"},
		{AchievID.CarOfYourDreams, "ACHIEVEMENT_ID_CAR_OF_YOUR_DREAMS"},
		{AchievID.Master, "ACHIEVEMENT_ID_MASTER"},
		{AchievID.LoyalPlayer, "ACHIEVEMENT_ID_LOYAL_PLAYER"},
		{AchievID.ModifiedRacer, "ACHIEVEMENT_ID_MODIFIED_RACER"},
		{AchievID.DocksKing, "ACHIEVEMENT_ID_DOCKS_KING"},
		{AchievID.SuburbsKing, "ACHIEVEMENT_ID_SUBURBS_KING"},
		{AchievID.HighwayKing, "ACHIEVEMENT_ID_HIGHWAY_KING"},
		{AchievID.LittleAsiaKing, "ACHIEVEMENT_ID_LITTLE_ASIA_KING"},
		{AchievID.DowntownKing, "ACHIEVEMENT_ID_DOWNTOWN_KING"},
	};

	/// <summary>
	/// TryReportTimeAndDistance falls back to empty_id when the tier or distance does not match,
	/// and that key maps to the "empty_id" string.
	/// </summary>
	static readonly Dictionary<LeaderboardID, string> leaderboardIDMap = new Dictionary<LeaderboardID, string>() 
	{
		{LeaderboardID.ExampleLeaderboard, "empty_id"},
		{LeaderboardID.AllPerfectStarts, "LEADERBOARD_ID_ALL_PERFECT_STARTS"},
		{LeaderboardID.AllPerfectShifts, "LEADERBOARD_ID_ALL_PERFECT_SHIFTS"},
		{LeaderboardID.TotalDistance, "LEADERBOARD_ID_TOTAL_DISTANCE"},
		{LeaderboardID.TotalCashEarned, "LEADERBOARD_ID_TOTAL_CASH_EARNED"},
		{LeaderboardID.CollectedCars, "LEADERBOARD_ID_COLLECTED_CARS"},
		{LeaderboardID.Tier_1_BestTimeQuarterMile, "LEADERBOARD_ID_TIER_1_BEST_TIME_QUARTER_MILE"},
		{LeaderboardID.Tier_1_BestTimeHalfMile, "LEADERBOARD_ID_TIER_1_BEST_TIME_HALF_MILE"},
		{LeaderboardID.Tier_2_BestTimeQuarterMile, "LEADERBOARD_ID_TIER_2_BEST_TIME_QUARTER_MILE"},
		{LeaderboardID.Tier_2_BestTimeHalfMile, "LEADERBOARD_ID_TIER_2_BEST_TIME_HALF_MILE"},
		{LeaderboardID.Tier_3_BestTimeQuarterMile, "LEADERBOARD_ID_TIER_3_BEST_TIME_QUARTER_MILE"},
		{LeaderboardID.Tier_3_BestTimeHalfMile, "LEADERBOARD_ID_TIER_3_BEST_TIME_HALF_MILE"},
		{LeaderboardID.Tier_4_BestTimeQuarterMile, "LEADERBOARD_ID_TIER_4_BEST_TIME_QUARTER_MILE"},
		{LeaderboardID.Tier_4_BestTimeHalfMile, "LEADERBOARD_ID_TIER_4_BEST_TIME_HALF_MILE"},
		{LeaderboardID.Tier_5_BestTimeQuarterMile, "LEADERBOARD_ID_TIER_5_BEST_TIME_QUARTER_MILE"},
		{LeaderboardID.Tier_5_BestTimeHalfMile, "LEADERBOARD_ID_TIER_5_BEST_TIME_HALF_MILE"},
		{LeaderboardID.PersonalBestTimeQuarterMile, "LEADERBOARD_ID_PERSONAL_BEST_TIME_QUARTER_MILE"},
		{LeaderboardID.PersonalBestTimeHalfMile, "LEADERBOARD_ID_PERSONAL_BEST_TIME_HALF_MILE"},
		{LeaderboardID.empty_id, "empty_id"}
	};
	#endregion

	/// <summary>
	/// Raised on every successful sign-in, after the Loader has been started.
	/// </summary>
	public static event System.Action PlayerAuthdEvent;
	/// <summary>
	/// Holds a single action to run after sign-in. Callers assign it rather than add to it, so a
	/// newer request replaces an older one. It is cleared both when sign-in succeeds and when it
	/// fails.
	/// </summary>
	public static event System.Action afterSignInEvent;
	
	/// <summary>
	/// Event handlers are hooked before sign-in starts so the sign-in result has a handler. Sign-in
	/// is skipped when the player is already signed in.
	/// </summary>
	public static void Init()
	{
		if (!initialized)
		{	
			ListenForEvents();
			
			if (!IsPlayerAuthenticated())
			{
				AuthenticatePlayer();
			}
			
			initialized = true;
			if (!useGoogleDrive)
			{
				firstSnapshotProcessed = true;
			}
		}
	}

	/// <summary>
	/// When there is no network, the plugin is not called at all. Startup then goes on with local
	/// data, the same way as after a failed sign-in.
	/// </summary>
	public static void AuthenticatePlayer()
	{
		if (Application.internetReachability != NetworkReachability.NotReachable)
		{
			PlayGameServices.authenticate();
		}
		else
		{
			firstSnapshotProcessed = true;
			if (Loader.instance != null)
			{
				Loader.instance.LoadManualStart();
			}
		}
	}
	
	public static bool IsPlayerAuthenticated()
	{
		return PlayGameServices.isSignedIn();
	}
	
	/// <summary>
	/// Returns "Player" when nobody is signed in.
	/// </summary>
	public static string GetPlayerName()
	{	
		if(IsPlayerAuthenticated())
		{
			GPGPlayerInfo playerInfo = PlayGameServices.getLocalPlayerInfo();
			return playerInfo.name;
		}
		else
		{
			return "Player";
		}
	}

	public static void LogOut()
	{
		PlayGameServices.signOut();
	}
	
	#region LEADERBOARDS / ACHIEVEMENT
	public static void ShowGameCenter()
	{
	}
	
	/// <summary>
	/// When not signed in, it stores itself as the after-sign-in action and starts sign-in, so the
	/// leaderboard screen opens from PlayerAuthenticated. When offline, the action stays pending
	/// until a later sign-in succeeds or fails.
	/// </summary>
	public static void ShowLeaderboards()
	{
		if (!IsPlayerAuthenticated())
		{
			afterSignInEvent = ShowLeaderboards;
			AuthenticatePlayer();
			return;
		}

		PlayGameServices.showLeaderboards();
	}
	
	public static void ShowAchievements()
	{
		if (!IsPlayerAuthenticated())
		{
			afterSignInEvent = ShowAchievements;
			AuthenticatePlayer();
			return;
		}
		
		PlayGameServices.showAchievements();
	}	
	
	/// <summary>
	/// Takes a raw platform ID. When not signed in it does nothing, and nothing is kept for a later
	/// retry.
	/// </summary>
	public static void ReportAchiev(string achievID)
	{
		if (IsPlayerAuthenticated())
		{
			PlayGameServices.unlockAchievement(achievID, true);
		}
	}

	public static void ReportAchiev(AchievID achievID)
	{
		if (IsPlayerAuthenticated())
		{
			PlayGameServices.unlockAchievement(achievIDMap[achievID], true);
		}
	}

	/// <summary>
	/// Unlike scores, these steps are not kept locally when the player is signed out.
	/// </summary>
	public static void IncrementAchiev(AchievID achievID, int numSteps)
	{
		if (IsPlayerAuthenticated())
		{
			PlayGameServices.incrementAchievement(achievIDMap[achievID], numSteps);
		}
	}

	/// <summary>
	/// Looks up the enum in leaderboardIDMap, so a missing entry throws before anything is saved.
	/// </summary>
	public static void ReportScore(LeaderboardID leadeboardID, long score, bool isTime = false)
	{
		ReportScore(leaderboardIDMap[leadeboardID], score, isTime);
	}

	/// <summary>
	/// Widens the score through ProcessScore and then goes on to the long overload.
	/// </summary>
	public static void ReportScore(LeaderboardID leadeboardID, int score, bool isTime = false)
	{
		ReportScore(leadeboardID, ProcessScore(score), isTime);
	}

	/// <summary>
	/// Scores of zero or less are dropped before anything is stored. A valid score is saved locally
	/// first, so it is kept while signed out and TryReportSavedScores sends it again after sign-in.
	/// </summary>
	public static void ReportScore(string leaderboardID, long score, bool isTime = false)
	{
		if(score <= 0)
		{
			ScoreReportFailed("trying to report 0 or less score");
			return;
		}

		SaveReportScoreData(leaderboardID, score, isTime);
		if (IsPlayerAuthenticated())
		{
			PlayGameServices.submitScore(leaderboardID, score, string.Empty);
		}
	}

	/// <summary>
	/// Picks the leaderboard for the tier and distance, using tiers 1 to 5 and quarter or half
	/// mile. Any other tier or distance leaves empty_id, and that score is still reported. The
	/// personal-best boards are used only when overallBest is true.
	/// </summary>
	public static void TryReportTimeAndDistance(int time, int tier, string carId, RaceDistance distance, float totalDistance, bool overallBest)
	{
		LeaderboardID id = LeaderboardID.empty_id;
		if (distance == RaceDistance.Quarter)
		{
			if (tier == 1)
			{
				id = LeaderboardID.Tier_1_BestTimeQuarterMile;
			}
			else if (tier == 2)
			{
				id = LeaderboardID.Tier_2_BestTimeQuarterMile;
			}
			else if (tier == 3)
			{
				id = LeaderboardID.Tier_3_BestTimeQuarterMile;
			}
			else if (tier == 4)
			{
				id = LeaderboardID.Tier_4_BestTimeQuarterMile;
			}
			else if (tier == 5)
			{
				id = LeaderboardID.Tier_5_BestTimeQuarterMile;
			}
		}
		else if (distance == RaceDistance.Half)
		{
			if (tier == 1)
			{
				id = LeaderboardID.Tier_1_BestTimeHalfMile;
			}
			else if (tier == 2)
			{
				id = LeaderboardID.Tier_2_BestTimeHalfMile;
			}
			else if (tier == 3)
			{
				id = LeaderboardID.Tier_3_BestTimeHalfMile;
			}
			else if (tier == 4)
			{
				id = LeaderboardID.Tier_4_BestTimeHalfMile;
			}
			else if (tier == 5)
			{
				id = LeaderboardID.Tier_5_BestTimeHalfMile;
			}
		}		

		ReportScore(id, time, true);
		// Distance is sent in hundredths, and Convert.ToInt32 rounds rather than truncates. So
		// 1.234 becomes 123.4 and then 123, while 0.004 becomes 0 and ReportScore drops it.
		ReportScore(LeaderboardID.TotalDistance, System.Convert.ToInt32(totalDistance * 100f), false);

		if (overallBest)
		{
			if (distance == RaceDistance.Quarter)
			{
				ReportScore(LeaderboardID.PersonalBestTimeQuarterMile, time, true);
			}
			else if (distance == RaceDistance.Half)
			{
				ReportScore(LeaderboardID.PersonalBestTimeHalfMile, time, true);
			}
		}
	}

	public static void TryReportTotalCash(long totalCash)
	{
		ReportScore(LeaderboardID.TotalCashEarned, totalCash);
	}

	public static void TryReportPerfetShiftsAndPerfectStarts(int idealshifts, int idealStarts)
	{
		ReportScore(LeaderboardID.AllPerfectShifts, idealshifts);
		ReportScore(LeaderboardID.AllPerfectStarts, idealStarts);
	}

	public static void TryReportCollectedCars(int carsCount)
	{
		ReportScore(LeaderboardID.CollectedCars, carsCount);
	}

	/// <summary>
	/// The stored string looks like "id|score|id|score|". An existing id keeps its best value: the
	/// higher one for normal scores, the lower one for times. For example, with "LB|90|" stored,
	/// the time 85 gives "LB|85|", but a normal score of 85 leaves 90. An id not found yet is added
	/// at the end.
	/// </summary>
	public static void SaveReportScoreData(string leaderboardId, long score, bool isTime = false)
	{
		string allData = PlayerPrefs.GetString("SavedReportScoreData");

		bool isFirst = true;

		if (!string.IsNullOrEmpty(allData))
		{			
			string[] separateData = allData.Split(new char[] { '|'});
			
			for (int i = 0; i < separateData.Length; i++)
			{	
				if (!string.IsNullOrEmpty(separateData[i]) && separateData[i].Equals(leaderboardId)) 
				{
					isFirst = false;

					if (!isTime)
					{
						if (System.Convert.ToInt64(separateData[i + 1]) < score)
						{
							separateData[i+1] = score.ToString();
						}
					}
					else
					{
						if (System.Convert.ToInt64(separateData[i + 1]) > score)
						{
							separateData[i+1] = score.ToString();
						}
					}

					break;
				}
			}

			allData = string.Empty;

			// Rebuilding drops empty tokens, so the empty piece after the final '|' never piles
			// up.
			for (int j = 0; j < separateData.Length; j++)
			{
				if (!string.IsNullOrEmpty(separateData[j]))
				{
					allData += separateData[j] + "|";
				}
			}
		}
		
		if (isFirst)
		{
			allData += leaderboardId + "|" + score + "|";
		}

		PlayerPrefs.SetString("SavedReportScoreData", allData);
	}

	public static void UpdateReportScoreData(LeaderboardID leaderboardId)
	{
		UpdateReportScoreData(leaderboardIDMap[leaderboardId]);
	}

	/// <summary>
	/// Removes every pair whose id matches by blanking both the id and its score, then rebuilds the
	/// string without the empty pieces. An empty result is still written back.
	/// </summary>
	public static void UpdateReportScoreData(string leaderboardId)
	{
		string allData = PlayerPrefs.GetString("SavedReportScoreData");
		
		if (!string.IsNullOrEmpty(allData))
		{			
			string[] separateData = allData.Split(new char[] { '|'});
			
			for (int i = 0; i < separateData.Length; i++)
			{
				if (!string.IsNullOrEmpty(separateData[i]) && separateData[i].Equals(leaderboardId)) 
				{
					separateData[i] = separateData[i + 1] = string.Empty;
				}
			}
			
			allData = string.Empty;
			
			for (int j = 0; j < separateData.Length; j++)
			{
				if (!string.IsNullOrEmpty(separateData[j]))
				{
					allData += separateData[j] + "|";
				}
			}
			
			PlayerPrefs.SetString("SavedReportScoreData", allData);
		}
	}

	public static void LoadLeaderboardData(LeaderboardID leadeboardID, int positionsToGet, bool getTop)
	{
	}

	public static void LoadAchievementsData()
	{
	}
	#endregion
	
	/// <summary>
	/// Every int score passes through this single conversion point before it is reported. For now
	/// it returns the value unchanged.
	/// </summary>
	static long ProcessScore(int preScore)
	{
		return preScore;
	}

	#region IMAGE
	/// <summary>
	/// On Android, when signed in and an avatar URI exists, it asks the plugin to load the profile
	/// image. It returns null on every path.
	/// </summary>
	public static string[] GetPlayerData()
	{
		GPGPlayerInfo playerInfo = PlayGameServices.getLocalPlayerInfo();

        if (Application.platform == RuntimePlatform.Android && playerInfo.avatarUri != null)
		{
			if(!IsPlayerAuthenticated())
			{
				return null;
			}
			
			PlayGameServices.loadProfileImageForUri(playerInfo.avatarUri);
		}
		
		return null;
		
	}

	public static void Share() 
	{
		Share(defaultShareMessage, defaultShareUrl);
	}

	public static void Share(string initialMessage) 
	{
		Share(initialMessage, defaultShareUrl);
	}

	/// <summary>
	/// The share dialog is shown only to a signed-in player. Otherwise nothing happens.
	/// </summary>
	public static void Share(string initialMessage, string url)
	{
		if (IsPlayerAuthenticated())
		{
			PlayGameServices.showShareDialog(initialMessage, url);
		}
	}

	[System.Obsolete]
	public static void ShowPlusOneButton()
	{
	}

	[System.Obsolete]
	public static void HidePlusOneButton()
	{
	}
	#endregion
	
	#region EVENTS
	
	/// <summary>
	/// Treats the message as a leaderboard ID and removes that id's locally saved score.
	/// </summary>
	static void ScoreReported(string message)
	{
		UpdateReportScoreData(message);
	}
	
	static void ScoreReportFailed(string reason)
	{
	}
	
	/// <summary>
	/// Marks each achievement whose platform ID matches as reported, so TryReportSavedAchieves
	/// skips it. Every entry's id must be a numeric string for GetAchieveBundleId to work.
	/// </summary>
	static void AchievReported(string message)
	{
		foreach (KeyValuePair<string, Achievement> entry in AchievementManager.Instance.achievements)
        {
			if (message == GetAchieveBundleId(entry.Value.id))
			{
				entry.Value.reportedToServices = true;
			}
		}
	}
	
	static void AchievReportFailed(string reason)
	{
	}

	/// <summary>
	/// Sets the in-progress flag only when Drive is on, the player is signed in and no load is
	/// already flagged.
	/// </summary>
	public static void LoadSnapshot()
	{
		if (useGoogleDrive)
		{
			if(!isLoadingSnapshot && IsPlayerAuthenticated())
			{
				isLoadingSnapshot = true;
			}
		}
	}
	
	/// <summary>
	/// Adapts the plugin event's string parameter, which is ignored.
	/// </summary>
	static void PlayerAuthenticatedAnd(string param)
	{
		PlayerAuthenticated();
	}
	
	/// <summary>
	/// Runs these steps in order: request a snapshot if the first one is not yet processed, start
	/// the Loader, raise the public event, run the pending action, then resend unreported
	/// achievements, save achievement state and resend saved scores.
	/// </summary>
	static void PlayerAuthenticated()
	{
        if (!firstSnapshotProcessed && useGoogleDrive)
        {
            LoadSnapshot();
        }
        
        if (Loader.instance != null)
        {
            Loader.instance.LoadManualStart();
        }
        
        if (PlayerAuthdEvent != null)
        {
            PlayerAuthdEvent();
        }
        
        // The action is copied and cleared before it is called, so an action that sets
        // afterSignInEvent again keeps that new value.
        System.Action pending = afterSignInEvent;
        afterSignInEvent = null;
        if (pending != null)
        {
            pending();
        }
        
        TryReportSavedAchieves();
        AchievementManager.Instance.Save();
        TryReportSavedScores();
	}
	
	/// <summary>
	/// Dropping the pending action stops a deferred screen from opening after some later sign-in.
	/// Marking the snapshot step as done lets startup go on with local data.
	/// </summary>
	static void PlayerAuthFailed(string reason)
	{
		afterSignInEvent = null;
		firstSnapshotProcessed = true;

		if(Loader.instance != null)
		{
			Loader.instance.LoadManualStart();
		}
	}
	
	/// <summary>
	/// Creates the plugin's listener object under the persistent anchor, then hooks the sign-in,
	/// snapshot and score events. Init calls this only once, which stops the handlers being added
	/// twice.
	/// </summary>
	static void ListenForEvents()
	{
		GPGSEventListener listener = CreationHelper.SpawnScriptInstance<GPGSEventListener>(PersistentAnchor.Get());
		listener.name = "GPGSEventListener";

		GPGManager.authenticationSucceededEvent += PlayerAuthenticatedAnd;
		GPGManager.authenticationFailedEvent += PlayerAuthFailed;

		if (useGoogleDrive)
		{
			GPGManager.saveSnapshotSucceededEvent += SaveSnapshotSuccess;
			GPGManager.saveSnapshotFailedEvent += SaveSnapshotFailed;
			GPGManager.loadSnapshotSucceededEvent += LoadSnapshotSuccess;
			GPGManager.loadSnapshotFailedEvent += LoadSnapshotFailed;
		}

		GPGManager.submitScoreSucceededEvent += ScoreReportedAnd;
		GPGManager.submitScoreFailedEvent += ScoreReportFailedAnd;
	}
	
	/// <summary>
	/// Adapts the plugin's score event, and both of its arguments are ignored.
	/// </summary>
	static void ScoreReportedAnd(string leaderboardId, Dictionary<string,object> scoreReport)
	{
		ScoreReported(string.Empty);
	}
	
	static void ScoreReportFailedAnd(string leaderboardId, string error)
	{
		ScoreReportFailed(error);
	}
	
	static void AchieveUnlockedSuccess(string achievementId, bool newlyUnlocked)
	{
		AchievReported(achievementId);
	}
	
	static void AchieveUnlockFailed(string achievementId, string error)
	{
		AchievReportFailed(error);
	}
	
	public static void SaveSnapshotSuccess()
	{
	}
	
	public static void SaveSnapshotFailed(string error)
	{
	}
	
	/// <summary>
	/// Only the first snapshot after startup is applied. Empty data means startup goes on with
	/// local data. Otherwise the JSON is parsed into a string dictionary, which must contain a
	/// "totalraces" key or KeyNotFoundException is thrown. The raw JSON is then handed to
	/// DistributedPrefs, and every manager is reloaded through SaveManager before the Loader
	/// starts. Later snapshots only clear the loading flag.
	/// </summary>
	public static void LoadSnapshotSuccess(GPGSnapshot snapshot)
	{
		if (useGoogleDrive)
		{
			if (snapshot == null)
			{
				return;
			}
			string allData = Encoding.UTF8.GetString(snapshot.snapshotData);
			
			if (!firstSnapshotProcessed)
			{
				if (string.IsNullOrEmpty(allData))
				{
					firstSnapshotProcessed = true;

					if (Loader.instance != null)
					{
						Loader.instance.LoadManualStart();
					}
					
					return;
				}

				Dictionary<string, string> meta = LitJson.JsonMapper.ToObject<Dictionary<string, string>>(allData);
				snapProgress = meta["totalraces"];
				DistributedPrefs.loadedAndSnapshot = allData;
				
				Global.ForceReload(loadFromManager: true);

				PopupManager.ClearAll();
				
				firstSnapshotProcessed = true;

				if(Loader.instance != null)
				{
					Loader.instance.LoadManualStart();
				}
			}
			isLoadingSnapshot = false;
		}
	}
	
	/// <summary>
	/// Stores the current epoch time under GPSSNAP_DATE only when all of these hold: Drive is on,
	/// the player is signed in, either the Loader scene is not active or a delayed save is forced,
	/// the tutorial is done and no ad is showing. The forced flag is cleared only when the time is
	/// written.
	/// </summary>
	public static void SaveSnapshot(string key, byte[] data)
	{
		if (useGoogleDrive)
		{
			if (IsPlayerAuthenticated())
			{
				if (!Application.loadedLevelName.Equals("Loader") || SaveManager.isForcedDelayedSave)
				{
					if (TutorialManager.Instance.IsDone() && !AdManagerExample.isAdShowing)
					{
						PlayerPrefs.SetString("GPSSNAP_DATE", Prime31.DateTimeExtensions.toEpochTime(DateTime.Now).ToString());
						PlayerPrefs.Save();

						SaveManager.isForcedDelayedSave = false;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// During startup a failed load ends the wait and goes on with local data. After that, a
	/// failure only clears the loading flag.
	/// </summary>
	public static void LoadSnapshotFailed(string error)
	{
		if (useGoogleDrive)
		{
			if (!firstSnapshotProcessed)
			{
				firstSnapshotProcessed = true;

				if (Loader.instance != null)
	            {
	                Loader.instance.LoadManualStart();
	            }
			}
			isLoadingSnapshot = false;
		}
	}

	/// <summary>
	/// For example, "3" is cast to (AchievID)3 and looked up in the map. Text that is not a number
	/// throws FormatException, and a value that is not mapped throws KeyNotFoundException.
	/// </summary>
	public static string GetAchieveBundleId(string achieveId)
	{
		int id = System.Convert.ToInt32(achieveId);
		string bundleId = achievIDMap[(AchievID)id];
		return bundleId;
	}

	/// <summary>
	/// Steps through the pairs two tokens at a time. The empty token left after the final '|' sits
	/// at an even index and is skipped. Each resubmission saves again through SaveReportScoreData
	/// with the same value, so the stored entry does not change.
	/// </summary>
	public static void TryReportSavedScores()
	{
		string allData = PlayerPrefs.GetString("SavedReportScoreData");

		if (!string.IsNullOrEmpty(allData))
		{			
			string[] separateData = allData.Split(new char[] { '|'});
			
			for (int i = 0; i < separateData.Length; i += 2)
			{
				if (!string.IsNullOrEmpty(separateData[i]))
				{
					ReportScore(separateData[i], System.Convert.ToInt64(separateData[i + 1]));
				}
			}
		}
	}

	/// <summary>
	/// Sends again every achievement that is unlocked but not yet marked as reported.
	/// </summary>
	public static void TryReportSavedAchieves()
	{
		foreach (KeyValuePair<string, Achievement> entry in AchievementManager.Instance.achievements)
        {
			if (entry.Value.unlocked && !entry.Value.reportedToServices)
			{
				entry.Value.TryReportToGameServices();
			}
		}
		
	}
	
	public static void ResetPlayerData()
	{
	}
	#endregion
}
