using System.Collections.Generic;

/// <summary>
/// The posts the game can share. UpdateShareParameters fills one in (texts from StringManager,
/// description formatted with the given parameters) just before SocialMedia.TryShare posts it.
/// </summary>
public static class ShareList
{
	public enum ShareName
	{
		ShareForFuel,
		LevelUp,
		RaceWon
	}

	public static Dictionary<ShareName, SocialMedia.Share> shares = new Dictionary<ShareName, SocialMedia.Share>
	{
		{ ShareName.ShareForFuel, null },
		{ ShareName.LevelUp, null },
		{ ShareName.RaceWon, null }
	};

	public static void UpdateShareParameters(ShareName name, string[] tags, string[] descriptionParams, string fuelReward, string silverReward)
	{
		string key = "share_" + name.ToString().ToLower();
		string title = StringManager.Get(key + "_title");
		if (tags != null)
		{
			title += " " + string.Join(" ", tags);
		}
		string description = descriptionParams == null ? StringManager.Get(key + "_desc") : StringManager.Get(key + "_desc", descriptionParams);
		shares[name] = new SocialMedia.Share(title, title, description, int.Parse(fuelReward), int.Parse(silverReward));
	}
}
