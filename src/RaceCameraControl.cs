/*
 * Sequences the race cameras. Intro cameras are switched on one after another on timers. Then
 * either a timed chase blends the current intro view into the switch camera and hands over to the
 * standard follow camera, or the standard camera is switched on directly. End cameras take over at
 * the finish. A shared index counts how many intro switches have run, and the chase, skip and
 * countdown steps read the camera at index minus one, so at least one intro switch or a skip must
 * come before them. Awake hides every camera, and Start picks the camera animator controller for
 * the race.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using DG.Tweening;

public class RaceCameraControl : MonoBehaviour {

	public RaceControl control;
	private bool camerasStart = false;
	/// <summary>
	/// Pairs an intro camera with the delay, in seconds after PlayCameras, at which it is switched
	/// on; when cameraRoot is set, the whole root is toggled instead of the camera's own object.
	/// </summary>
	[Serializable]
	public class CameraWithTime
	{
		public GameObject cameraRoot;
		public Camera camera;
		public float time;
		public void SetActive(bool active)
		{
			if(cameraRoot == null)
			{
				camera.gameObject.SetActive(active);
			}
			else
			{
				cameraRoot.SetActive(active);
			}
		}
	}

	public CameraWithTime[] introCameras;
	int index = 0;
	public RaceCamera standardCamera;
	public RaceCamera standardCloseCamera;
	public RaceEndCamera endCamera;
	public RaceEndCamera altEndCamera;
	
	public float endCameraDistance = 10f;
	public float endCameraDistanceDelta = 5f;
	public float endCameraSoloDistance;
	
	public string revCameraTriggerName;
	
	public float mainCamChaseDelay = 1f;
	public float mainCamChaseTime = 1f;
	public AnimationCurve mainCamChaseCurve;
	public AnimationCurve mainCamChaseRotationCurve;
	public AnimationCurve mainCamEaseCurve;

	/// <summary>
	/// Scales both the chase delay and the chase duration; for example a delay of 1 s with a
	/// multiplier of 0.5 starts the blend after 0.5 s.
	/// </summary>
	float startChaseMultiplier = 1f;

	public Transform startPivot;

	public GameObject lightObject;

	public Camera switchCamera;

	public DropletSpawner dropletSpawner;

	public Texture palet;

	void Awake ()
	{
		for(int i = 0; i < introCameras.Length; ++i)
		{
			introCameras[i].SetActive(false);
		}
		standardCamera.SetActive(false);
		if(endCamera != null)
		{
			endCamera.SetActive(false);
		}
		if(altEndCamera != null)
		{
			altEndCamera.SetActive(false);
		}
	}
	void Start ()
	{
		standardCamera.Init();
		if(standardCloseCamera != null)
		{
			standardCloseCamera.SetActive(false);
		}

		// Later checks override earlier ones: a daily race uses controller 0, and a tutorial race
		// or either initial opponent tutorial step uses controller 2 whatever the tier, so the
		// array needs at least three entries.
		if(Race.current.raceData.Tier == 1 || Race.current.raceData.Tier == 4)
		{
			cameraControllerObject.runtimeAnimatorController = boatsCamControllers[1];
		}
		else
		{
			cameraControllerObject.runtimeAnimatorController = boatsCamControllers[2];
		}

		if(Race.current.RaceVariant == RaceVariant.Daily)
		{
			cameraControllerObject.runtimeAnimatorController = boatsCamControllers[0];
		}
		if(Race.current.RaceVariant == RaceVariant.Tutorial)
			cameraControllerObject.runtimeAnimatorController = boatsCamControllers[2];

		if(TutorialManager.Instance.Step == TutorialStep.InitialOpponentRace || TutorialManager.Instance.Step == TutorialStep.InitialOpponentRaceLost)
		{
			cameraControllerObject.runtimeAnimatorController = boatsCamControllers[2];
		}
	}
	/// <summary>
	/// Looks up the StartPivot child only when none was assigned, then moves it to the start
	/// position.
	/// </summary>
	public void SetupStartCam(Vector3 startPos)
	{
		if(startPivot == null)
		{
			startPivot = transform.FindChild("StartPivot");
		}
		startPivot.SetPositionXYZ(startPos);
	}
	public void SetStartChaseMult(float mult)
	{
		startChaseMultiplier = mult;
	}
	/// <summary>
	/// Only refreshes whichever end cameras exist; the target and coordinate are not passed on.
	/// </summary>
	public void SetupEndCam(Transform target, float endCoord)
	{
		if(endCamera != null)
		{
			endCamera.RefreshPosition();
		}
		if(altEndCamera != null)
		{
			altEndCamera.RefreshPosition();
		}
	}
	
	/// <summary>
	/// Runs once per race: each intro camera's switch is scheduled at its own time from now, and
	/// each scheduled call advances to the next camera in array order, so times should rise with
	/// the index.
	/// </summary>
	public void PlayCameras ()
	{
		if(!camerasStart)
		{
			camerasStart = true;
			for(int i = 0; i < introCameras.Length; ++i)
			{
				this.Invoke(SwitchIntroCamera, introCameras[i].time);
			}
		}
	}
	void SwitchIntroCamera ()
	{
		// Race volume is applied on every switch; the second camera (index 1) overrides it with
		// the beginning volume and sets the crowd to the close setting, and the third (index 2)
		// restores race volume and ends the window in which the intro can be skipped.
		carAudio.RaceWillStart(raceCarAudioVolume);

		control.canSkipIntro = true;
		if(index > 0)
		{
			introCameras[index-1].SetActive(false);
		}
		if(index == 1)
		{
			tribune.SetVolumetoCloseCamera();
			carAudio.RaceWillStart(beginCarAudioVolume);
		}
		else
		{
			tribune.SetVolumeToFarCamera();
		}
		if(index == 2)
		{
			control.canSkipIntro = false;
			carAudio.RaceWillStart(raceCarAudioVolume);
		}
		introCameras[index].SetActive(true);
		// A camera with negative depth marks the end of the intro, so reaching it reports the
		// intro finished at once.
		if(introCameras[index].camera.depth < 0)
		{
			IntroAnimFinished();
		}
		// The index counts switches done, so from here on index minus one is the visible intro
		// camera.
		index++;
	}

	public void RaceWillStart()
	{
	}

	public void IntroAnimFinished ()
	{
		control.IntroCamerasFinished();

		if(lightObject != null)
		{
			lightObject.SetActive(true);
		}
	}
	/// <summary>
	/// Cancels every pending invoke on this component, including intro switches and a scheduled
	/// chase.
	/// </summary>
	public void StartCameraEnded()
	{
		standardCamera.SetActive(true);
		this.CancelInvoke();
	}
	public void CountdownStarted()
	{
		Camera animationCamera = introCameras[index-1].camera;
		Animator animator = animationCamera.GetComponentInParent<Animator>();
		if(animator == null)
		{
			animator = animationCamera.GetComponent<Animator>();
		}
		if(animator != null)
		{
		}
	}

	/// <summary>
	/// The blend starts after mainCamChaseDelay times the chase multiplier and is set up in
	/// AfterDelay.
	/// </summary>
	public void StartChasingMainCam ()
	{
		source.Play();
		this.Invoke(AfterDelay, mainCamChaseDelay*startChaseMultiplier);
	}

	IEnumerator EnableDropletSpawner ()
	{
		yield return new WaitForSeconds(1.5f);
		dropletSpawner.startSpawn = true;
	}
	/// <summary>
	/// Hides the current intro camera and adds a new CameraLerper on each call, which blends from
	/// that camera to switchCamera over the scaled chase time and ends on the standard camera;
	/// droplets start 1.5 s after this.
	/// </summary>
	void AfterDelay ()
	{
		Camera animationCamera = introCameras[index-1].camera;
		introCameras[index-1].SetActive(false);
		SteadyCam steadyCam = animationCamera.GetComponent<SteadyCam>();
		if(steadyCam != null)
		{
			steadyCam.enabled = false;
		}
		CameraLerper camLerper = gameObject.AddComponent<CameraLerper>();
		camLerper.palet = palet;
		camLerper.StartLerping(animationCamera, switchCamera, mainCamChaseTime*startChaseMultiplier, ChasingMainCamFinished, mainCamChaseCurve, mainCamChaseRotationCurve, mainCamEaseCurve);

		this.StartCoroutine("EnableDropletSpawner");
	}

	void DisableAnim()
	{
		Animator animator = introCameras[index-1].camera.GetComponent<Animator>();
		if(animator == null)
		{
			animator = introCameras[index-1].camera.GetComponentInParent<Animator>();
		}
		if(animator != null)
		{
			animator.enabled = false;
		}
	}

	void ChasingMainCamFinished ()
	{
		SwitchToStandardCam();
	}
	/// <summary>
	/// Cancels only the pending intro switches, shows the last intro camera and sets the index to
	/// the array length, so later steps that read index minus one use that last camera.
	/// </summary>
	public void SkipIntroCams()
	{
		MonoBehExtensions.CancelInvoke(this,SwitchIntroCamera);
		if(index > 0)
		{
			introCameras[index-1].SetActive(false);
		}
		introCameras[introCameras.Length-1].SetActive(true);
		index = introCameras.Length;
		IntroAnimFinished();
	}
	/// <summary>
	/// Does nothing if the standard camera is already on; otherwise it also turns the close camera
	/// off.
	/// </summary>
	public void SwitchToStandardCam ()
	{
		if(!standardCamera.IsActive())
		{
			standardCamera.SetActive(true);
			standardCloseCamera.SetActive(false);
		}
	}
	public void SwitchToStandardCloseCam ()
	{
		if(!standardCloseCamera.IsActive())
		{
			standardCamera.SetActive(false);
			standardCloseCamera.SetActive(true);
		}
	}
	public void SwitchToEndCam ()
	{
		if(endCamera != null && !endCamera.IsActive())
		{
			standardCamera.SetActive(false);
			if(standardCloseCamera != null)
			{
				standardCloseCamera.SetActive(false);
			}
			endCamera.SetActive(true);
			endCamera.ForceTimescale();
		}
	}
	/// <summary>
	/// When the alt camera is missing or already active, the standard and close cameras are still
	/// turned off.
	/// </summary>
	public void SwitchToAltEndCam()
	{
		if(altEndCamera != null && !altEndCamera.IsActive())
		{
			standardCamera.SetActive(false);
			if(standardCloseCamera != null)
			{
				standardCloseCamera.SetActive(false);
			}
			altEndCamera.SetActive(true);
		}
		else
		{
			standardCamera.SetActive(false);
			if(standardCloseCamera != null)
			{
				standardCloseCamera.SetActive(false);
			}
		}
	}
	/// <summary>
	/// With a single intro camera the main camera is used; otherwise the last intro camera.
	/// </summary>
	public Camera GetBadgeCamera()
	{
		if(introCameras.Length == 1)
		{
			return Camera.main;
		}
		return introCameras[introCameras.Length-1].camera;
	}
	string GetTag()
	{
		return "[RaceCameras] ";
	}

	public float beginCarAudioVolume;
	public float raceCarAudioVolume;
	public ImprovedAudioSource source;
	public TribuneScript tribune;
	public CarAudio carAudio;
	public Animator cameraControllerObject;

	public RuntimeAnimatorController[] boatsCamControllers;
}
