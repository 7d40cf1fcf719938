using System;
using TMPro;
using UnityEngine;
using Xunit;

/// <summary>
/// Boss races. The results handler (MenuControl.StartFromRaceResults) needs the whole Menu
/// scene, so the test enters at its first call into the managers, RaceManager.RaceFinished; the AfterBossLoader
/// scene and the boss car pane get the objects their handlers touch.
/// </summary>
public class BossRaceTests
{
	static T Part<T>(Component parent) where T : Component
	{
		var go = new GameObject(typeof(T).Name);
		if (parent) go.transform.SetParent(parent.transform);
		return go.AddComponent<T>();
	}

	static SpritableTextMeshPro Text(Component parent)
	{
		var text = Part<SpritableTextMeshPro>(parent);
		text.tmPro = text.gameObject.AddComponent<TextMeshPro>();
		return text;
	}

	static GameObject[] Objects(Component parent, int count)
	{
		var objects = new GameObject[count];
		for (int i = 0; i < count; i++) objects[i] = Part<Transform>(parent).gameObject;
		return objects;
	}

	// The AfterBossLoader scene: the boss screen with the objects that its Setup fills.
	static BossMenuLoader loader;
	static void BuildAfterBossLoader()
	{
		loader = Part<BossMenuLoader>(null);
		loader.opponents = new OponentLoader[4];
		for (int i = 0; i < 4; i++)
		{
			OponentLoader o = loader.opponents[i] = Part<OponentLoader>(loader);
			o.bossId = i;
			o.nameOpponent = Text(o); o.boat = Text(o); o.number = Text(o);
			o.bossSprite = Part<SpriteRenderer>(o);
			o.underlay = Part<MeshRenderer>(o);
			o.sprites = new SpriteRenderer[0];
			o.dots = Objects(o, 3);
			o.infoGroup = Objects(o, 1)[0]; o.lockGroup = Objects(o, 1)[0];
		}
		loader.bossPic = Part<SpriteRenderer>(loader);
		loader.bossNamePic = Part<SpriteRenderer>(loader);
		loader.emblemSprite = Part<SpriteRenderer>(loader);
		loader.seasonText = Part<TextMeshPro>(loader);
		loader.checkboxGroup = Part<CheckboxGroup>(loader);
		loader.checkboxGroup.checkboxes = Objects(loader, 3);
		loader.checkboxGroup.checkmarks = new SpriteRenderer[3];
		for (int i = 0; i < 3; i++) loader.checkboxGroup.checkmarks[i] = Part<SpriteRenderer>(loader);
	}

	[Fact]
	public void RaceFinished_LastBossOfTier1_ShowsItOnBossScreenOpensTier2AndOffersTier1BossCar()
	{
		GameStart.Ensure();
		RaceManager rm = RaceManager.Instance;
		PromotionManager promos = PromotionManager.Instance;
		rm.Save(); promos.Save();
		string savedRaces = SaveManager.Instance.GetString("Races"), savedPromos = SaveManager.Instance.GetString("Promos");
		int? pendingBefore = promos.PendingBossCarTier;
		int errors = Engine.Exceptions.Count;
		Race raceBefore = Race.current;
		// The art of the MenuSprites prefab, which the project lacks.
		MenuSprites art = MenuSprites.Instance;
		art.emblemSprites = new Sprite[5];
		art.bossesTier01 = new Sprite[4];
		art.tierIcons = new Sprite[6];
		try
		{
			BossRaceGroup boss = rm.GetTierData(1).bossRaceGroup;
			boss.CurrentTotalStep = 0;
			promos.MarkBossCarShown();
			// Bosses take 2, 2, 2 and 3 wins; a loss moves nothing.
			rm.RaceFinished(boss.GetCurrentRace(), false, true);
			Assert.Equal(0, boss.CurrentTotalStep);
			for (int i = 0; i < 8; i++)
			{
				Assert.Equal(i < 6 ? i / 2 : 3, boss.CurrentBoss);
				rm.RaceFinished(boss.GetCurrentRace(), true, true);
			}
			BossCompletion last = boss.GetCurrentBossCompletion();
			Assert.Equal(3, boss.CurrentBoss);
			Assert.Equal(2, last.currentStep);
			Assert.Equal(3, last.totalSteps);
			Assert.True(last.isLast);
			Assert.Equal(1, rm.UnlockedTier);
			Assert.Null(promos.PendingBossCarTier);

			// The last boss race is won; the game then loads the boss screen, whose continue button goes to the menu.
			BossRaceData final = boss.GetCurrentRace();
			Race.SetNew(final, final.opponent.carParams);
			Race.current.SetPlayerResult(new Race.Result { timeMillis = 10000 });
			Race.current.SetOpponentResult(new Race.Result { timeMillis = 11000 });
			Engine.SceneBuilders["AfterBossLoader"] = BuildAfterBossLoader;
			Application.LoadLevel("AfterBossLoader");
			Engine.RunFrames(1);
			Assert.Equal("AfterBossLoader", Application.loadedLevelName);
			// Three boxes for the last boss, two of them ticked; the first three bosses shown beaten.
			Assert.True(loader.checkboxGroup.checkboxes[2].activeSelf);
			Assert.True(loader.checkboxGroup.checkmarks[1].enabled);
			Assert.False(loader.checkboxGroup.checkmarks[2].enabled);
			Assert.True(loader.opponents[2].infoGroup.activeSelf);
			Assert.True(loader.opponents[3].dots[1].activeSelf);
			loader.Invoke("ContinueAction", 0f);
			Engine.RunFrames(2);
			Assert.Equal("Menu", Application.loadedLevelName);

			rm.RaceFinished(Race.current.raceData, Race.current.HasPlayerWon(), true);
			Assert.True(boss.IsCompleted());
			Assert.Equal(2, rm.UnlockedTier);
			Assert.Equal(1, promos.PendingBossCarTier);

			// The results screen then shows the pending boss car (MenuControl.ShowPendingBossCar): the tier-1 boss car.
			BossCarPane pane = Part<BossCarPane>(null);
			pane.tierPic = Part<SpriteRenderer>(pane);
			pane.tierDisplay = Part<TMPStringLabel>(pane);
			pane.tierDisplay.display = Text(pane);
			pane.overallDisplay = Text(pane);
			pane.boat = Part<SpriteRenderer>(pane);
			pane.boatName = Part<SpriteRenderer>(pane);
			pane.boatNameSprites = new Sprite[5];
			pane.SetForBeatenTier(promos.PendingBossCarTier.Value);
			CarData car = CarManager.Instance.GetCar("67");
			Assert.Equal(car.GetUpgradedRating(new UpgradeVals(5, 5, 5, 5, 5, 5, 5)).ToString(), pane.overallDisplay.tmPro.text);
			Assert.Equal(errors, Engine.Exceptions.Count);
		}
		finally
		{
			Engine.SceneBuilders.Remove("AfterBossLoader");
			if (Application.loadedLevelName != "Menu") { Application.LoadLevel("Menu"); Engine.RunFrames(1); }
			Race.current = raceBefore;
			SaveManager.Instance.SetString("Races", savedRaces);
			rm.Load();
			SaveManager.Instance.SetString("Promos", savedPromos);
			promos.Load();
			if (pendingBefore == null) promos.MarkBossCarShown();
		}
	}
}
