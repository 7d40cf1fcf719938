/*
 * Racer info badge. Set writes the player name, cut to 20 characters, plus the car name and rating
 * text. StartAnimation slides the main bar in from 15 units to the right and, at the same time,
 * tweens a value from 0 to 1 through SetAlpha over animTime (0.5 s). PrepareForAnimation applies
 * alpha 0 through SetAlpha.
 */
using UnityEngine;
using DG.Tweening;

public class RacerInfoBadge : MonoBehaviour 
{
	public Transform mainBar;

	public SpritableTextMeshPro playerNameDisplay;
	public SpritableTextMeshPro carNameDisplay;
	public SpritableTextMeshPro ratingDisplay;

	public SpriteRenderer mainUnderlay;
	private float animTime = 0.5f;
	
	public void Set(string playerName, string carName, int rating, int tier)
	{
		playerNameDisplay.SetText(playerName.ShortenTo(20));
		carNameDisplay.SetText(carName);
		ratingDisplay.SetText(rating.ToString());
	}

	public void SetForPolice()
	{
	}

	public void SetForCriminal(int index)
	{
	}
	
	public void SetForBoss(Sprite sprite)
	{
	}

	void SetAlpha(float alpha)
	{
	}

	public void PrepareForAnimation()
	{
		SetAlpha(0);
	}
	public void StartAnimation(float delay)
	{
		Vector3 position = mainBar.localPosition;
		// The bar jumps 15 units right and then eases back to its stored x; for example, x 100
		// starts at 115.
		mainBar.SetLocalPositionX(position.x + 15);
		
		Sequence sequence = DOTween.Sequence();
		sequence.Join(mainBar.DOLocalMoveX(position.x, animTime, false).SetEase(Ease.OutExpo));
		// Joined tweens run in parallel, so the slide and the fade both take animTime.
		sequence.Join(DOTween.To(SetAlpha, 0, 1, animTime));
		sequence.Play();
	}

	public void SetActive(bool active)
	{
		gameObject.SetActive(active);
	}
}
