/*
 * Records its owning list and id, dims its picture when disabled, and reports presses back to the
 * list.
 */
using UnityEngine;

public class CompactListItem : MonoBehaviour {
	
	#region members
	public CompactList control;
	public string itemId;

    public SpriteRenderer pic;

    public float width = 50.0f;
	#endregion
	
	public void Setup(CompactList control, string itemId)
	{
		this.control = control;
		this.itemId = itemId;
	}
	
	/// <summary>
	/// Disabled items are drawn at half alpha. Without a picture, nothing happens.
	/// </summary>
	public void Toggle(bool itemEnabled)
	{
        if (pic)
        {
            pic.SetSpriteAlpha(itemEnabled ? 1.0f : 0.5f);
        }
	}
	
	/// <summary>
	/// Touch, mouse and PressedAction entry points all report the same itemId to the owning list.
	/// </summary>
	void OnTouchDown()
	{
		OnMouseDown();
	}
	
	void OnMouseDown()
	{
		control.ItemPressed(itemId);
	}

	void PressedAction()
	{
		control.ItemPressed(itemId);
	}
}
