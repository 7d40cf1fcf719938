/*
 * Spawns one item per id in a centered row and forwards item presses to a single callback.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CompactList : MonoBehaviour {

	#region members
	public UnityEngine.Object itemPrefab;
	public List<CompactListItem> items = new List<CompactListItem>();
	
	Action<string> onItemPressed;
	#endregion

	/// <summary>
	/// Destroys the old items first. The offset uses each spawned item's width: 4 items of width 50
	/// sit at -100, -50, 0 and 50.
	/// </summary>
	public void Create(string[] ids)
	{
		ClearExisting();

		for (int i = 0; i < ids.Length; i++)
		{
			CompactListItem item = CreationHelper.SpawnLocal<CompactListItem>(itemPrefab, transform, Vector3.zero);
			
			float pos = -ids.Length*item.width/2.0f;
			item.transform.SetLocalPositionX(pos + item.width*i);
			
			item.Setup(this, ids[i]);
			items.Add(item);
		}
	}
	
	public void ClearExisting()
	{
		if (items.Count > 0)
		{
			foreach (CompactListItem item in items)
			{
				Destroy(item.gameObject);
			}
			items.Clear();
		}
	}
	
	public void SetActive(bool active)
	{
		gameObject.SetActive(active);
	}
	
	public void SetItemActive(string id)
	{	
	}
	
	public void SetItemPressedAction(Action<string> onItemPressed)
	{
		this.onItemPressed = onItemPressed;
	}
	
	/// <summary>
	/// Ignored until SetItemPressedAction has set a callback; a later call replaces the earlier
	/// one.
	/// </summary>
	public void ItemPressed(string itemId)
	{
		if (onItemPressed != null)
		{
			onItemPressed(itemId);
		}
	}
}
