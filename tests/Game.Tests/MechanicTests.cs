using TMPro;
using UnityEngine;
using Xunit;

// The mechanic's second help button (MechanicHelp2Action) and the popup's buy button; the scene's part is the
// pane's race-mode groups, its buttons and races-left label, and the menu camera with its blur script.
// MenuControl.ProceedWithRace needs the whole Menu scene, so the next race enters at its calls into the managers:
// SpendMechanicRace and ProfileData.AddPowerBoost. The boost is seen in the game's own race simulation
// (CarParams.GetSimTime), which applies mechanic.helpPowerMultiplier while boosted races are left.
public class MechanicTests
{
	[Fact]
	public void BuyBoost_HelpButtonThenPopupBuy_OneRaceSpentPerRace()
	{
		GameStart.Ensure();
		int before = PlayerData.MechanicRaces;
		PlayerData.SetMechanicRaces(0);
		MechanicHelpData help = GameData.instance.mechanic.helpDatas[1];
		PlayerData.AddPremium(help.premiumCost);
		int premium = PlayerData.PremiumCurrency;
		long boosts = ProfileData.TotalUsedBoosts;
		var cam = PaneScene.BlurCamera();
		var pane = PaneScene.Part<MechanicPane>(null);
		pane.buttons = new[] { PaneScene.Part<MechanicButton>(pane), PaneScene.Part<MechanicButton>(pane) };
		pane.mainGroup = new GameObject("main"); pane.fuelGroup = new GameObject("fuel");
		pane.mechActiveGroup = new GameObject("active"); pane.mechInactiveGroup = new GameObject("inactive");
		pane.racesLeftDisplay = PaneScene.Text(pane);
		pane.Init();
		PopupPrefabs.Supply();
		try
		{
			pane.Invoke("MechanicHelp2Action", 0f);
			PaneScene.ConfirmPopup();
			Assert.Equal(premium - help.premiumCost, PlayerData.PremiumCurrency);
			Assert.Equal(help.raceCount, PlayerData.MechanicRaces);
			Assert.True(pane.mechActiveGroup.activeSelf);
			int boosted = new CarParams { id = "1" }.GetSimTime(true);

			if (PlayerData.MechanicRaces > 0) { PlayerData.SpendMechanicRace(); ProfileData.AddPowerBoost(); }
			Assert.Equal(boosts + 1, ProfileData.TotalUsedBoosts);

			Engine.RunSeconds(3f); // the save manager writes 2 s after a change
			Global.ForceReload(true);
			Assert.Equal(help.raceCount - 1, PlayerData.MechanicRaces);

			while (PlayerData.MechanicRaces > 0) PlayerData.SpendMechanicRace();
			Assert.True(new CarParams { id = "1" }.GetSimTime(true) > boosted);
			Assert.Empty(Engine.Exceptions);
		}
		finally
		{
			PlayerData.SetMechanicRaces(before);
			PopupPrefabs.Remove();
			Object.Destroy(cam); Object.Destroy(pane.gameObject);
			Engine.RunFrames(1);
		}
	}
}

/// <summary>The scene's part shared by the pane tests: objects, labels, the blur camera and the popup's buy button.</summary>
internal static class PaneScene
{
	public static T Part<T>(Component parent) where T : Component
	{
		var go = new GameObject(typeof(T).Name);
		if (parent) go.transform.SetParent(parent.transform);
		return go.AddComponent<T>();
	}

	// A scene object whose Awake, OnEnable and Start do not run (its own wiring is not part of the test).
	public static T Inactive<T>() where T : Component
	{
		var go = new GameObject(typeof(T).Name);
		go.SetActive(false);
		return go.AddComponent<T>();
	}

	// A cycler with its arrows, label, underlay and n option buttons (ids 0..n-1).
	public static OptionCycler Cycler(Component parent, int n)
	{
		var c = Part<OptionCycler>(parent);
		c.previousArrow = Part<SpriteRenderer>(c); c.nextArrow = Part<SpriteRenderer>(c);
		c.label = Text(c); c.underlay = new GameObject("underlay");
		c.logos = new SpriteRenderer[n];
		for (int i = 0; i < n; i++) { c.logos[i] = Part<SpriteRenderer>(c); c.logos[i].gameObject.AddComponent<OptionButton>().id = i; }
		return c;
	}

	public static PriceButton PriceButton(Component parent)
	{
		var b = Part<PriceButton>(parent);
		b.sprite = Part<SpriteRenderer>(b); b.display = Text(b);
		return b;
	}

	public static SpritableTextMeshPro Text(Component parent)
	{
		var text = Part<SpritableTextMeshPro>(parent);
		text.tmPro = text.gameObject.AddComponent<TextMeshPro>();
		return text;
	}

	// The menu camera: its blur script ends the panes' waits for BlurTexture.canGo.
	public static GameObject BlurCamera()
	{
		var cam = new GameObject("MenuCamera");
		cam.AddComponent<Camera>();
		cam.AddComponent<CameraBlendScript>().mat = new Material(Shader.Find("blur"));
		return cam;
	}

	// Runs the pane's wait, then presses the buy button of the popup it opened and runs the popup's wait.
	public static void ConfirmPopup()
	{
		Engine.RunFrames(3);
		Object.FindObjectOfType<Popup>().ButtonAction(1);
		Engine.RunFrames(3);
	}
}
