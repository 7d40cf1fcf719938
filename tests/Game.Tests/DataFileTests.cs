/*
 * Starts the game once and checks what it loaded: five race tiers numbered 1 to 5 in order, each
 * with a car to buy, the tutorial cars, translated strings, the build's texture setting, and
 * matching keys across all translation files.
 */
using Xunit;

public class DataFileTests
{
	[Fact]
	public void StartLoadsGamedataTranslationAndBuildInfo()
	{
		GameStart.Ensure();

		RaceTier[] tiers = GameData.instance.raceTiers;
		Assert.Equal(5, tiers.Length);
		for (int tier = 1; tier <= 5; tier++)
		{
			// Index 0 holds tier 1, so tier n must sit at index n - 1.
			Assert.Equal(tier, tiers[tier - 1].Tier);
			Assert.True(CarManager.Instance.GetCarCountForTier(tier, false) > 0, "no car to buy in tier " + tier);
		}
		// The tutorial's player car and opponent car.
		Assert.NotNull(CarManager.Instance.GetCar("13"));
		Assert.NotNull(CarManager.Instance.GetCar("11"));
		Assert.NotEqual("#ARGH", StringManager.Get("popup_ok"));
		// The name of tier 1's first boss race must resolve too, not just a menu string.
		Assert.NotEqual("#ARGH", StringManager.Get(tiers[0].bossRaceGroup.races[0].NameId));
		Assert.Equal("ETC", BuildInfo.textureCompression);

		// Every offered language's translation file parses and holds exactly en.xml's keys.
		var keys = FileManager.ParseTranslationFile("XML/Translation/en").Keys;
		foreach (string id in StringManager.supportedLangs)
			Assert.Equal(keys, FileManager.ParseTranslationFile("XML/Translation/" + id).Keys);
	}
}
