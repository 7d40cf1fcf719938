/*
 * Static helpers that grade a race against a car rating or a time, and scale power toward a target
 * rating.
 */
using UnityEngine;

public class GameUtils
{
	public GameUtils ()
	{
	}
	
	public static RaceDifficulty CalcRelativeDifficulty(int raceDifficulty, int carRating)
	{
		// Grades by margin. With difficulty 100, a rating of 130 fails 145 but beats 115, so the
		// race is Challenging; a rating of 55 or below is Impossible.
		if(carRating > raceDifficulty + 45)
			return RaceDifficulty.Easy;
		else if(carRating > raceDifficulty + 15)
			return RaceDifficulty.Challenging;
		else if(carRating > raceDifficulty - 45)
			return RaceDifficulty.Difficult;
		
		return RaceDifficulty.Impossible;
	}

	public static RaceDifficulty CalcRelativeDifficultyByTime(int raceTime, int playerTime){
		int timeDiff = raceTime - playerTime;


		if (timeDiff > 500) {
			return RaceDifficulty.Easy;
		} else if(timeDiff > 250) {
			return RaceDifficulty.Challenging;
		} else if(timeDiff > 0) {
			return RaceDifficulty.Difficult;
		}

		return RaceDifficulty.Impossible;
	}
	
	public static float GetPowerMultiplier(int currentRating, int targetRating)
	{
		// Moves one fifth of the way from 1 toward target/current, so ratings 100 and 80 give
		// 0.96.
		return 1f - (1f - ((float)targetRating / (float)currentRating)) / 5f;
	}
	
}
