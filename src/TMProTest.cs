/*
 * Finds the g in the first "  g  " of the text, sets its characterInfo entry to a space and
 * centers pic over that character's quad.
 */
using UnityEngine;
using TMPro;

public class TMProTest : MonoBehaviour
{
	public TextMeshPro display;
	public SpriteRenderer pic;

	void Start()
	{
		int positionOfSpace = display.text.IndexOf("  g  ");

		if (positionOfSpace != -1)
		{
			// Skips the two spaces: in "ab  g  c" IndexOf gives 2, so index 4 is the g.
			positionOfSpace += 2;

			TMP_CharacterInfo info = display.textInfo.characterInfo[positionOfSpace];
			info.character = ' ';
			display.textInfo.characterInfo[positionOfSpace] = info;

			pic.transform.localPosition = ((info.topRight + info.bottomLeft) / 2f) * display.transform.localScale.x + display.transform.localPosition;
		}
		else
		{
		}
	}
}
