/*
 * Plays the post-race car scene. Play reads Race.current; when there is a race that was not
 * forfeited and is not a tutorial, it spawns the player's and the opponent's car models into two
 * boxes. It then picks a random clip set from the winner's variants and plays the box and car
 * clips under the shared name "anim". Each Animation it plays is kept in currentAnims so that
 * ForceFinish can jump it to its last frame, and Clear destroys the spawned cars. In all other
 * cases Play hides the object.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class ResultsCarAnim : MonoBehaviour 
{
	public Camera cam;
	public GameObject playerBox;
	public GameObject opponentBox;

    /// <summary>
    /// One results clip set: a clip for each car and a clip for each box, played together.
    /// </summary>
    [System.Serializable]
    public class ResultsCarsVariant
    {
        public AnimationClip playerAnim;
        public AnimationClip opponentAnim;
        public AnimationClip playerBoxAnim;
        public AnimationClip opponentBoxAnim;
    }

    public ResultsCarsVariant[] playerWonVariants;
    public ResultsCarsVariant[] opponentWonVariants;

    private CarModel playerCarModel;
    private CarModel opponentCarModel;
    /// <summary>
    /// Set by Play before SpawnCars runs, and read by SpawnCars.
    /// </summary>
    private Race currentRace;

	public ImprovedAudioSource brakingSound;
	private List<Animation> currentAnims = new List<Animation>();

    private void SpawnCars()
    {
        // Daily races show the model override from the daily race data instead of the player's
        // car, using a plain Setup with no color, decal, plate or part group.
        if (currentRace.RaceVariant == RaceVariant.Daily)
        {
            playerCarModel = CarModel.Spawn((currentRace.raceData as DailyRaceData).carModelOverride);
            if (playerCarModel != null)
            {
                playerCarModel.Setup();
                playerCarModel.transform.parent = playerBox.transform;
                playerCarModel.transform.ResetLocal();
                playerCarModel.EnableDriver();
            }
        }
        else
        {
            // Regular races build the player's car from the race's car params: color, decal, a
            // plate for the race tier, decal color, and a part group if the car has part groups.
            CarParams playerCarParams = currentRace.playerCarParams;
            CarData playerCar = CarManager.Instance.GetCar(playerCarParams.id);
            playerCarModel = CarModel.Spawn(playerCar.modelId);
            if (playerCarModel != null)
            {
                playerCarModel.Setup(playerCarParams.GetColor(), playerCarParams.decalId);
                playerCarModel.SetPlate(currentRace.raceData.Tier);
                playerCarModel.SetDecalColor(CarManager.Instance.GetDecalColor(playerCarParams.decalColorId));
                // Parenting the car to the player box and resetting its local transform lets the
                // box clip carry the car.
                playerCarModel.transform.parent = playerBox.transform;
                playerCarModel.transform.ResetLocal();
                playerCarModel.EnableDriver();

                if (playerCar.HasPartGroups())
                {
                    playerCarModel.SetExtraPartGroup(playerCar.id, playerCarParams.partGroupId);
                }
            }
        }

        // With no opponent, only the player's car is spawned.
        if (currentRace.opponent != null)
        {
            CarParams opponentCarParams = currentRace.opponent.carParams;
            CarData opponentCar = CarManager.Instance.GetCar(opponentCarParams.id);
            CarColorPreset opponentColor = currentRace.opponent.currentColor;
            opponentCarModel = CarModel.Spawn(opponentCar.modelId);
            if (opponentCarModel != null)
            {
                opponentCarModel.Setup(opponentColor, currentRace.opponent.currentDecal);
                opponentCarModel.SetPlate(currentRace.raceData.Tier);
                opponentCarModel.SetDecalColor(CarManager.Instance.GetDecalColor(opponentCarParams.decalColorId));
                opponentCarModel.transform.parent = opponentBox.transform;
                opponentCarModel.transform.ResetLocal();
                opponentCarModel.EnableDriver();

                if (opponentCar.HasPartGroups())
                {
                    // An empty opponent part group id falls back to the car's default part group.
                    opponentCarModel.SetExtraPartGroup(opponentCar.id, string.IsNullOrEmpty(opponentCarParams.partGroupId) ? opponentCar.GetDefaultPartGroupId() : opponentCarParams.partGroupId);
                }
            }
        }
    }

    public void Play()
    {
        currentRace = Race.current;

        if (currentRace != null && currentRace.forfeited == false && currentRace.RaceVariant != RaceVariant.Tutorial)
        {
            SetActive(true);
            SpawnCars();

            bool playerWon = currentRace.HasPlayerWon();
            ResultsCarsVariant variant = null;
            // The race outcome decides which list the random clip set is drawn from.
            if (playerWon)
            {
                variant = playerWonVariants.GetRandom();
            }
            else
            {
                variant = opponentWonVariants.GetRandom();
            }

		    // Every clip is added under the fixed name "anim", so ForceFinish can address each
		    // tracked animation the same way.
		    playerBox.GetComponent<Animation>().AddClip(variant.playerBoxAnim, "anim");
            playerBox.GetComponent<Animation>().Play("anim");
		    currentAnims.Add(playerBox.GetComponent<Animation>());
		    opponentBox.GetComponent<Animation>().AddClip(variant.opponentBoxAnim, "anim");
            opponentBox.GetComponent<Animation>().Play("anim");
            currentAnims.Add(opponentBox.GetComponent<Animation>());

            if (playerCarModel)
            {
                // Each Play adds a new Animation component to the newly spawned car.
                Animation playerCarAnim = playerCarModel.gameObject.AddComponent<Animation>();
                playerCarAnim.AddClip(variant.playerAnim, "anim");
                playerCarAnim.Play("anim");
                currentAnims.Add(playerCarAnim);
            }
            if (opponentCarModel)
            {
                Animation opponentCarAnim = opponentCarModel.gameObject.AddComponent<Animation>();
                opponentCarAnim.AddClip(variant.opponentAnim, "anim");
                opponentCarAnim.Play("anim");
                currentAnims.Add(opponentCarAnim);
            }
            // After a 6-second delay the opponent box moves 20 units down over one second. This
            // tween is not in currentAnims, so ForceFinish does not complete it.
            opponentBox.transform.DOLocalMoveY(opponentBox.transform.position.y - 20, 1f, false).SetDelay(6);
        }
        else
        {
            SetActive(false);
        }
    }

	public void ForceFinish()
	{
		foreach (Animation anim in currentAnims)
		{
			// Setting normalizedTime to 1 and sampling applies the final pose at once, and
			// disabling the component stops further playback.
			anim["anim"].normalizedTime = 1;
			anim.Sample();
			anim.enabled = false;
		}

		// Cancels every pending Invoke call on this component.
		CancelInvoke();
	}

	void PlayBrakingSound()
	{
		brakingSound.Play();
	}

    /// <summary>
    /// Destroys spawned cars and empties the currentAnims list; the car fields are not cleared.
    /// </summary>
    public void Clear()
    {
        // Destroying a car's game object also removes the Animation component that Play added to
        // it.
        currentAnims.Clear();
        if (playerCarModel)
            Destroy(playerCarModel.gameObject);
		if (opponentCarModel)
			Destroy(opponentCarModel.gameObject);
    }

	public void SetActive(bool active)
	{
		gameObject.SetActive(active);
	}
}
