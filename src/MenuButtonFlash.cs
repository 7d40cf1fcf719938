/*
 * Brightens a set of sprites while a button is held by setting their material's _ColorAmp to 1.3
 * on press and back to 1 on release. Null entries are skipped.
 */
using UnityEngine;

public class MenuButtonFlash : MonoBehaviour
{
	public SpriteRenderer[] sprites;

	public void OnPress()
	{
		for (int i = 0; i < this.sprites.Length; i++)
		{
			if (this.sprites[i] != null)
			{
				// Reading .material gives each renderer its own material copy, so only these
				// sprites change.
				this.sprites[i].material.SetFloat("_ColorAmp", 1.3f);
			}
		}
	}

	public void OnRelease()
	{
		for (int i = 0; i < this.sprites.Length; i++)
		{
			if (this.sprites[i] != null)
			{
				this.sprites[i].material.SetFloat("_ColorAmp", 1f);
			}
		}
	}
}
