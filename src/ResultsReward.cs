/*
 * Shows one reward amount, either set at once or animated. In the animated case the icon slides
 * back in from an offset while spinning, the number counts up from zero with a scale pulse, and an
 * optional divider fades in. While the icon moves, RefreshIcon drags the label's shader cutoff
 * with it and toggles the currency icon. The component stays enabled until the movement sequence
 * completes.
 */
using DG.Tweening;
using UnityEngine;

public class ResultsReward : MonoBehaviour
{
	public SpritableTextMeshPro rewardDisplay;

	public SpritableTextMeshPro label;

	public Transform icon;

	public GameObject currencyIcon;

	public SpriteRenderer glow;

	/// <summary>
	/// Stored as a float so tweens can drive it; RefreshText truncates it, so 249.7 shows as 249.
	/// </summary>
	private float currentCount;

	private float animTime = 1f;

	public float posOffset = 600f;

	public Renderer divider;

	public void Set(int reward)
	{
		currentCount = reward;
		RefreshText();
	}

	public void SetAnimated(int reward, float delay)
	{
		Vector3 localPosition = icon.localPosition;
		// Starts posOffset units right of the resting spot captured above, which is the move's
		// target.
		icon.SetLocalPositionX(localPosition.x + posOffset);
		if (divider)
		{
			divider.SetMaterialAlpha(0f);
		}
		Sequence sequence = DOTween.Sequence();
		sequence.Append(icon.DOLocalMove(localPosition, animTime).SetDelay(delay));
		// LocalAxisAdd adds 1080 degrees, three full turns about Z, during the one-second move.
		sequence.Join(icon.DOLocalRotate(new Vector3(0f, 0f, 1080f), animTime, RotateMode.LocalAxisAdd));
		sequence.OnUpdate(RefreshIcon).OnComplete(AnimationCompleted);
		sequence.Play();
		UpdateCount(0f);
		// With animTime at 1, the count lasts 0.5 seconds and starts half a second after the
		// delay. The pulse grows to 1.5x over 0.375 seconds and shrinks back over 0.125 seconds.
		float countDuration = animTime - 0.5f;
		DOTween.To(UpdateCount, 0f, reward, countDuration).SetDelay(delay + 0.5f);
		Vector3 localScale = rewardDisplay.transform.localScale;
		Sequence scaleSequence = DOTween.Sequence();
		scaleSequence.Append(rewardDisplay.transform.DOScale(localScale * 1.5f, countDuration * 0.75f).SetDelay(delay + 0.5f));
		scaleSequence.Append(rewardDisplay.transform.DOScale(localScale, countDuration * 0.25f));
		if (divider)
		{
			scaleSequence.Insert(delay + 0.5f, DOTween.To(delegate(float x)
			{
				divider.SetMaterialAlpha(x);
			}, 0f, 1f, 0.75f));
		}
		base.enabled = true;
	}

	private void AnimationCompleted()
	{
		base.enabled = false;
	}

	private void UpdateCount(float count)
	{
		currentCount = count;
		RefreshText();
	}

	public void CompleteAnimation()
	{
		SetActive(true);
		base.enabled = false;
		RefreshText();
	}

	private void RefreshText()
	{
		if (rewardDisplay)
		{
			rewardDisplay.SetText(((int)currentCount).ToString("n0", FormatHelper.numberFormatter));
		}
	}

	private void Show()
	{
		SetActive(true);
	}

	public void SetActive(bool active)
	{
		base.gameObject.SetActive(active);
	}

	private void RefreshIcon()
	{
		if (label)
		{
			label.GetComponent<Renderer>().material.SetFloat("_CutoffX", icon.position.x);
		}
		if (currencyIcon)
		{
			// The currency icon stays visible only while its local x is greater than the moving
			// icon's.
			currencyIcon.SetActive(currencyIcon.transform.localPosition.x > icon.localPosition.x);
		}
	}
}
