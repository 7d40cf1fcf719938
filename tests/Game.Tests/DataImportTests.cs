using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The design-time import (RawManager's and GameSimulatorGUI's IMGUI buttons, never pressed here): the tests call
// what each button calls, in a temp project folder (working directory and Application.dataPath), restored after.
public class DataImportTests
{
	// One row of a sheet: `cells` are column, value pairs; the other columns are empty.
	static string Row(int columns, params object[] cells)
	{
		var row = Enumerable.Repeat("", columns).ToArray();
		for (int i = 0; i < cells.Length; i += 2) row[(int)cells[i]] = (string)cells[i + 1];
		return string.Join("\t", row);
	}

	// Runs `job` with a temp project as the working directory and Application.dataPath; restores both.
	static void InTempProject(Action<string> job)
	{
		string cwd = Environment.CurrentDirectory, dataPath = Application.dataPath;
		string project = Path.Combine(Path.GetTempPath(), "import-" + Guid.NewGuid().ToString("N"));
		foreach (var dir in new[] { "Raw", "XML/Stats", "XML/Translation" })
			Directory.CreateDirectory(Path.Combine(project, "Assets/Resources", dir));
		try
		{
			Environment.CurrentDirectory = project;
			Application.dataPath = Path.Combine(project, "Assets");
			job(project);
		}
		finally
		{
			Environment.CurrentDirectory = cwd;
			Application.dataPath = dataPath;
		}
	}

	[Fact]
	public void CarAndRaceTablesSavedAsXmlAreReadBack_EnteringAtTheButtonsCalls()
	{
		GameStart.Ensure();
		GameData shipped = GameData.instance;
		var anchored = PersistentAnchor.Get().Cast<Transform>().ToList();
		int errors = Engine.Exceptions.Count;
		try
		{
			// The editor's data at the start: the shipped gamedata, loaded and set up by the game.
			GameData.instance = null;
			GameData.Init();
			InTempProject(project =>
			{
				// Two header rows, then two cars (tier 1, order 2 and 1) and two rivals on catalogue cars 1 and 11.
				File.WriteAllText("Assets/Resources/Raw/cars.tsv", string.Join("\n", Row(32), Row(32),
					Row(32, 0, "71", 1, "1", 2, "2", 6, "Test Coupe", 7, "1000", 14, "210", 24, "FWD", 28, "Car_71", 31, "300"),
					Row(32, 0, "72", 1, "1", 2, "1", 6, "Test Van", 7, "2000", 14, "190", 23, "0", 28, "Car_72", 31, "250")));
				File.WriteAllText("Assets/Resources/Raw/ladderraces.tsv", string.Join("\n", Row(42), Row(42),
					Row(42, 0, "1", 1, "1", 2, "1", 4, "0,25", 10, "Ann", 12, "1", 14, "2700", 27, "109", 29, "95", 30, "15,351"),
					Row(42, 0, "2", 1, "1", 2, "2", 4, "0,5", 10, "Bob", 12, "11", 14, "3000", 27, "122", 29, "95", 30, "14,895")));

				// "Clear cars", "Load cars from raw", "Clear races", "Get influence from raw", "Save XML".
				GameData.instance.ClearCars();
				GameData.instance.LoadCarsFromRaw(FileManager.GetMatrixFromTSVFile("Assets/Resources/Raw/cars.tsv"));
				GameData.instance.ClearRaces();
				GameData.instance.LoadInfluenceRacesFromRaw(FileManager.GetMatrixFromTSVFile("Assets/Resources/Raw/ladderraces.tsv"));
				GameData.SaveToXML(false);
				// The developer puts the saved file into the project's Resources, which LoadFromXML reads.
				File.Copy(GameData.ExternalDataFilePath, Path.Combine(project, "Assets/Resources/XML/Stats/gamedata.xml"));
				GameData.LoadFromXML();
			});

			var cars = GameData.instance.cars;
			Assert.Equal(new[] { "72", "71" }, cars.Select(c => c.id));
			Assert.Equal(new[] { "Test Van", "Test Coupe" }, cars.Select(c => c.displayName));
			Assert.Equal(new[] { true, false }, cars.Select(c => c.buyable));
			Assert.Equal(DriveType.FWD, cars[1].driveType);
			Assert.Equal(2000, cars[0].price.cash);

			var races = GameData.instance.raceTiers.Single().influenceRaceGroup.races;
			Assert.Equal(new[] { "Ann", "Bob" }, races.Select(r => r.opponent.name));
			Assert.Equal(new[] { RaceDistance.Quarter, RaceDistance.Half }, races.Select(r => r.distance));
			Assert.Equal(new[] { 15351, 14895 }, races.Select(r => r.targetTime));
			Assert.Equal(new[] { "1", "11" }, races.Select(r => r.opponent.carParams.id));
			Assert.Equal(2700, races[0].winReward.cash);
			// The rival's engine multiplier is searched by simulation, not taken from the sheet's 95 %.
			Assert.All(races, r => Assert.InRange(r.opponent.baseEngineMultiplier, 0.1f, 2f));
			Assert.Equal(errors, Engine.Exceptions.Count);
		}
		finally
		{
			GameData.instance = shipped;
			// The viewers that GameData.Init spawned for the editor's data.
			foreach (var t in PersistentAnchor.Get().Cast<Transform>().Except(anchored).ToList()) UnityEngine.Object.Destroy(t.gameObject);
		}
	}

	[Fact]
	public void TranslationTableBecomesTheLanguageFileTheGameParses()
	{
		GameStart.Ensure();
		InTempProject(project =>
		{
			File.WriteAllText("Assets/Resources/Raw/strings.tsv", "key\ten\n\t\nplay_btn\tGRA\n\t\nquit_btn\tKoniec\\nteraz");

			// What the "Save tl from raw" button calls.
			FileManager.CreateTranslationFromRaw();

			var strings = FileManager.ParseTranslationFile("XML/Translation/en");
			Assert.Equal("GRA", strings["play_btn"]);
			Assert.Equal("Koniec\nteraz", strings["quit_btn"]);
			Assert.Equal("o0123456789GRAKniec\\traz", strings["allchars"]);
			Assert.Equal(3, strings.Count);
		});
	}
}
