/*
 * Menu button for a mechanic help offer. SetData shows the race count and premium cost with the
 * cost icon, SetFree shows the "free" string without it, and a click latch lets a touch through
 * only once.
 */
using UnityEngine;

public class MechanicButton : MenuButton
{
	public TMPStringLabel raceCountDisplay;

	public SpritableTextMeshPro costDisplay;

	public SpriteRenderer icon;

	public bool clicked;

	/// <summary>
	/// When set, the cost text is rescaled and moved for each mode; when cleared, its layout is
	/// left alone.
	/// </summary>
	public bool transformation = true;

	public void SetData(MechanicHelpData data)
	{
		this.raceCountDisplay.RefreshWithParams(new string[]
		{
			data.raceCount.ToString()
		});
		this.costDisplay.SetText(data.premiumCost.ToString());
		if (this.transformation)
		{
			this.costDisplay.transform.localScale = Vector3.one * 4f;
		}
		this.icon.enabled = true;
	}

	public void SetFree(MechanicHelpData data)
	{
		this.raceCountDisplay.RefreshWithParams(new string[]
		{
			data.raceCount.ToString()
		});
		this.costDisplay.SetText(StringManager.Get("upgrades_free"));
		if (this.transformation)
		{
			// The free text is moved to x 233 and drawn smaller; SetData does not move it back.
			this.costDisplay.transform.SetLocalPositionX(233f);
			this.costDisplay.transform.localScale = Vector3.one * 3f;
		}
		this.icon.enabled = false;
	}

	public override void OnTouchDown()
	{
		// clicked is never reset here, so only the first touch reaches the base handler.
		if (!this.clicked)
		{
			this.clicked = true;
			base.OnTouchDown();
		}
	}
}
