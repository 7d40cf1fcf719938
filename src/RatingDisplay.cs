/*
 * Shows a racer rating as text in four ways: a fixed value, an old and new pair, a one-second
 * count-up between two ratings, or a current value with a colored change preview. Awake captures
 * the value text's scale and height so SetDisplayChange can switch between a normal layout and an
 * enlarged, lowered one. Animations run through one stored DOTween sequence, and each new
 * animation replaces it.
 */
using DG.Tweening;
using UnityEngine;

public partial class RatingDisplay : MonoBehaviour
{
	private float startScale;

	private float startHeight;

	public float heightOffset;

	private Color improvementColor = new Color(0.55f, 0.68f, 0.4f);

	private Color regressionColor = new Color(0.91f, 0.34f, 0.25f);

	public SpritableTextMeshPro changeDisplay;

	public SpritableTextMeshPro valueDisplay;

	public SpriteRenderer changeArrowRenderer;

	public SpriteRenderer underlay;

	public Transform displayGroup;

	public Color litColor;

	public bool lowerIsBetter;

	private Sequence seq;

	public GameObject changeGroup;

	public GameObject upgradeGroup;

	public SpritableTextMeshPro toDisplay;

	public float upgradePosition;

	private void Awake()
	{
		// The null check lets the component work without a value text; startScale and startHeight
		// then stay zero.
		if (valueDisplay != null)
		{
			startScale = valueDisplay.transform.localScale.x;
			startHeight = valueDisplay.transform.position.y;
		}
	}

	public void Set(int rating)
	{
		valueDisplay.SetText(rating.ToString());
	}

	public void Set(int oldRating, int newRating)
	{
		valueDisplay.SetText(oldRating.ToString());
		toDisplay.SetText(newRating.ToString());
	}

	/// <summary>
	/// Here changeValue is a target value, not a delta. The preview shows changeValue itself, and
	/// its color and arrow come from comparing it with currentValue, flipped by lowerIsBetter.
	/// </summary>
	public void SetDisplayChange(int currentValue, int changeValue)
	{
		valueDisplay.SetText(currentValue.ToString("n0", FormatHelper.numberFormatter));
		changeGroup.SetActive(changeValue != 0);
		if (changeValue != currentValue)
		{
			valueDisplay.transform.localScale = Vector3.one * startScale;
			valueDisplay.transform.position = new Vector3(valueDisplay.transform.position.x, startHeight, valueDisplay.transform.position.z);
			changeDisplay.gameObject.SetActive(value: true);
			changeArrowRenderer.gameObject.SetActive(value: true);
			changeDisplay.SetText(changeValue.ToString("n0", FormatHelper.numberFormatter));
			changeDisplay.tmPro.color = ((((changeValue > currentValue) ^ lowerIsBetter) ? improvementColor : regressionColor));
			changeArrowRenderer.sprite = (((changeValue > currentValue) ^ lowerIsBetter) ? MenuSprites.Instance.arrowUp : MenuSprites.Instance.arrowDown);
		}
		else
		{
			changeDisplay.gameObject.SetActive(value: false);
			changeArrowRenderer.gameObject.SetActive(value: false);
			valueDisplay.transform.localScale = Vector3.one * startScale * 2f;
			valueDisplay.transform.position = new Vector3(valueDisplay.transform.position.x, startHeight - heightOffset, valueDisplay.transform.position.z);
		}
	}

	public void SetAnimated(int ratingFrom, int ratingTo)
	{
		Animate(ratingFrom, ratingTo);
	}

	public void SetAnimated(int ratingFrom, int ratingTo, int newRating)
	{
		// The upgrade group is optional; Unity's bool conversion skips it when it is unassigned or
		// destroyed.
		if (upgradeGroup)
		{
			upgradeGroup.SetActive(value: true);
		}
		Animate(ratingFrom, ratingTo);
		toDisplay.SetText(newRating.ToString());
	}

	private void Animate(int ratingFrom, int ratingTo)
	{
		// Killing the previous sequence keeps an unfinished tween from writing its numbers over
		// the new one.
		if (seq != null) seq.Kill();
		valueDisplay.SetText(ratingFrom.ToString());
		seq = DOTween.Sequence();
		// Tweens a float from ratingFrom to ratingTo over one second. For example, 1500 to 1520
		// shows 1510 at the halfway point after rounding.
		seq.Append(DOTween.To(UpdateDisplayedRating, ratingFrom, ratingTo, 1f));
	}

	private void UpdateDisplayedRating(float x)
	{
		valueDisplay.SetText(Mathf.RoundToInt(x).ToString());
	}
}
