using System.Reflection;
using MIVEFEN.Rater.Standard;
using UnityEngine;
using Xunit;

public class RaterTests
{
	// The map pane's show finishing (MapPane.ShowFinished) with the results of the last ten races
	// (first session: five wins needed, the last race won); the scene's part is the menu camera with
	// its blur script, MenuControl.raterWindow and the map's emblem spawner.
	[Fact]
	public void MapShowFinishedOpensTheRaterOnlyOnceTheWinRatioGatePasses()
	{
		GameStart.Ensure();
		var cam = new GameObject("MenuCamera");
		cam.AddComponent<Camera>();
		cam.AddComponent<CameraBlendScript>().mat = new Material(Shader.Find("blur"));
		var window = new GameObject("RaterWindow").AddComponent<RaterWindow>();
		window.mainGroup = new GameObject("main");
		window.thanksGroup = new GameObject("thanks");
		window.gameObject.SetActive(false);
		var menuGo = new GameObject("MenuControl");
		menuGo.SetActive(false);
		var menu = menuGo.AddComponent<MenuControl>();
		menu.raterWindow = window;
		var oldMenu = MenuControl.instance;
		MenuControl.instance = menu;
		var mapGo = new GameObject("MapPane");
		mapGo.SetActive(false);
		var map = mapGo.AddComponent<MapPane>();
		map.emblemSpawner = new GameObject("emblems");
		mapGo.SetActive(true);
		var showFinished = typeof(MapPane).GetMethod("ShowFinished", BindingFlags.Instance | BindingFlags.NonPublic);
		try
		{
			Assert.Equal(1, GameSessionInfo.sessionNumber);
			for (int i = 0; i < 10; i++) GameSessionInfo.RaceCompleted(null, i >= 6); // 4 of 10 won, the last won
			showFinished.Invoke(map, null);
			GameStart.Run(1f);
			Assert.False(window.IsActive());

			GameSessionInfo.RaceCompleted(null, true); // 5 of the last 10
			showFinished.Invoke(map, null);
			GameStart.Run(1f);
			Assert.True(window.IsActive());
			Assert.True(window.mainGroup.activeSelf);

			window.HighAction();
			Assert.True(window.thanksGroup.activeSelf);
			Assert.False(window.mainGroup.activeSelf);
			StandardRaterBase<Rater>.Instance.Init(); // the next launch: a rated game is not asked again
			Assert.False(Rater.Instance.CanShow("show_apprater_1"));
		}
		finally
		{
			MenuControl.instance = oldMenu;
			EscapeButtonHandler.Deregister(window);
			Object.Destroy(cam); Object.Destroy(window.gameObject); Object.Destroy(menuGo); Object.Destroy(mapGo);
			GameStart.Run(0.1f);
		}
	}
}
