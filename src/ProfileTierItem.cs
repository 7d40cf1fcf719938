/*
 * Writes two preformatted time strings, quarter and half, into a profile tier row's labels.
 */
using UnityEngine;

public class ProfileTierItem : MonoBehaviour
{
	public SpritableTextMeshPro quarterTimeDisplay;
	public SpritableTextMeshPro halfTimeDisplay;

	public void SetTimes(string quarterTime, string halfTime)
	{
		quarterTimeDisplay.SetText(quarterTime);
		halfTimeDisplay.SetText(halfTime);
	}
}
