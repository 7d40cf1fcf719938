/*
 * Shows a countdown through a SpritableTextMeshPro, ticking once a second and stopping at zero.
 * Set restarts the repeating tick, RefreshTime reloads the remaining seconds from
 * PromotionManager, and resuming the app re-syncs the count unless pause events are suppressed.
 */
using TMPro;
using UnityEngine;


public class StarterPackCountdownDisplay : MonoBehaviour 
{
	public SpritableTextMeshPro display;

	private int currentSeconds;

	public void Set(int seconds)
	{
		currentSeconds = seconds;
		if(currentSeconds <= 0)
		{
			currentSeconds = 0;
		}
		
		this.ReinvokeRepeating(Tick, 1.0f, 1.0f);
		Refresh();
	}

	public void RefreshTime()
	{
		Set(PromotionManager.Instance.SecondsUntilCurrentPackEnd);
	}

	private void Tick()
	{
		currentSeconds--;
		if(currentSeconds <= 0)
		{
			currentSeconds = 0;
		}
		Refresh();
	}

	private void Refresh()
	{
		display.SetText(FormatHelper.FormatSeconds(currentSeconds));
	}

	public void SetActive(bool active)
	{
		gameObject.SetActive(active);
		if(!active)
		{
			// Hiding stops the tick, and the next Set starts it again.
			this.CancelInvoke(Tick);
		}
	}

	void OnApplicationPause(bool pause)
	{
		if(Global.PauseEventSuppressed())
		{
			return;
		}

		if (!pause) {
			RefreshTime ();
		}  
	}
}
