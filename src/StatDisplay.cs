/*
 * Base stat readout that shows a formatted value and computes its bar progress between minValue
 * and maxValue. The two-argument Set does nothing here; the change-preview subclass overrides it.
 */
using UnityEngine;

public class StatDisplay : MonoBehaviour
{
	public SpritableTextMeshPro valueDisplay;

	public int minValue;

	public int maxValue;

	public ColoredBar bar;

	public void Set(int currentValue)
	{
		valueDisplay.SetText(currentValue.ToString("n0", FormatHelper.numberFormatter));
		SetBarProgress(Helper.ProgressWithinBounds(currentValue, minValue, maxValue));
	}

	public virtual void Set(int currentValue, int changeValue)
	{
	}

	public void SetBounds(int min, int max)
	{
		minValue = min;
		maxValue = max;
	}

	private void SetBarProgress(float progress)
	{
	}
}
