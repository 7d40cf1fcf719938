/*
 * Builds the result screen's two vessel displays, one for the opponent and one for the player.
 * Outside daily races, each side spawns the model for its car data and applies the menu setup,
 * decal and colour. It then parents the model under a holder, moves that holder to a tier-based
 * offset and turns on the shadow at index tier minus one. Daily races instead get a jet ski and
 * driver prefab pair loaded by name. Hide destroys the stored models and deactivates the viewer.
 */
using UnityEngine;

public class ResultBoatViewer : MonoBehaviour {

	public Transform boatParent;
	public Transform playerBoatParent;
	public GameObject[] opponenrShadow;
	public GameObject[] playerShadow;

	private GameObject opponentVessel;
	private GameObject playerVessel;

	/// <summary>
	/// Moves the holder, not the model, so a model at local zero inherits the tier offset. Tiers
	/// outside 1 to 5 reset the holder to the origin.
	/// </summary>
	void TranslatePosition(Transform vessel, int tier)
	{
		switch (tier) {
		case 1:
			vessel.localPosition = new Vector3 (-0.3f, -0.45f, 37.55f);
			break;
		case 2:
			vessel.localPosition = new Vector3 (-0.1f, -1.15f, 76.2f);
			break;
		case 3:
			vessel.localPosition = new Vector3 (-0.33f, -1.0f, 95.2f);
			break;
		case 4:
			vessel.localPosition = new Vector3 (-0.15f, -0.5f, 33.8f);
			break;
		case 5:
			vessel.localPosition = new Vector3 (-0.17f, -1.05f, 66.09f);
			break;
		default:
			vessel.localPosition = Vector3.zero;
			break;
		}
	}

	public void Show(Race race)
	{
		ShowOpponent (race);
		ShowPlayer (race);
	}

	void InstantiateJetSki(Transform parent, string type)
	{
		GameObject jetski = Instantiate(Resources.Load("Prefabs/JetSki" + type)) as GameObject;
		// Jet ski holders always use the tier 4 offset.
		TranslatePosition (parent, 4);

		jetski.transform.parent = parent;
		jetski.transform.localPosition = Vector3.zero;
		jetski.transform.localEulerAngles = Vector3.zero;

		// The driver is parented beside the jet ski, not inside it, so its fixed offset is
		// relative to the holder.
		GameObject driver = Instantiate(Resources.Load("Prefabs/driver" + type)) as GameObject;
		driver.transform.parent = parent;
		driver.transform.localPosition = new Vector3(-0.003023662f,0.02199728f,0.1580179f);
		driver.transform.localEulerAngles = Vector3.zero;
	}

	public void ShowOpponent(Race race)
	{
		if (race.RaceVariant != RaceVariant.Daily) {
			Opponent opponent = race.opponent;
			CarData carData = CarManager.Instance.GetCar (opponent.carParams.id);
			VesselModel model = (VesselModel)CarModel.Spawn (carData.modelId);

			model.SetForMenu ();
			model.SetDecal (opponent.currentDecal);
			model.SetColor (opponent.currentColor);
			model.transform.parent = boatParent;

			if (race.raceData.Variant == RaceVariant.Boss) {
				BossRaceGroup bossRaceGroup = RaceManager.Instance.GetTierData (race.raceData.Tier).bossRaceGroup;
				TranslatePosition (boatParent, carData.tier);
			} else {
				TranslatePosition (boatParent, carData.tier); 
			}
			// Resetting the local position and rotation after parenting keeps the model exactly on
			// the holder's tier offset.
			model.transform.localPosition = Vector3.zero;
			model.transform.localRotation = Quaternion.identity;
			opponentVessel = model.gameObject;
			// Shadows are indexed from tier 1, so the tier must lie between 1 and the array
			// length.
			opponenrShadow[carData.tier-1].SetActive(true);
		} else {
			InstantiateJetSki(boatParent, "Opponent");
		}
	}

	public void ShowPlayer(Race race)
	{
		if (race.RaceVariant != RaceVariant.Daily) {
			CarData carData = CarManager.Instance.GetCar (race.playerCarParams.id);
			VesselModel model = (VesselModel)CarModel.Spawn (carData.modelId);

			model.SetForMenu ();
			model.SetDecal (race.playerCarParams.decalId);
			model.SetColor (race.playerCarParams.GetColor ());
			model.transform.parent = playerBoatParent;
			TranslatePosition (playerBoatParent, carData.tier);
			model.transform.localPosition = Vector3.zero;
			model.transform.localRotation = Quaternion.identity; 
			playerVessel = model.gameObject;
			playerShadow[carData.tier-1].SetActive(true);
		
		} else {
			InstantiateJetSki(playerBoatParent, "Player");
		}
	}

	public void Hide()
	{
		// Only the models from the non-daily path are held in these fields. The jet ski objects
		// remain under their holders.
		Destroy (opponentVessel);
		Destroy (playerVessel);
		gameObject.SetActive (false);
	}
}
