/*
 * Draws a grid of debug buttons that rebuild game data from tab-separated tables under
 * Assets/Resources/Raw. When GUIGrid.Button reports a click, most buttons read one file into a
 * jagged string matrix with FileManager.GetMatrixFromTSVFile and hand it to the matching loader on
 * GameData.instance. The two clear buttons and the translation button read no table. Buttons sit
 * in cells offset from startColumn and startRow: row 0 holds race data, row 1 car data, and row 2
 * texts and other content.
 */
using UnityEngine;


public class RawManager {

	/// <summary>
	/// startColumn and startRow are added to every button's cell, so the whole block moves as a
	/// unit. It spans ten columns (startColumn+0 to +9, the last used only in row 1) and three
	/// rows.
	/// </summary>
	public static void DrawDebugButtons(int startColumn, int startRow) {
		// CONTENT
		if (GUIGrid.Button(startColumn+0, startRow+0, "Clear races")) {
			GameData.instance.ClearRaces();
		}
		if (GUIGrid.Button(startColumn+1, startRow+0, "Get influence\nfrom raw")) {
			// Each matrix holds the rows of one TSV file split into cells and goes to the loader
			// whole, with no check here. The same local name is reused for every table.
			string[][] interactionsArray = FileManager.GetMatrixFromTSVFile("Assets/Resources/Raw/ladderraces.tsv");
			GameData.instance.LoadInfluenceRacesFromRaw(interactionsArray);
		}
		if (GUIGrid.Button(startColumn+2, startRow+0, "Get boss\nfrom raw")) {
			string[][] interactionsArray = FileManager.GetMatrixFromTSVFile("Assets/Resources/Raw/boss.tsv");
			GameData.instance.LoadBossFromRaw(interactionsArray);
		}
		if (GUIGrid.Button(startColumn+3, startRow+0, "Get daily\nfrom raw")) {
			string[][] interactionsArray = FileManager.GetMatrixFromTSVFile("Assets/Resources/Raw/daily.tsv");
			GameData.instance.LoadDailyRacesFromRaw(interactionsArray);
		}
		if (GUIGrid.Button(startColumn+4, startRow+0, "Get zone\nfrom raw")) {
			string[][] interactionsArray = FileManager.GetMatrixFromTSVFile("Assets/Resources/Raw/zone.tsv");
			GameData.instance.LoadZoneFromRaw(interactionsArray);
		}
		if (GUIGrid.Button(startColumn+5, startRow+0, "Get mod\nfrom raw")) {
			string[][] interactionsArray = FileManager.GetMatrixFromTSVFile("Assets/Resources/Raw/modraces.tsv");
			GameData.instance.LoadModifiedFromRaw(interactionsArray);
		}
		if (GUIGrid.Button(startColumn+6, startRow+0, "Get master\nfrom raw")) {
			string[][] interactionsArray = FileManager.GetMatrixFromTSVFile("Assets/Resources/Raw/master.tsv");
			GameData.instance.LoadMasterFromRaw(interactionsArray);
		}
		if (GUIGrid.Button(startColumn+7, startRow+0, "Get limit\nfrom raw")) {
			string[][] interactionsArray = FileManager.GetMatrixFromTSVFile("Assets/Resources/Raw/limitedraces.tsv");
			GameData.instance.LoadLimitedFromRaw(interactionsArray);
		}
		if (GUIGrid.Button(startColumn+8, startRow+0, "Get mapinfo\nfrom raw")) {
			string[][] interactionsArray = FileManager.GetMatrixFromTSVFile("Assets/Resources/Raw/mapinfo.tsv");
			GameData.instance.LoadMapInfo(interactionsArray);
		}

		// Row 1 starts with a button that clears car data and reads no file. The buttons after it
		// load colors, cars, manufacturers, upgrades and decals, then the two tables that link
		// decals and colors to cars.
		if (GUIGrid.Button(startColumn+0, startRow+1, "Clear cars")) {
			GameData.instance.ClearCars();
		}
		if (GUIGrid.Button(startColumn+1, startRow+1, "Get colors\nfrom raw")) {
			string[][] interactionsArray = FileManager.GetMatrixFromTSVFile("Assets/Resources/Raw/colors.tsv");
			GameData.instance.LoadColorsFromRaw(interactionsArray);			
		}
		if (GUIGrid.Button(startColumn+2, startRow+1, "Load cars\nfrom raw")) {
			string[][] interactionsArray = FileManager.GetMatrixFromTSVFile("Assets/Resources/Raw/cars.tsv");
			GameData.instance.LoadCarsFromRaw(interactionsArray);			
		}
		if (GUIGrid.Button(startColumn+3, startRow+1, "Load manu\nfrom raw")) {
			string[][] interactionsArray = FileManager.GetMatrixFromTSVFile("Assets/Resources/Raw/manu.tsv");
			GameData.instance.LoadManufacturersFromRaw(interactionsArray);
		}
		if (GUIGrid.Button(startColumn+4, startRow+1, "Load upg\nfrom raw")) {
			string[][] interactionsArray = FileManager.GetMatrixFromTSVFile("Assets/Resources/Raw/upgrades.tsv");
			GameData.instance.LoadUpgradesFromRaw(interactionsArray);
		}
		if (GUIGrid.Button(startColumn+5, startRow+1, "Load dec\nfrom raw")) {
			string[][] interactionsArray = FileManager.GetMatrixFromTSVFile("Assets/Resources/Raw/decals.tsv");
			GameData.instance.LoadDecalsFromRaw(interactionsArray);
		}
		if (GUIGrid.Button(startColumn+6, startRow+1, "Connect dec\nfrom raw")) {
			string[][] interactionsArray = FileManager.GetMatrixFromTSVFile("Assets/Resources/Raw/cardecals.tsv");
			GameData.instance.LoadDecalConnectionsFromRaw(interactionsArray);
		}
		if (GUIGrid.Button(startColumn+7, startRow+1, "Connect col\nfrom raw")) {
			string[][] interactionsArray = FileManager.GetMatrixFromTSVFile("Assets/Resources/Raw/carcolors.tsv");
			GameData.instance.LoadColorConnectionsFromRaw(interactionsArray);
		}
		if (GUIGrid.Button(startColumn+8, startRow+1, "Get eng\nfrom raw")) {
			string[][] interactionsArray = FileManager.GetMatrixFromTSVFile("Assets/Resources/Raw/engine.tsv");
			GameData.instance.LoadEngine(interactionsArray);
			// One click loads two tables in sequence: engine.tsv into LoadEngine first, then
			// gears.tsv into LoadGears, reusing the same variable for the second matrix.
			interactionsArray = FileManager.GetMatrixFromTSVFile("Assets/Resources/Raw/gears.tsv");
			GameData.instance.LoadGears(interactionsArray);
		}
		if (GUIGrid.Button(startColumn+9, startRow+1, "Get parts\nfrom raw")) {
			string[][] table = FileManager.GetMatrixFromTSVFile("Assets/Resources/Raw/partgroups.tsv");
			// partgroups.tsv goes to LoadPartGroupsFrowRaw; this is the only button in column
			// startColumn+9.
			GameData.instance.LoadPartGroupsFrowRaw(table);
		}

		// TEXTS
		if (GUIGrid.Button(startColumn+0, startRow+2, "Save tl\nfrom raw")) {
			// Takes no argument, so the input it uses is decided inside FileManager, not by this
			// method.
			FileManager.CreateTranslationFromRaw();
		}
		if (GUIGrid.Button(startColumn+1, startRow+2, "Save shop\nfrom raw")) {
			string[][] table = FileManager.GetMatrixFromTSVFile("Assets/Resources/Raw/shopstarterpacks.tsv");
			// Starter packs are loaded before the shop table in the same click, each through its
			// own GameData loader.
			GameData.instance.LoadStarterPacksFromRaw(table);
			table = FileManager.GetMatrixFromTSVFile("Assets/Resources/Raw/shop.tsv");
			GameData.instance.LoadShopFromRaw(table);
		}

		// CODE
		if (GUIGrid.Button(startColumn+2, startRow+2, "Get level\nfrom raw")) {
			string[][] interactionsArray = FileManager.GetMatrixFromTSVFile("Assets/Resources/Raw/levels.tsv");
			// Row 2 continues past the text buttons with levels, names, difficulties and credits,
			// each one file to one GameData loader.
			GameData.instance.LoadLevelsFromRaw(interactionsArray);
		}
		if (GUIGrid.Button(startColumn+3, startRow+2, "Get names\nfrom raw")) {
			string[][] interactionsArray = FileManager.GetMatrixFromTSVFile("Assets/Resources/Raw/names.tsv");
			GameData.instance.LoadNames(interactionsArray);
		}
		if (GUIGrid.Button(startColumn+4, startRow+2, "Get diff\nfrom raw")) {
			string[][] interactionsArray = FileManager.GetMatrixFromTSVFile("Assets/Resources/Raw/diff.tsv");
			GameData.instance.LoadDifficulties(interactionsArray);
		}
		if (GUIGrid.Button(startColumn+5, startRow+2, "Get credits\nfrom raw")) {
			string[][] interactionsArray = FileManager.GetMatrixFromTSVFile("Assets/Resources/Raw/credits.tsv");
			GameData.instance.LoadCredits(interactionsArray);
		}
	}
}
