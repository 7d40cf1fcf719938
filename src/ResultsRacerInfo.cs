/*
 * Fills the per-racer results panel. The badge can be set for a normal racer, the police, a
 * criminal by index, or a boss sprite. The result title picks a win or loss sprite, and
 * SetRaceResult writes the total time and finishing speed. StartAnimation records the layout
 * groups' starting transforms, resets the shader cutoff and fires the animator's Start trigger.
 */
using UnityEngine;

public class ResultsRacerInfo : MonoBehaviour
{
	public RacerInfoBadge infoBadge;

	public SpriteRenderer resultTitle;

	public SpritableTextMeshPro totalTimeDisplay;

	public SpritableTextMeshPro finishSpeedDisplay;

	public SpritableTextMeshPro timeTo60Display;

	public SpritableTextMeshPro timeTo100Display;

	public Renderer[] labelRenderers;

	public SpriteRenderer clockPic;

	public SpriteRenderer resultPlate;

	public Transform divider;

	public Transform timeGroup;

	private Vector3 timeGroupInitialPosition;

	public Transform statsGroup;

	private Vector3 statsGroupInitialPosition;

	public Transform resultGroup;

	private Vector3 resultGroupInitialScale;

	public Animator anim;

	private int totalTime;

	/// <summary>
	/// Captures local positions and scale, and resets the cutoff, each time StartAnimation runs.
	/// </summary>
	private void Init()
	{
		timeGroupInitialPosition = timeGroup.localPosition;
		statsGroupInitialPosition = statsGroup.localPosition;
		resultGroupInitialScale = resultGroup.localScale;
		UpdateCutoffThreshold();
	}

	public void SetRacer(string name, string carName, int rating, int tier)
	{
		infoBadge.Set(name, carName, rating, tier);
	}

	public void SetPolice()
	{
		infoBadge.SetForPolice();
	}

	public void SetCriminal(int index)
	{
		infoBadge.SetForCriminal(index);
	}

	public void SetBoss(Sprite sprite)
	{
		infoBadge.SetForBoss(sprite);
	}

	/// <summary>
	/// Sets the _CutoffY shader property to zero on the time text, the clock picture and the speed
	/// text materials.
	/// </summary>
	private void UpdateCutoffThreshold()
	{
		float value = 0f;
		totalTimeDisplay.GetComponent<Renderer>().material.SetFloat("_CutoffY", value);
		clockPic.material.SetFloat("_CutoffY", value);
		finishSpeedDisplay.GetComponent<Renderer>().material.SetFloat("_CutoffY", value);
	}

	public void SetRaceResult(bool hasWon, int totalTime, float finishSpeed, int? timeTo60, int? timeTo100)
	{
		this.totalTime = totalTime;
		// The time is in milliseconds. It is formatted with false as the second argument and
		// followed by an "s" suffix, whereas SetTime passes true and adds no suffix.
		totalTimeDisplay.SetText(FormatHelper.FormatTimeMillis(this.totalTime, false) + "s");
		// The speed is shown with two decimals, so 123.456 becomes "123.46 MPH".
		finishSpeedDisplay.SetText($"{finishSpeed.ToString("f2")} MPH");
	}

	public void SetResultTitle(bool won)
	{
		if (won)
		{
			resultTitle.sprite = MenuSprites.Instance.winer;
		}
		else
		{
			resultTitle.sprite = MenuSprites.Instance.loser;
		}
	}

	public void StartAnimation(float delay)
	{
		Init();
		infoBadge.PrepareForAnimation();
		anim.SetTrigger("Start");
	}

	private void SetTime(int time)
	{
		totalTimeDisplay.SetText(FormatHelper.FormatTimeMillis(time, true));
	}

	private void SetResultAlpha(float alpha)
	{
		resultPlate.SetSpriteAlpha(alpha);
	}

	public void SetActive(bool active)
	{
		base.gameObject.SetActive(active);
	}
}
