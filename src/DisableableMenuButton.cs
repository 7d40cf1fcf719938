using TMPro;
using UnityEngine;

public class DisableableMenuButton : MenuButton
{
	public bool canChangeAlpha;

	public float disabledAlpha;

	/// <summary>
	/// Starts false, so presses are rejected until SetEnabled(true) is called.
	/// </summary>
	private bool buttonEnabled;

	public void SetEnabled(bool buttonEnabled)
	{
		this.buttonEnabled = buttonEnabled;
		// Alpha changes only when canChangeAlpha is set, but the enabled state gates presses
		// either way.
		if (this.canChangeAlpha)
		{
			this.SetAlpha((!buttonEnabled) ? this.disabledAlpha : 1f);
		}
	}

	/// <summary>
	/// Applies alpha to every active SpriteRenderer, TextMesh and TextMeshPro under this object.
	/// Only the alpha channel changes.
	/// </summary>
	public void SetAlpha(float alpha)
	{
		SpriteRenderer[] componentsInChildren = base.GetComponentsInChildren<SpriteRenderer>();
		for (int i = 0; i < componentsInChildren.Length; i++)
		{
			SpriteRenderer spriteRenderer = componentsInChildren[i];
			Color color = spriteRenderer.color;
			color.a = alpha;
			spriteRenderer.color = color;
		}
		TextMesh[] componentsInChildren2 = base.GetComponentsInChildren<TextMesh>();
		for (int j = 0; j < componentsInChildren2.Length; j++)
		{
			TextMesh textMesh = componentsInChildren2[j];
			Color color2 = textMesh.color;
			color2.a = alpha;
			textMesh.color = color2;
		}
		TextMeshPro[] componentsInChildren3 = base.GetComponentsInChildren<TextMeshPro>();
		for (int k = 0; k < componentsInChildren3.Length; k++)
		{
			TextMeshPro textMeshPro = componentsInChildren3[k];
			Color color3 = textMeshPro.color;
			color3.a = alpha;
			textMeshPro.color = color3;
		}
	}

	protected override bool IsPressValid()
	{
		return base.IsPressValid() && this.buttonEnabled;
	}
}
