/*
 * Row of rank buttons indexed by rank value. SetRank gives the chosen item the "on" sprite and all
 * others the "off" sprite. SetMaxRank enables items up to and including the given rank. RankPicked
 * updates the row before reporting the choice to the map pane.
 */
using UnityEngine;

public class RankChooser : MonoBehaviour 
{
	public MapPane control;
	public RankChooseItem[] items;

	public Sprite[] spritesOff;
	public Sprite[] spritesOn;
	public Color colorOff;
	public Color colorOn;

	private int currentIndex;

	public void SetRank(ZoneRaceData.Rank rank)
	{
		int index = (int)rank;
		for (int i = 0;i < items.Length;++i)
		{
			SetItemChosen(items[i], i == index);
		}
	}

	public void SetMaxRank(ZoneRaceData.Rank rank)
	{
		int index = (int)rank;
		for (int i = 0;i < items.Length;++i)
		{
			// For example, a max rank with value 1 enables items 0 and 1 and disables the rest.
			items[i].SetEnabled(i <= index);
		}
	}

	public void SetItemChosen(RankChooseItem item, bool chosen)
	{
		if (chosen)
			item.Set(spritesOn[(int)item.rank], colorOn);
		else
			item.Set(spritesOff[(int)item.rank], colorOff);
	}

	public void RankPicked(ZoneRaceData.Rank rank)
	{
		SetRank(rank);
		control.ZoneRankChosen(rank);
	}

	public void SetActive(bool active)
	{
		gameObject.SetActive(active);
	}
}
