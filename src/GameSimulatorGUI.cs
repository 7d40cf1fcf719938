/*
 * Debug OnGUI panel for the GameSimulator on the same object: grid buttons refresh stats, log
 * simulated times for every car id, run the upgrade-map TSV through GameData for all cars or just
 * the simulator's current car, save game data as XML and draw RawManager's debug buttons.
 */
using UnityEngine;
using System.Text;

public class GameSimulatorGUI : MonoBehaviour {
    public GameSimulator gameSimulator;
    public float engineMult = 1f;
    public int targetTime = 10000;
    public int maxDeltaTime = 50;
    public int iterationLimit = -1;

    void Awake() {
        // Falls back to a GameSimulator on this object when none is assigned.
        if (!gameSimulator) {
            gameSimulator = GetComponent<GameSimulator>();
        }
    }

    void OnGUI() {
        if (GUIGrid.Button(0, 0, "SIM")) {
            gameSimulator.ForceRefreshStats();
        }

        if (GUIGrid.Button(0, 1, "SIM\nCars")) {
            SimulateAllCars();
        }

        if (GUIGrid.Button(0, 2, "SIM\nUPG\nMAP")) {
            string[][] result = FileManager.GetMatrixFromTSVFile("Assets/Resources/Raw/upgradeMap.tsv");
            GameData.instance.SimulateFromData(result);
        }

        if (GUIGrid.Button(0, 3, "SIM\nUPG\nMAP SPECIFIC")) {            
            string[][] result = FileManager.GetMatrixFromTSVFile("Assets/Resources/Raw/upgradeMap.tsv");
            GameData.instance.SimulateFromDataForCar(result, gameSimulator.carParams.id);
        }

        if (GUIGrid.Button(12, 0, "SIM\nUPG")) {
        }

        if (GUIGrid.Button(0, 6, "Save\nXML")) {
            GameData.SaveToXML(false);
        }

        RawManager.DrawDebugButtons(0, 7);
    }

    void SimulateAllCars() {
        StringBuilder normalString = new StringBuilder();
        StringBuilder maxString = new StringBuilder();
        // Ids 1 to 70 are tried; an id without a valid model still appends an empty line to both
        // logs, so it keeps its place in the output.
        for (int i = 1; i <= 70; i++) {
            CarData data = CarManager.Instance.GetCar(i.ToString());
            if (data != null && !string.IsNullOrEmpty(data.modelId) && data.modelId != "Car_") {
                CarParams cp = new CarParams();
                cp.id = i.ToString();
                // Each car is timed twice, first with no upgrades and then with every upgrade at
                // maximum.
                cp.SetUpgrades(new UpgradeVals());                
                normalString.Append(cp.GetSimTime(true,false)).AppendLine();
                cp.SetUpgrades(UpgradeVals.GetMax());
                maxString.Append(cp.GetSimTime(true, false)).AppendLine();
            } else {
                normalString.AppendLine();
                maxString.AppendLine();
            }
        }
        Debug.Log("Sim times (no upgrades):\n" + normalString);
        Debug.Log("Sim times (max upgrades):\n" + maxString);
    }
}
