/*
 * Keeps one persistent object that crossfades between two audio sources, ambient and carrier.
 * Instance creates it from a prefab on first access and keeps it across scene loads, and Init
 * starts the carrier at zero volume. SetForCarrier and Reset flip isCarrier and run a two-step
 * fade under one shared tween id, then StopIfMute stops whichever source ended silent.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class AmbientAudio : MonoBehaviour
{
	private static AmbientAudio instance;

	public ImprovedAudioSource ambientSource;

	public ImprovedAudioSource carrierSource;

	private bool isCarrier;

	public static AmbientAudio Instance
	{
		get
		{
			// Any read of Instance spawns the object if it is missing, so callers never get null
			// here.
			AmbientAudio.EnsureCreated();
			return AmbientAudio.instance;
		}
	}

	public static void EnsureCreated()
	{
		if (AmbientAudio.instance == null)
		{
			AmbientAudio.Create();
		}
	}

	private static void Create()
	{
		AmbientAudio.instance = CreationHelper.Spawn<AmbientAudio>("Prefabs/_Ambient", Vector3.zero);
		AmbientAudio.instance.Init();
		UnityEngine.Object.DontDestroyOnLoad(AmbientAudio.instance.gameObject);
	}

	private void Init()
	{
		this.carrierSource.Init();
		this.carrierSource.Volume = 0f;
	}

	public void Play()
	{
		this.ambientSource.Play();
	}

	public void SetVolume(float vol)
	{
		this.ambientSource.Volume = vol;
	}

	/// <summary>
	/// Stops only sources below 0.01 volume, so the source that was faded up keeps playing.
	/// </summary>
	public void StopIfMute()
	{
		if (this.ambientSource.Volume < 0.01f)
		{
			this.ambientSource.Stop();
		}
		if (this.carrierSource.Volume < 0.01f)
		{
			this.carrierSource.Stop();
		}
	}

	public void Stop()
	{
		this.ambientSource.Stop();
	}

	public void Reset()
	{
		// The isCarrier guard makes repeated calls do nothing until SetForCarrier has run.
		if (this.isCarrier)
		{
			this.isCarrier = false;
			// Killing the running fade by id first stops two crossfades from driving the volumes
			// at once; each tween starts from the current volume, so switching mid-fade carries on
			// from the present level.
			DOTween.Kill("ambient_fade_tween", false);
			this.ambientSource.Play();
			DG.Tweening.Sequence s = DOTween.Sequence();
			s.SetId("ambient_fade_tween");
			// Steps run one after the other: one second to fade the carrier to 0, then one second
			// to raise ambient to 1.
			s.Append(DOTween.To((float x) => this.carrierSource.Volume = x, this.carrierSource.Volume, 0f, 1f));
			s.Append(DOTween.To((float x) => this.ambientSource.Volume = x, this.ambientSource.Volume, 1f, 1f));
			s.OnComplete(new DG.Tweening.Core.TweenCallback(this.StopIfMute));
		}
	}

	public void SetForCarrier()
	{
		if (!this.isCarrier)
		{
			this.isCarrier = true;
			DOTween.Kill("ambient_fade_tween", false);
			this.carrierSource.Play();
			DG.Tweening.Sequence s = DOTween.Sequence();
			s.SetId("ambient_fade_tween");
			// Mirror of Reset: ambient fades out over one second, then the carrier rises to full
			// over the next.
			s.Append(DOTween.To((float x) => this.ambientSource.Volume = x, this.ambientSource.Volume, 0f, 1f));
			s.Append(DOTween.To((float x) => this.carrierSource.Volume = x, this.carrierSource.Volume, 1f, 1f));
			s.OnComplete(new DG.Tweening.Core.TweenCallback(this.StopIfMute));
		}
	}
}
