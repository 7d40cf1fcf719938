/*
 * Stretchable arrow. SetLength clamps the length between minWidth and maxWidth, scales the main
 * block, and places the arrow head at the block's end. SetProgress maps progress from 0 to 1 onto
 * that range.
 */
using UnityEngine;

public class ResultsArrow : MonoBehaviour 
{
	public Transform mainBlock;
	public Transform arrowBlock;
	public float mainWidth;
	public float arrowWidth;

	public float minWidth;
	public float maxWidth;
	public float start;

	public void SetLength(float length)
	{
		length = Mathf.Clamp(length, minWidth, maxWidth);
		// Example: with length 100, arrowWidth 20 and mainWidth 8, mainLength is 10 and scale.x is
		// 80, so the head sits at start + 80. scale.x always equals the clamped length minus
		// arrowWidth.
		float mainLength = (length - arrowWidth) / mainWidth;
		Vector3 scale = mainBlock.localScale;
		scale.x = mainWidth * mainLength;
		mainBlock.localScale = scale;
		mainBlock.SetLocalPositionX(start);
		arrowBlock.SetLocalPositionX(start + scale.x);
	}

	public void SetProgress(float progress)
	{
		SetLength(minWidth + (maxWidth - minWidth) * progress);
	}

	public void SetActive(bool active)
	{
		gameObject.SetActive(active);
	}
}
