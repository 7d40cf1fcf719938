/*
 * Fills a profile row's car name and rating labels. The three-argument overload also sets the
 * best-time label; the two-argument form leaves that label unchanged.
 */
using UnityEngine;

public class ProfileCarItem : MonoBehaviour 
{
	public SpritableTextMeshPro nameDisplay;
	public SpritableTextMeshPro ratingDisplay;
	public SpritableTextMeshPro bestTimeDisplay;

	public void Set(string name, string rating)
	{
		nameDisplay.SetText(name);
		ratingDisplay.SetText(rating);
	}

	public void Set(string name, string rating, string bestTime)
	{
		nameDisplay.SetText(name);
		ratingDisplay.SetText(rating);
		bestTimeDisplay.SetText(bestTime);
	}
}
