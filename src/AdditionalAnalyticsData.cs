/*
 * Six running totals, each kept as an int pref under "analytics_" plus its own name. Every
 * property reads through Get and writes through Set, and each write goes to disk at once.
 */
using UnityEngine;

/// <summary>
/// Running totals that are reported with analytics events, kept in PlayerPrefs across sessions.
/// </summary>
public static class AdditionalAnalyticsData
{
	public static int TotalRefillsBought { get { return Get("TotalRefillsBought"); } set { Set("TotalRefillsBought", value); } }

	public static int TotalShopVisits { get { return Get("TotalShopVisits"); } set { Set("TotalShopVisits", value); } }

	public static int TotalStarterPacksPurchases { get { return Get("TotalStarterPacksPurchases"); } set { Set("TotalStarterPacksPurchases", value); } }

	public static int TotalMechanicBoosts1Bought { get { return Get("TotalMechanicBoosts1Bought"); } set { Set("TotalMechanicBoosts1Bought", value); } }

	public static int TotalMechanicBoosts2Bought { get { return Get("TotalMechanicBoosts2Bought"); } set { Set("TotalMechanicBoosts2Bought", value); } }

	public static int TotalMechanicBoosts3Bought { get { return Get("TotalMechanicBoosts3Bought"); } set { Set("TotalMechanicBoosts3Bought", value); } }

	private static int Get(string key)
	{
		// A counter that was never written reads 0, so on a fresh install every total starts at
		// zero.
		return PlayerPrefs.GetInt("analytics_" + key, 0);
	}

	private static void Set(string key, int value)
	{
		PlayerPrefs.SetInt("analytics_" + key, value);
		// Because each set saves, an increment survives even if the app is killed right after it.
		PlayerPrefs.Save();
	}
}
