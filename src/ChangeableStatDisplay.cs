/*
 * Extends the plain stat readout with a preview of a pending change. Awake records the value
 * text's starting scale and height. Set then does one of two things: with a change, it shows the
 * resulting value with a colored arrow; with no change, it enlarges and lowers the value text to
 * fill the space.
 */
using UnityEngine;

public class ChangeableStatDisplay : StatDisplay
{
	private float startScale;

	private float startHeight;

	public float heightOffset;

	private Color improvementColor = new Color(0.55f, 0.68f, 0.4f);

	private Color regressionColor = new Color(0.91f, 0.34f, 0.25f);

	public bool lowerIsBetter;

	public GameObject changeGroup;

	public SpritableTextMeshPro changeDisplay;

	public SpriteRenderer changeArrowRenderer;

	public SpritableTextMeshPro labelDisplay;

	private void Awake()
	{
		startScale = valueDisplay.transform.localScale.x;
		startHeight = valueDisplay.transform.position.y;
	}

	/// <summary>
	/// Example: currentValue 120 and changeValue -20 show 120 with a preview of 100. With
	/// lowerIsBetter, the test is false XOR true, so it picks the improvement color and the up
	/// arrow.
	/// </summary>
	public override void Set(int currentValue, int changeValue)
	{
		valueDisplay.SetText(currentValue.ToString("n0", FormatHelper.numberFormatter));
		changeGroup.SetActive(changeValue != 0);
		if (changeValue != 0)
		{
			// Restores the size and height captured in Awake, undoing the enlarged layout from the
			// no-change branch.
			valueDisplay.transform.localScale = Vector3.one * startScale;
			valueDisplay.transform.position = new Vector3(valueDisplay.transform.position.x, startHeight, valueDisplay.transform.position.z);
			int newValue = currentValue + changeValue;
			changeDisplay.SetText(newValue.ToString("n0", FormatHelper.numberFormatter));
			changeDisplay.tmPro.color = ((((changeValue > 0) ^ lowerIsBetter) ? improvementColor : regressionColor));
			changeArrowRenderer.sprite = (((changeValue > 0) ^ lowerIsBetter) ? MenuSprites.Instance.arrowUp : MenuSprites.Instance.arrowDown);
		}
		else
		{
			valueDisplay.transform.localScale = Vector3.one * startScale * 2f;
			valueDisplay.transform.position = new Vector3(valueDisplay.transform.position.x, startHeight - heightOffset, valueDisplay.transform.position.z);
		}
		float range = maxValue - minValue;
		float progress = Helper.ProgressWithinBounds(currentValue, minValue, maxValue);
		// Only a negative change gives a decrease, measured as a fraction of the bound range: a
		// range of 200 and a change of -20 give 0.1.
		float decrease = (changeValue < 0) ? ((float)(-changeValue) / range) : 0f;
		if (!lowerIsBetter)
		{
			progress -= decrease;
		}
		else
		{
			progress -= decrease;
		}
	}

	private void SetBarProgress(float mainProgress, float secondaryProgress, float tertiaryProgress)
	{
	}
}
