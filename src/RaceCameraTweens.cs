/*
 * Adds a sideways camera sway whenever the followed car changes gear or first turns nitro on. Each
 * trigger starts an eased 0-to-1 tween in each of three TweenData channels: the follow point's
 * local x, the camera's local x and the camera root's local y rotation. Every frame each channel
 * sums its tweened values, scales the sum by its amplitude and hands it to a setter that offsets
 * the stored starting value. After each trigger a regain tween restarts closeShiftFactor from the
 * start of its curve, and that factor scales the strength of the next trigger.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using DG.Tweening;

public class RaceCameraTweens : MonoBehaviour {


	public Car car;
	public RaceCamera followedCam;

	public float shiftTime = 0.5f;
	public float shiftAmplitude = 1f;
	public float shiftSpeed = 1f;
	public float maxDistance = 10f;
	public float minDistanceFactor = 0.3f;

	public float nitroFactor = 1f;

	public AnimationCurve shiftCurve;
	public AnimationCurve distanceCurve;

	int lastGear;
	/// <summary>
	/// One tweened contribution, where val runs from 0 to factor along the eased progress. Pairs
	/// stay in the list after their tween ends, so each keeps adding its last value (factor times
	/// the curve's end value) to the channel total.
	/// </summary>
	[Serializable]
	public class ValPair
	{
		public float val;
		public float lastVal;
		float speed;
		public float factor = 1f;
		Action<ValPair> onComplete;
		
		
		public void Setup(Action<ValPair> onComplete)
		{
			this.onComplete = onComplete;
		}
		public void Anim(float progress)
		{
			val = progress*factor;
		}
		public void Completed()
		{
			if(onComplete != null)
				onComplete(this);
		}
	}

	[Serializable]
	public class TweenData
	{
		public Transform tf;
		[NonSerialized]
		public float lastFrameVal;
		[NonSerialized]
		public float initialVal;
		[NonSerialized]
		public Tweener currentTween;
		public List<ValPair> vals = new List<ValPair>();

		public bool overrideVals;
		public float overrideAmplitude = 1f;
		float amplitude = 1f;

		public System.Action<float> setter;
		public bool log;

		/// <summary>
		/// The amplitude is the per-channel override when overrideVals is set, otherwise the shared
		/// default passed in.
		/// </summary>
		public void Setup(System.Action<float> setter, float defaultAmp)
		{
			this.setter = setter;
			amplitude = overrideVals ? overrideAmplitude : defaultAmp;
		}
		public void StartAnim(float time, AnimationCurve curve, float factor = 1f)
		{
			ValPair valPair = new ValPair();
			valPair.factor = factor;
			vals.Add(valPair);
			// The tween updates in LateUpdate while Tick runs in Update, so each frame applies the
			// values from the previous frame's tween step.
			DOTween.To(valPair.Anim, 0, 1, time).SetEase(curve).SetUpdate(UpdateType.Late);
		}
		public void Tick()
		{
			setter(GetTotalVal()*amplitude);
			if(log)
			{
			}
		}

		public float GetTotalVal()
		{
			float val = 0f;
			
			foreach (ValPair valPair in vals) 
			{
				val += valPair.val;
			}
			
			return val;
		}
		void RemoveCompleted(ValPair valPair)
		{
			vals.Remove(valPair);
		}

		/// <summary>
		/// Draws a column with the name, each pair's scaled value below it, then the scaled total
		/// in the row after the last pair.
		/// </summary>
		public void DrawOnGUI(string name, int column, int startRow)
		{
			int row = 0;
			
			GUIGrid.Box(column, startRow + row, name);
			
			
			for(row = 0; row < vals.Count; ++row)
			{
				GUIGrid.Box(column, startRow + row + 1, (vals[row].val*amplitude).ToString("f2"));
			}
			GUIGrid.Box(column, startRow + row + 1, "Total:\n" + (GetTotalVal()*amplitude).ToString("f2"));
		}
	}
	public TweenData pointMove;
	public TweenData cameraMove;
	public TweenData cameraRootRotation;
	// Use this for initialization

	public bool drawGUI;

	public AnimationCurve closeShiftFactorRegainCurve;
	public float closeShiftFactorRegainTime = 1f;
	float closeShiftFactor = 1f;
	void Start () {
		if(followedCam == null)
		{
			followedCam = GetComponent<RaceCamera>();
		}
		if(car == null && followedCam != null)
		{
			car = followedCam.player.GetComponent<Car>();
		}
		if(pointMove.tf == null)
		{
			pointMove.tf = car.transform.FindChild("FollowPoint");
		}
		// Starting values are stored so the setters add offsets to them instead of building on the
		// current transform.
		pointMove.initialVal = pointMove.tf.localPosition.x;
		cameraMove.initialVal = cameraMove.tf.localPosition.x;
		cameraRootRotation.initialVal = cameraRootRotation.tf.localEulerAngles.y;

		pointMove.Setup(AnimMovePoint, shiftAmplitude);
		cameraMove.Setup(AnimMoveCamera, shiftAmplitude);
		cameraRootRotation.Setup(AnimRotRoot, shiftAmplitude);

		// Paused and kept alive so that Restart can replay it from the start on every trigger.
		closeFactorRegainTween = DOTween.To(x=> closeShiftFactor = closeShiftFactorRegainCurve.Evaluate(x), 0f, 1f, closeShiftFactorRegainTime).Pause().SetAutoKill(false);
	}
	bool startedAcceptingGears;
	// Update is called once per frame
	void Update () {
		if(car != null)
		{
			// The gear is latched only once the followed camera is active, so gear changes before
			// then start no sway.
			if(followedCam.IsActive() && !startedAcceptingGears)
			{
				startedAcceptingGears = true;
				lastGear = car.GearNum;
			}
			// A gear change counts only when the car is not mid-shift.
			if(lastGear != car.GearNum && !car.IsShifting && startedAcceptingGears)
			{
				lastGear = car.GearNum;

				AnimateForGearShift(closeShiftFactor);
				closeFactorRegainTween.Restart();
			}
			// Only the first nitro activation triggers, with its strength further scaled by
			// nitroFactor.
			if(!nitroUsed && car.NitroOn)
			{
				AnimateForGearShift(closeShiftFactor * nitroFactor);
				closeFactorRegainTween.Restart();
				nitroUsed = true;
			}

			pointMove.Tick();
			cameraMove.Tick();
			cameraRootRotation.Tick();
		}
	}

	bool nitroUsed;
	void AnimateForGearShift(float factor = 1f)
	{
		pointMove.StartAnim(shiftTime, shiftCurve, factor);
		cameraMove.StartAnim(shiftTime, shiftCurve, factor);
		cameraRootRotation.StartAnim(shiftTime, shiftCurve, factor);
	}
	void AnimMovePoint(float val)
	{
		pointMove.tf.SetLocalPositionX(pointMove.initialVal + val);
	}
	float lastDistanceVal;
	void AnimMoveCamera(float val)
	{
		// lastDistanceVal starts at 0 and closes deltaTime times shiftSpeed of the gap to the
		// distance factor each frame; with shiftSpeed 1 at 0.02 s per frame it closes 2% of the
		// gap per frame.
		float distanceVal = Mathf.Lerp(lastDistanceVal, GetDistanceFactor(), Time.deltaTime*shiftSpeed);
		lastDistanceVal = distanceVal;
		cameraMove.tf.SetLocalPositionX(cameraMove.initialVal + val*distanceVal);
	}
	void AnimRotRoot(float val)
	{
		cameraRootRotation.tf.SetLocalEulerY(cameraRootRotation.initialVal + val);
	}

	/// <summary>
	/// Maps the z gap between camera and follow point into 0..1. With maxDistance 10, a gap of -5
	/// gives -0.5 and then 0.25, which is read on distanceCurve; gaps beyond ±10 clamp to 0 or 1.
	/// </summary>
	float GetDistanceFactor()
	{
		float distanceToMassCenter = cameraMove.tf.position.z - followedCam.followPoint.position.z;
		distanceToMassCenter = Mathf.Clamp(distanceToMassCenter, -maxDistance, maxDistance);
		float distancePos = distanceToMassCenter/maxDistance;
		float distanceFactor = distanceCurve.Evaluate((distancePos+1f)/2f);
		return distanceFactor;
	}
	Tweener closeFactorRegainTween;
}
