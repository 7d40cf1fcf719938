/*
 * Assigns the given roller to each RollerButton listed on this item.
 */
using UnityEngine;

public class ScrollListItem : MonoBehaviour
{
	public RollerButton[] scrollListButtons;

	public void InitButtons(Roller roller)
	{
		for(int i = 0; i < scrollListButtons.Length; i++)
		{
			scrollListButtons[i].roller = roller;
		}
	}
}
