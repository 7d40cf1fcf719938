/*
 * Shows a minutes-and-seconds countdown that Set starts and that drops by one each second, holding
 * at zero. SetActive(false) hides it and stops the ticking.
 */
using UnityEngine;

public class FuelCountdownDisplay : MonoBehaviour 
{
	public TMPStringLabel display;
	private int currentSeconds;

	public void Set(int seconds, int secondsMax)
	{
		currentSeconds = seconds;
		// The first tick comes one second after Set, then one every second. Refresh runs straight
		// away so the starting value shows without waiting.
		MonoBehExtensions.ReinvokeRepeating(this, Tick, 1f, 1f);
		Refresh();
	}

	private void Tick()
	{
		currentSeconds--;
		if (currentSeconds <= 0)
		{
			currentSeconds = 0;
		}
		Refresh();
	}

	void Refresh()
	{
		// For example, 125 seconds passes "2" and "5" to the label.
		int minutes = currentSeconds / 60;
		int seconds = currentSeconds % 60;
        display.RefreshWithParams(minutes.ToString(), seconds.ToString());
	}

	public void SetActive(bool active)
	{
		gameObject.SetActive(active);
		if (active == false)
			MonoBehExtensions.CancelInvoke(this, Tick);
	}
}
