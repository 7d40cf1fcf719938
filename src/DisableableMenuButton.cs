/*
 * Menu button that can be turned off. SetEnabled stores the state and, if allowed, dims every
 * sprite and text under the button, and IsPressValid adds that state to the base checks.
 */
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
		if (this.canChangeAlpha)
		{
			this.SetAlpha((!buttonEnabled) ? this.disabledAlpha : 1f);
		}
	}

	/// <summary>
	/// Changes only alpha and keeps each colour's RGB; covers the button and its active children,
	/// since GetComponentsInChildren skips inactive objects by default.
	/// </summary>
	public void SetAlpha(float alpha)
	{
		SpriteRenderer[] spriteRenderers = base.GetComponentsInChildren<SpriteRenderer>();
		for (int i = 0; i < spriteRenderers.Length; i++)
		{
			SpriteRenderer spriteRenderer = spriteRenderers[i];
			Color color = spriteRenderer.color;
			color.a = alpha;
			spriteRenderer.color = color;
		}
		TextMesh[] textMeshes = base.GetComponentsInChildren<TextMesh>();
		for (int j = 0; j < textMeshes.Length; j++)
		{
			TextMesh textMesh = textMeshes[j];
			Color color = textMesh.color;
			color.a = alpha;
			textMesh.color = color;
		}
		TextMeshPro[] textMeshPros = base.GetComponentsInChildren<TextMeshPro>();
		for (int k = 0; k < textMeshPros.Length; k++)
		{
			TextMeshPro textMeshPro = textMeshPros[k];
			Color color = textMeshPro.color;
			color.a = alpha;
			textMeshPro.color = color;
		}
	}

	protected override bool IsPressValid()
	{
		// Both the deadzone and tutorial checks and the enabled flag must pass for the action to
		// run.
		return base.IsPressValid() && this.buttonEnabled;
	}
}
