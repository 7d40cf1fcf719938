/*
 * One rank button. SetEnabled switches between full alpha with the normal material and dark number
 * text, and 0.3 alpha with the grayscale material and gray text. ButtonAction forwards this item's
 * rank to the owning RankChooser only while it is enabled.
 */
using UnityEngine;

public class RankChooseItem : MonoBehaviour
{
	public RankChooser control;

	public ZoneRaceData.Rank rank;
	public SpriteRenderer pic;
	public Material grayScale;
	public Material normal;

	
	public SpritableTextMeshPro number;

	private bool buttonEnabled;

	public void SetEnabled(bool enable)
	{
		buttonEnabled = enable;
		pic.SetSpriteAlpha(buttonEnabled ? 1f : 0.3f);
        if (enable)
        {
            pic.material = normal;
            number.tmPro.color = new Color(31f/255, 41f/255, 59f/255);
        }
        else
        {
            pic.material = grayScale;
            number.tmPro.color = new Color(0.5f, 0.5f, 0.5f);
        }

	}

	public void Set(Sprite sprite, Color textColor)
	{
		pic.sprite = sprite;
	}

	void ButtonAction()
	{
		if (buttonEnabled)
			control.RankPicked(rank);
	}
}
