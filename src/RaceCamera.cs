/*
 * Drives the race camera rig. `Update` snaps the root to `followPoint` and records its speed along
 * x. It also sets the field of view as the base value plus a gear-shift punch offset plus a random
 * offset. `LateUpdate` scrubs frozen animation clips according to the smoothed x gap between
 * player and opponent. DOTween tweens drive both field-of-view offsets through getter and setter
 * pairs. At the finish, the `SpawnEndCamera` and `SpawnEndListener` methods create a new camera or
 * a listener that drifts forward on z, starting at the last measured speed and slowing to zero.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;

public class RaceCamera : MonoBehaviour {
	// Details
	public Animation anim;
	public float minDistance;
	public float maxDistance;
	public float timeMin;
	public float timeMid;
	public float timeEnd;
	
	public Transform player;
	public Transform opponent;
	public Transform followPoint;
	public string[] clipNames;
	float currentProgress;
	float lastProgress;
	public float speed;


	public Camera cam;
	public float fov;

	[System.Serializable]
	public class ShiftFOVData {
		public float strength;
		public float time;
		public float backTime;
	}
	public ShiftFOVData shiftFOV;
	private float currentShiftFOV;

	[System.Serializable]
	public class RandomFOVChangeData {
		public bool enabled;
		public MinMaxPair time;
		public MinMaxPair duration;
		public MinMaxPair delta;
	}
	public RandomFOVChangeData randomFOVChange;
	private float currentRandomFOV;
		
	
	private Car playerCar;
	private int lastPlayerGear;
	
	private bool nitroUsed;
	public SteadyCam nitroShake;
	public float nitroShakeTime;
	
	public Transform root;

	private float moveSpeed;

	[System.Serializable]
	public struct MinMaxPair {
		public float min, max;
	}

	public AnimationCurve endSpeedFade;
	public float endSpeedFadeTime;
	public float endFlashTime = 0.5f;

	// MonoBehaviour methods
	void Start() {
		for (int i = 0; i < clipNames.Length; i++) {
			// A speed of 0 freezes the clips, so they only move through the `time` that
			// `LateUpdate` sets.
			anim[clipNames[i]].speed = 0;
		}
		
		playerCar = player.GetComponent<Car>();
		
		this.StartCoroutine(AnimateRandomFOVs());

		if (!root) root = transform;
	}
	
	public void Init() {

	}
	
	public float GetDistance() {
		// For example, with `minDistance` −10 and `maxDistance` 10, a player 4 units ahead gives
		// −4, and a player 5 units behind gives 5.
		return -Mathf.Clamp(player.position.x - opponent.position.x, minDistance, maxDistance);
	}
	
	void Update() {
		moveSpeed = (followPoint.position.x - root.position.x) / Time.deltaTime;
		root.position = followPoint.position;
		cam.fieldOfView = fov + currentShiftFOV + currentRandomFOV;

		if(playerCar) {
			// Any gear change, up or down, triggers the punch. `lastPlayerGear` starts at 0, so
			// the first nonzero gear also triggers it.
			if(lastPlayerGear != playerCar.GearNum) {
				AnimateForGearShift();
				lastPlayerGear = playerCar.GearNum;
			}

			// `nitroUsed` latches, so the shake runs once per camera, the first time nitro turns
			// on. It is switched off after `nitroShakeTime`.
			if(!nitroUsed && playerCar.NitroOn) {
				nitroUsed = true;
				if(nitroShake) {
					nitroShake.enabled = true;
					this.Invoke(DisableNitroShake, nitroShakeTime);
				}
			}
		}
	}
	
	void LateUpdate() {
		
		float distance = GetDistance();
		// Continuing the example: −4 gives 4/10 = 0.4, which becomes 0.7 after the next two steps.
		// A value of 5 gives 5/−10 = −0.5, which becomes 0.25. Progress therefore spans 0 to 1.
		float newProg = distance >= 0 ? (distance / minDistance) : (-distance / maxDistance);
		
		newProg /= 2f;
		newProg += 0.5f;
		// Eases toward the target. When `deltaTime * speed` is 1 or more, it jumps straight to the
		// target.
		currentProgress = Mathf.Lerp(lastProgress, newProg, Time.deltaTime * speed);
		lastProgress = currentProgress;
		
		float time = 0f;
		
		// Piecewise mapping: 0 goes to `timeMin`, 0.5 to `timeMid`, and 1 to `timeEnd`. For
		// example, 0.7 gives `Lerp(timeMid, timeEnd, 0.4)`.
		if(currentProgress <= 0.5f) {
			time = Mathf.Lerp(timeMin, timeMid, currentProgress/ 0.5f);
		} else {
			time = Mathf.Lerp(timeMid, timeEnd, (currentProgress - 0.5f) / 0.5f);
		}
		
		for (int i = 0; i < clipNames.Length; i++) {
			anim[clipNames[i]].time = time;
		}

		// Daily races play `clipNames[1]`. Every other variant, Tutorial included, plays
		// `clipNames[0]`.
		if(Race.current.RaceVariant != RaceVariant.Tutorial) {
			if(Race.current.RaceVariant == RaceVariant.Daily) {
				anim.Play(clipNames[1]);
			} else {
				anim.Play(clipNames[0]);
			}
		}else{
			anim.Play(clipNames[0]);
		}
	}

	public void AnimateForGearShift() {
		Sequence s = DOTween.Sequence ();
		// Overshoots up to `strength` with OutBack, then settles back to 0 over `backTime`.
		s.Append(DOTween.To(GetPunchFOV, SetPunchFOV, shiftFOV.strength, shiftFOV.time).SetEase(Ease.OutBack));
		s.Append(DOTween.To(GetPunchFOV, SetPunchFOV, 0f, shiftFOV.backTime).SetEase(Ease.OutSine));
		s.Play();
	}

	IEnumerator AnimateRandomFOVs() {
		while(true) {
			// The loop waits even while the effect is disabled, so enabling it takes effect after
			// the next wait. Each tween moves toward a fresh absolute random offset; offsets do
			// not accumulate.
			yield return new WaitForSeconds(Random.Range(randomFOVChange.time.min, randomFOVChange.time.max));
			if(randomFOVChange.enabled)
				DOTween.To(GetRandomFOV, SetRandomFOV, Random.Range(randomFOVChange.delta.min, randomFOVChange.delta.max), Random.Range(randomFOVChange.duration.min, randomFOVChange.duration.max));
		}
	}

	void SetRandomFOV(float fov) {
		currentRandomFOV = fov;
	}

	float GetRandomFOV() {
		return currentRandomFOV;
	}

	void SetPunchFOV(float fov) {
		currentShiftFOV = fov;
	}

	float GetPunchFOV() {
		return currentShiftFOV;
	}

	private void DisableNitroShake() {
		if(nitroShake)
			nitroShake.enabled = false;
	}

	public void SpawnEndCamera() {
		var endCamGO = new GameObject("EndingCamera");
		Camera endCam = endCamGO.AddComponent<Camera>();
		endCam.CopyFrom(cam);
		cam.enabled = false;
		// The object is deactivated before `FlashOnEnable` is added, so its `time` is already set
		// when reactivation triggers `OnEnable`.
		endCamGO.SetActive(false);
		endCamGO.AddComponent<FlashOnEnable>().time = endFlashTime;
		endCamGO.AddComponent<AudioListener>();
		endCamGO.SetActive(true);

		endCam.transform.position = cam.transform.position;
		endCam.transform.rotation = cam.transform.rotation;

		// Each late update moves the camera forward by the tweened speed times `deltaTime`,
		// following the `endSpeedFade` curve down to 0.
		DOTween.To((float x) => {
			MoveEndCam(endCam.transform, x);
		}, moveSpeed, 0f, endSpeedFadeTime)
				.SetEase(endSpeedFade)
				.SetUpdate(UpdateType.Late);
	}

	public void SpawnEndListener() {
		var fakeListenerGO = new GameObject("EndingListener");
		fakeListenerGO.AddComponent<AudioListener>();

		fakeListenerGO.transform.position = cam.transform.position;
		fakeListenerGO.transform.rotation = cam.transform.rotation;

		// Half the rig speed, falling to 0 over 1 second. The listener is destroyed when the tween
		// finishes.
		DOTween.To((float x) => {
			MoveEndCam(fakeListenerGO.transform, x);
		}, moveSpeed * 0.5f, 0f, 1f)
			.SetEase(Ease.OutSine)
				.SetUpdate(UpdateType.Late)
				.OnComplete(()=>{
				if(fakeListenerGO) Destroy (fakeListenerGO);
			});
	}

	void MoveEndCam(Transform endCamTransform, float speed) {
		endCamTransform.SetPositionZ(endCamTransform.position.z + (speed * Time.deltaTime));
	}

	public bool IsActive() {
		return cam.enabled;
	}

	public void SetActive(bool active) {
		cam.enabled = active;
	}
}
