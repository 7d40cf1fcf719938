/*
 * Runs the race HUD each frame. It reads the throttle button, starts revving and the countdown,
 * and passes throttle to the focused car. It also sets the shift button's look from the car's
 * potential shift type, and shows race time and clamped progress. Awake decides whether the
 * tutorial is running and registers escape handling. Start colors the progress bars and shows the
 * first tutorial hint. Update skips car work until SetCar assigns focusedCar. Tutorial notices
 * freeze play by setting Time.timeScale to 0, and their hide, restart or nitro actions set it back
 * to 1. First-session analytics events are queued at countdown start, at the first shift and at
 * the finish.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using MIVEFEN;
using MIVEFEN.ExtendedInput;
using UnityEngine;

public class RaceUI : MonoBehaviour, IEscapeBackable
{
	public RaceControl control;
	public MTouchSCamController input;

	[Space(20)]
	public RaceUIBoolButton throttle;

	public NitroButton nitroButton;
	public ShiftButton gearUp;
	public GameObject pauseButton;

	[Space(20)]
	public RaceClock clock;

	public Car focusedCar;
	private bool startedRevving;
	public RaceCountdown countdown;
	public RaceProgressBar playerProgressBar;
	public RaceProgressBar opponentProgressBar;
	public SpritableTextMeshPro timeDisplay;
	private bool tutorialActive;
	private TutorialStep tutorialStep;
	private int tutorialFails;
	private RaceTutorialElements tutorialElements;
	public RacePauseWindow pauseWindow;
	public GameObject overlay;
	public Material overlayMat;
	private Tweener flashTween;
	public GameObject fadeOverlay;
	public GameObject skipIntroCollider;
	public FinishDisplay finishDisplay;
	private Car.ShiftType lastShiftType;
	private int lastGear;
	private bool suppressFade;
	private bool raceEnding;
	private bool isFirstSession;

	public GameObject[] townReflectionObjects;
	public Material[] townReflectionMats;
	public float townReflectionSpeedFactor = 0.1f;
	public float townReflectionMaxAlpha = 0.15f;
	public float townReflectionMaxAlphaSpeed = 100;
	private RaceVariant raceVariant;
	private bool tutorialNitroShiftBlock;

	private void Awake()
	{
		// The tutorial counts as active only while the tutorial is not done and the
		// ZeroRacesAfterRanking step is not done; both flags are read once, so later changes
		// during the race are not seen.
		tutorialActive = !TutorialManager.Instance.IsDone() &&
		                 !TutorialManager.Instance.StepIsDone(TutorialStep.ZeroRacesAfterRanking);
		tutorialStep = TutorialManager.Instance.Step;
		tutorialElements = GetComponentInChildren<RaceTutorialElements>();
		// Paired with Deregister in OnDestroy; EscapeButtonAction is the callback this
		// registration enables.
		EscapeButtonHandler.Register(this);
	}

	/// <summary>
	/// The player bar always uses index 4, and the opponent bar is indexed by car tier, so opponent
	/// tiers must fall within 0 to 5.
	/// </summary>
	public Color[] progressBarColors =
	{
		new Color(.72f, .72f, .72f), new Color(.2f, .62f, .83f), new Color(.52f, .76f, .16f), new Color(.93f, .7f, .2f),
		new Color(.89f, .2f, .16f), new Color(.49f, .55f, .54f)
	};

	private void Start()
	{
		// Builds the paused, reusable flash tween up front so Flash only has to restart it.
		CreateFlashTween();

		raceVariant = Race.current.RaceVariant;

		if (raceVariant == RaceVariant.Daily) pauseWindow.SetForDaily();

		playerProgressBar.SetBarColor(progressBarColors[4]);
		isFirstSession = GameSessionInfo.IsFirst();
		var race = Race.current;

		if (race.opponent != null) opponentProgressBar.SetBarColor(progressBarColors[race.opponent.GetCarTier()]);

		if (tutorialActive)
		{
			// Picks one starting hint: the rev hint for SoloRace, the perfect-start hint for
			// InitialOpponentRace, and keep-green for every other step.
			if (tutorialStep == TutorialStep.SoloRace)
				tutorialElements.rev.SetActive(true);
			else if (tutorialStep == TutorialStep.InitialOpponentRace)
				tutorialElements.perfectEssential.SetActive(true);
			else
				tutorialElements.keepGreen.SetActive(true);

			if ((Race.current.RaceVariant == RaceVariant.Tutorial) && pauseButton)
			{
				pauseButton.SetActive(false);
			}
		}

		// On hardware that is not decent enough, the town reflection objects are switched off for
		// the whole race.
		if (!Device.IsHardwareDecent())
		{
			foreach (var tmObject in townReflectionObjects)
			{
				tmObject.SetActive(false);
			}
		}

		HideFlashOverlay();
	}

	public void RaceWillEnd()
	{
		pauseButton.SetActive(false);
	}

	public void FadeFromBlack()
	{
		fadeOverlay.SetActive(true);
		// Fades the overlay material to alpha 0 over 1 second, then deactivates the overlay so it
		// stops drawing.
		fadeOverlay.GetComponent<Renderer>().material.DOFade(0, 1f).OnComplete(HideFadeOverlay);
	}

	private void HideFadeOverlay()
	{
		if (fadeOverlay)
			fadeOverlay.SetActive(false);
	}

	/// <summary>
	/// NotStarted and Revving share one setup, with throttle shown and shifting and nitro locked.
	/// Started enables nitro only while the car still has nitro time, then hides the throttle and
	/// starts the clock.
	/// </summary>
	public void SetForRaceState(RaceControl.State state)
	{
		switch (state)
		{
			case RaceControl.State.NotStarted:
				nitroButton.pressable = false;
				throttle.SetActive(true);
				gearUp.pressable = false;
				break;
			case RaceControl.State.Revving:
				nitroButton.pressable = false;
				throttle.SetActive(true);
				gearUp.pressable = false;
				break;
			case RaceControl.State.Started:
				nitroButton.pressable = focusedCar.NitroCurrentTime > 0;
				throttle.SetActive(false);
				gearUp.pressable = true;
				clock.RaceStarted();
				break;
			case RaceControl.State.Finished:
				nitroButton.pressable = false;
				throttle.SetActive(false);
				gearUp.pressable = false;
				break;
			default:
				throw new ArgumentOutOfRangeException();
		}
	}

	public void StartCountdown()
	{
		// The guard matters because SoloRace tutorial Update calls this every frame while revving
		// at Perfect; without it the countdown and its scheduled callbacks would restart each
		// frame.
		if (!countdown.IsPlaying())
		{
			countdown.Play(CountdownFinished);
			control.CountdownStarted();
			// CountdownAlmostFinished is scheduled 2.5 seconds after the countdown begins.
			control.Invoke(control.CountdownAlmostFinished, 2.5f);
			// Analytics are queued here only in a first session with the tutorial active; the
			// matching finish events are added in SetForFinished.
			if (isFirstSession && tutorialActive)
				switch (tutorialStep)
				{
					case TutorialStep.SoloRace:
						Analytics.AddPendingEvent("1st_session_1tut",
							new Dictionary<string, object> {{"tut_race1_start", 1}});
						break;
					case TutorialStep.InitialOpponentRace:
					case TutorialStep.InitialOpponentRaceLost:
						Analytics.AddPendingEvent("1st_session_2tut",
							new Dictionary<string, object> {{"tut_race2_start", 1}});
						break;
					case TutorialStep.ZoneRace:
					case TutorialStep.ZoneRaceExplained:
						if (raceVariant == RaceVariant.Zone)
							Analytics.AddPendingEvent("1st_session_street",
								new Dictionary<string, object> {{"street_start", 1}});
						break;
					case TutorialStep.InfluenceRace:
					case TutorialStep.InfluenceRaceExplained:
						if (raceVariant == RaceVariant.Influence)
							Analytics.AddPendingEvent("1st_session_ranking",
								new Dictionary<string, object> {{"ranking_start", 1}});
						break;
					case TutorialStep.BossRace:
					case TutorialStep.BossRaceExplained:
						if (raceVariant == RaceVariant.Boss)
							Analytics.AddPendingEvent("1st_session_boss",
								new Dictionary<string, object> {{"boss_start", 1}});
						break;
				}
		}
	}

	/// <summary>
	/// In InitialOpponentRace, a start that is not Perfect counts a failure. Below
	/// maxPerfectRetries it freezes time and offers a quick restart; at the limit the race simply
	/// starts. For example, with a limit of 3, failures 1 and 2 show the popup and the third lets
	/// the race go on.
	/// </summary>
	public void CountdownFinished()
	{
		if (tutorialActive)
		{
			tutorialElements.keepGreen.SetActive(false);
			if (TutorialManager.Instance.Step == TutorialStep.InitialOpponentRace &&
			    focusedCar.CurrentPotentialShiftType != Car.ShiftType.Perfect)
			{
				TutorialManager.Instance.timesFailedPerfectStart++;
				if (TutorialManager.Instance.timesFailedPerfectStart <
				    GameData.instance.tutorialData.maxPerfectRetries)
				{
					Time.timeScale = 0;
					ShowTutorialPopup("tutorial_perfect_start_try_again", "TutorialQuickRestartAction");
				}
				else
				{
					control.CountdownFinished();
				}
			}
			else
			{
				control.CountdownFinished();
			}
		}
		else
		{
			control.CountdownFinished();
		}
	}

	public void SetCar(Car car)
	{
		focusedCar = car;
		clock.SetCar(car);
		// Cars without nitro get the no-nitro look; otherwise the button is reset to state 0
		// before being bound to the car.
		if (!car.HasNitro)
		{
			nitroButton.NoNitro();
		}
		else
		{
			nitroButton.SetState(0);
		}

		nitroButton.SetCar(car);
	}

	public void SetProgresses(float playerProgress, float opponentProgress)
	{
		playerProgressBar.Set(playerProgress);
		opponentProgressBar.Set(opponentProgress);
	}

	public void SetTime(int time)
	{
		// The time is taken as milliseconds and formatted by FormatTimeMillis.
		timeDisplay.tmPro.SetText(FormatHelper.FormatTimeMillis(time));
	}

	private void CreateFlashTween()
	{
		// A new tween is made only if none exists or the old one was killed. SetAutoKill(false)
		// keeps it alive after it completes so Restart works. SetUpdate(true) runs it on unscaled
		// time, so a flash still fades while timeScale is 0.
		if (flashTween == null || !flashTween.IsActive())
		{
			flashTween = DOTween.To(progress => overlayMat.SetAlpha(progress), 1, 0, 1).SetEase(Ease.InQuad)
				.OnComplete(HideFlashOverlay).SetUpdate(true);
			flashTween.SetAutoKill(false);
			flashTween.Pause();
		}
	}

	private void HideFlashOverlay()
	{
		if (overlay)
			overlay.SetActive(false);
	}

	public void Flash(float time)
	{
		CreateFlashTween();
		overlay.SetActive(true);
		overlayMat.SetAlpha(1);
		// Resets the start alpha to 1 and sets the duration to time, so Flash(0.5f) fades from 1
		// to 0 in half a second.
		flashTween.ChangeStartValue(1, time);
		flashTween.Restart();
	}

	public void SuppressFade()
	{
		suppressFade = true;
		overlay.SetActive(false);
	}

	private void Update()
	{
		// Accept or Back dismisses the SoloRace tap-to-continue too-fast notice, which has no
		// timer of its own.
		if (GameInput.IsKeyDown(GameKey.Accept) || GameInput.IsKeyDown(GameKey.Back))
			if (tutorialElements.tooFastTap.activeSelf)
				TutorialEarlyNoticeHide();

		if (focusedCar)
		{
			// The first throttle press starts revving exactly once. Outside SoloRace the countdown
			// starts at once; in SoloRace it waits until the rev reaches Perfect.
			if (!startedRevving && throttle.isPressed)
			{
				startedRevving = true;
				control.StartRevving();
				if (!tutorialActive || tutorialStep != TutorialStep.SoloRace)
					StartCountdown();
			}

			focusedCar.SetThrottle(throttle.isPressed);

			// In top gear there is no shift left, so the button is forced to its VeryEarly state.
			if (focusedCar.GearNum == focusedCar.MaxGear)
				gearUp.SetShift(Car.ShiftType.VeryEarly);
			else
				gearUp.SetShift(focusedCar.CurrentPotentialShiftType);

			if (tutorialActive)
			{
				if (tutorialStep == TutorialStep.SoloRace)
				{
					// While revving in SoloRace, reaching Perfect starts the countdown and hides
					// the rev hint; the countdown guard keeps later frames from restarting it.
					if (control.state == RaceControl.State.Revving &&
					    focusedCar.CurrentPotentialShiftType == Car.ShiftType.Perfect)
					{
						StartCountdown();
						tutorialElements.rev.SetActive(false);
					}

					// Fires once: the arrow is moved right 20 units until the shift moves it back.
					if (control.state == RaceControl.State.Started &&
					    focusedCar.CurrentPotentialShiftType == Car.ShiftType.Perfect && focusedCar.GearNum == 1 &&
					    !tutorialElements.shift.activeSelf)
					{
						clock.arrow.transform.position += new Vector3(20, 0, 0);
						Time.timeScale = 0;
						tutorialElements.shift.SetActive(true);
					}
				}
				else if (tutorialStep == TutorialStep.InitialOpponentRace)
				{
					if (control.state == RaceControl.State.Started)
						tutorialElements.perfectEssential.SetActive(false);

					// The late reminder is scheduled only on the frame the shift type turns Late,
					// outside gear 0. It is cancelled and hidden when the type leaves Late or the
					// race finishes.
					if (focusedCar.CurrentPotentialShiftType == Car.ShiftType.Late
					    && lastShiftType != Car.ShiftType.Late
					    && focusedCar.GearNum != 0)
						this.Reinvoke(TutorialLateNoticeShow);
					else if (((focusedCar.CurrentPotentialShiftType != Car.ShiftType.Late &&
					           lastShiftType == Car.ShiftType.Late)) || control.state == RaceControl.State.Finished)
					{
						this.CancelInvoke(TutorialLateNoticeShow);
						TutorialLateNoticeHide();
					}
				}
			}

			// lastGear still holds the previous frame's gear here because it is only updated at
			// the end of Update; moving that update earlier would stop GearShifted from firing.
			if (focusedCar.GearNum != lastGear)
				clock.GearShifted();
		}

		SetTime(control.GetPlayerRaceTime());
		// Progress values are clamped into 0 to 1 before they reach the bars.
		SetProgresses(Mathf.Clamp01(control.player.progress), Mathf.Clamp01(control.opponent.progress));

		if (focusedCar)
		{
			// Stored last so the next frame can detect transitions in shift type and gear.
			lastShiftType = focusedCar.CurrentPotentialShiftType;
			lastGear = focusedCar.GearNum;
		}
	}

	/// <summary>
	/// For Zone, Influence and Boss races the pending event is added and then reported. The two
	/// tutorial races only add theirs. A race that finishes while paused is resumed.
	/// </summary>
	public void SetForFinished(bool playerWon)
	{
		if (isFirstSession && tutorialActive)
			switch (tutorialStep)
			{
				case TutorialStep.SoloRace:
					Analytics.AddPendingEvent("1st_session_1tut",
						new Dictionary<string, object> {{"tut_race1_finish", 1}});
					break;
				case TutorialStep.InitialOpponentRace:
				case TutorialStep.InitialOpponentRaceLost:
					Analytics.AddPendingEvent("1st_session_2tut",
						new Dictionary<string, object> {{"tut_race2_finish", 1}});
					break;
				case TutorialStep.ZoneRace:
				case TutorialStep.ZoneRaceExplained:
					if (raceVariant == RaceVariant.Zone)
					{
						Analytics.AddPendingEvent("1st_session_street",
							new Dictionary<string, object> {{"street_finish", 1}});
						Analytics.ReportPendingEvent("1st_session_street");
					}

					break;
				case TutorialStep.InfluenceRace:
				case TutorialStep.InfluenceRaceExplained:
					if (raceVariant == RaceVariant.Influence)
					{
						Analytics.AddPendingEvent("1st_session_ranking",
							new Dictionary<string, object> {{"ranking_finish", 1}});
						Analytics.ReportPendingEvent("1st_session_ranking");
					}

					break;
				case TutorialStep.BossRace:
				case TutorialStep.BossRaceExplained:
					if (raceVariant == RaceVariant.Boss)
					{
						Analytics.AddPendingEvent("1st_session_boss",
							new Dictionary<string, object> {{"boss_finish", 1}});
						Analytics.ReportPendingEvent("1st_session_boss");
					}

					break;
			}

		if (control.isPaused)
		{
			ResumeAction();
		}
	}

	private void StartNitro()
	{
		focusedCar.StartNitro();
		// NitroEnded is scheduled with a delay of the car's remaining nitro time as read right
		// after StartNitro; the button then locks so nitro cannot be fired twice.
		this.Invoke(NitroEnded, focusedCar.NitroCurrentTime);
		nitroButton.SetState(1);
		nitroButton.pressable = false;
	}

	private void NitroEnded()
	{
		nitroButton.SetDisabled();
	}

	private void LoadMenu()
	{
		control.LoadMenu();
	}

	public void SetSkipColliderActive(bool active)
	{
		skipIntroCollider.SetActive(active);
	}

	public void SetInputActive(bool active)
	{
		input.Toggle(active);
	}

	/// <summary>
	/// A loaded race loader takes priority and is hidden. Otherwise Escape toggles pause, but only
	/// while touch input is active.
	/// </summary>
	public void EscapeButtonAction()
	{
		if (RaceLoader.instance != null && RaceLoader.instance.isLoaded)
		{
			RaceLoader.instance.Hide();
		}
		else
		{
			if (input.IsActive())
			{
				if (control.isPaused)
					ResumeAction();
				else
					PauseAction();
			}
		}
	}

	/// <summary>
	/// Waits frame by frame until the blur screenshot is ready, then checks CanPause again, because
	/// race state may have changed during the wait.
	/// </summary>
	private IEnumerator WaitForScreenShoot()
	{
		BlurTexture.Instance.TakeScreenShot();
		while (!BlurTexture.Instance.canGo)
			yield return null;

		if (control.CanPause())
		{
			control.Pause();
			pauseWindow.SetActive(true);
		}
	}

	public void Restart()
	{
		control.RestartRace();
	}

	public void QuitToShop()
	{
		control.QuitToShop();
	}

	private void OnDestroy()
	{
		EscapeButtonHandler.Deregister(this);
	}

	private void SkipIntroAction()
	{
		control.SkipIntroCameras();
	}

	private void GearUpAction()
	{
		// The late-shift reminder is hidden on any shift press, even one blocked by the nitro
		// prompt below.
		if (tutorialElements.gearShiftReminder.activeSelf)
		{
			tutorialElements.gearShiftReminder.SetActive(false);
		}

		// While the tutorial nitro prompt is up, shifting is blocked until NitroAction clears this
		// flag.
		if (tutorialNitroShiftBlock)
		{
			return;
		}

		var success = focusedCar.ShiftUp();
		if (success)
		{
			clock.UseArrowSpeed();

			if (tutorialActive)
			{
				if (tutorialStep == TutorialStep.SoloRace)
				{
					// Restores time after the SoloRace shift prompt. If that prompt was showing,
					// it moves the clock arrow back the 20 units Update pushed it right.
					Time.timeScale = 1;
					if (tutorialElements.shift.activeSelf)
						clock.arrow.transform.position -= new Vector3(20, 0, 0);
					tutorialElements.shift.SetActive(false);
					if (focusedCar.CurrentPotentialShiftType != Car.ShiftType.Late &&
					    focusedCar.CurrentPotentialShiftType != Car.ShiftType.Perfect)
						this.Reinvoke(TutorialEarlyNoticeShow, .2f);
				}
				else if (tutorialStep == TutorialStep.InitialOpponentRace)
				{
					if (focusedCar.GearNum > 1 && focusedCar.CurrentPotentialShiftType != Car.ShiftType.Late &&
					    focusedCar.CurrentPotentialShiftType != Car.ShiftType.Perfect)
						this.Reinvoke(TutorialEarlyNoticeShow, .2f);
					// At third gear with unused nitro left, the tutorial freezes time and prompts
					// for nitro, which also blocks further shifts.
					if (focusedCar.GearNum == 3 && !focusedCar.NitroOn && focusedCar.NitroCurrentTime > 0)
						TutorialNitroPromptShow();
				}
				else
				{
					if (focusedCar.CurrentPotentialShiftType == Car.ShiftType.Perfect)
					{
						tutorialElements.shortTooFast.SetActive(false);
						tutorialElements.shortTooLate.SetActive(false);
					}
					else if (focusedCar.CurrentPotentialShiftType != Car.ShiftType.Late)
					{
						tutorialElements.shortTooFast.SetActive(true);
						tutorialElements.shortTooLate.SetActive(false);
					}
					else
					{
						tutorialElements.shortTooFast.SetActive(false);
						tutorialElements.shortTooLate.SetActive(true);
					}
				}

				// Reaching gear 2 means this was the race's first successful shift.
				if (isFirstSession && focusedCar.GearNum == 2)
					switch (tutorialStep)
					{
						case TutorialStep.SoloRace:
							Analytics.AddPendingEvent("1st_session_1tut",
								new Dictionary<string, object> {{"tut_race1_1st_shift", 1}});
							break;
						case TutorialStep.ZoneRace:
						case TutorialStep.ZoneRaceExplained:
							if (raceVariant == RaceVariant.Zone)
								Analytics.AddPendingEvent("1st_session_street",
									new Dictionary<string, object> {{"street_1st_shift", 1}});
							break;
						case TutorialStep.InfluenceRace:
						case TutorialStep.InfluenceRaceExplained:
							if (raceVariant == RaceVariant.Influence)
								Analytics.AddPendingEvent("1st_session_ranking",
									new Dictionary<string, object> {{"ranking_1st_shift", 1}});
							break;
						case TutorialStep.BossRace:
						case TutorialStep.BossRaceExplained:
							if (raceVariant == RaceVariant.Boss)
								Analytics.AddPendingEvent("1st_session_boss",
									new Dictionary<string, object> {{"boss_1st_shift", 1}});
							break;
					}
			}
		}
	}

	/// <summary>
	/// Freezes time and shows the restart popup with a full restart action. Unlike the overloads,
	/// it leaves the popup text and input state unchanged.
	/// </summary>
	public void ShowTutorialPopup()
	{
		Time.timeScale = 0;
		tutorialElements.tutorialRestartPopup.SetActive(true);
		tutorialElements.tutorialPopupButton.methodToCall = "TutorialRestartAction";
	}

	public void ShowTutorialPopup(string textId)
	{
		Time.timeScale = 0;
		tutorialElements.tutorialRestartPopup.SetActive(true);
		tutorialElements.tutorialPopupText.RefreshWithId(textId);
		tutorialElements.tutorialPopupButton.methodToCall = "TutorialRestartAction";
		SetInputActive(true);
	}

	public void ShowTutorialPopup(string textId, string action)
	{
		Time.timeScale = 0;
		tutorialElements.tutorialRestartPopup.SetActive(true);
		tutorialElements.tutorialPopupText.RefreshWithId(textId);
		// The popup button calls the action by method name, so the string must match a method here
		// such as TutorialQuickRestartAction.
		tutorialElements.tutorialPopupButton.methodToCall = action;
		SetInputActive(true);
	}

	private void TutorialEarlyNoticeShow()
	{
		// tutorialFails counts early shifts over the whole race: the first and second show a
		// notice, and the third and later show the restart popup instead.
		tutorialFails++;
		if (tutorialFails < 3)
		{
			clock.TutorialShiftedTooFast();

			if (TutorialManager.Instance.Step == TutorialStep.SoloRace)
			{
				tutorialElements.tooFastTap.SetActive(true);
				Time.timeScale = 0;
			}
			else
			{
				tutorialElements.tooFast.SetActive(true);
				nitroButton.pressable = false;
				Time.timeScale = 0;
				// The auto-hide runs on unscaled time so it still completes while timeScale is 0.
				DOTween.Sequence().AppendInterval(GameData.instance.tutorialData.changedTooFastDuration).OnComplete(
						TutorialEarlyNoticeHide)
					.SetUpdate(true);
			}

			// Shifting and pausing are locked while a notice is up; TutorialEarlyNoticeHide
			// unlocks shifting but does not bring back the pause button.
			gearUp.pressable = false;
			pauseButton.SetActive(false);
		}
		else
		{
			ShowTutorialPopup("tutorial_too_fast_popup");
		}
	}

	private void TutorialEarlyNoticeHide()
	{
		Time.timeScale = 1;
		clock.TutorialNoticeEnded();
		nitroButton.pressable = true;
		tutorialElements.tooFast.SetActive(false);
		tutorialElements.tooFastTap.SetActive(false);
		gearUp.pressable = true;
	}

	private void TutorialLateNoticeShow()
	{
		tutorialElements.gearShiftReminder.SetActive(true);
	}

	private void TutorialLateNoticeHide()
	{
		tutorialElements.gearShiftReminder.SetActive(false);
	}

	private void TutorialNitroPromptShow()
	{
		Time.timeScale = 0;
		tutorialElements.nitro.SetActive(true);
		tutorialNitroShiftBlock = true;
	}

	/// <summary>
	/// Input is switched off, the race is marked for restart and the map is reloaded, then time is
	/// unfrozen.
	/// </summary>
	private void TutorialRestartAction()
	{
		SetInputActive(false);
		Race.SetRestart();
		RaceLoader.LoadMap();
		Time.timeScale = 1;
	}

	/// <summary>
	/// Replays the countdown on the same map and forces the race state back to Revving instead of
	/// reloading.
	/// </summary>
	private void TutorialQuickRestartAction()
	{
		StartCountdown();
		control.state = RaceControl.State.Revving;
		tutorialElements.tutorialRestartPopup.SetActive(false);
		Time.timeScale = 1;
	}

	private void NitroAction()
	{
		StartNitro();
		// In the opponent tutorial race this also completes the nitro tutorial event and clears
		// the prompt and shift block set by TutorialNitroPromptShow.
		if (TutorialManager.Instance.Step == TutorialStep.InitialOpponentRace)
		{
			TutorialManager.Instance.TutorialEventCompleted(TutorialEvent.NitroUsed);
			Time.timeScale = 1;
			tutorialElements.nitro.SetActive(false);
			tutorialNitroShiftBlock = false;
		}
	}


	private void PauseAction()
	{
		// Tutorial-variant races cannot be paused; other races pause only after the screenshot
		// coroutine finishes.
		if(Race.current.RaceVariant != RaceVariant.Tutorial)
		{
			StartCoroutine("WaitForScreenShoot");
		}
	}

	public void ResumeAction()
	{
		// The race is unpaused only if the pause window agrees to close.
		if (pauseWindow.TryClose())
		{
			control.Unpause();
		}
	}

	public void QuitAction()
	{
		control.QuitToMain();
	}
}
