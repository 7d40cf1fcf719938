/*
 * One racer's results row. Progress sets the arrow length, the won flag picks the winner or loser
 * string id, and the time is formatted through FormatTimeMillis.
 */
using UnityEngine;

public class ResultsPlayerDisplay : MonoBehaviour 
{
	public ResultsArrow arrow;
	public TextMesh timeDisplay;
	public StringLabel resultDisplay;
	public SpriteRenderer pic;

	public void Set(float progress, string name, int time, bool won)
	{
		arrow.SetProgress(progress);
		resultDisplay.RefreshWithId(won ? "results_winner" : "results_loser");
		timeDisplay.text = FormatHelper.FormatTimeMillis(time, true);
	}
	
	public void SetActive(bool active)
	{
		gameObject.SetActive(active);
	}
}
