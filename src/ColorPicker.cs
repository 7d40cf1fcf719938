/*
 * Rebuilds a horizontal scroll list with one tinted element per color and scrolls it to the
 * selected one.
 */
using UnityEngine;

public class ColorPicker : MonoBehaviour
{
	#region members
	public HorizontalScrollList scrollList;
	#endregion
	
	public void Init()
	{
		scrollList.Init();
	}
	
	/// <summary>
	/// Elements are added first; then bounds are refreshed, the list is focused and forced to
	/// selectedIndex, and only after that is scrolling enabled.
	/// </summary>
	public void LoadColors(Color[] colors, int selectedIndex)
	{
		scrollList.Clear();
		
		for (int i = 0; i < colors.Length; i++)
		{
			ColorPickerElement element = ColorPickerElement.Create(colors[i]);
			scrollList.AddElement(element.transform);
		}
		
		scrollList.RefreshEnd();
		scrollList.MoveBoundsBack();
		scrollList.FocusElement(selectedIndex);
		scrollList.ForceCurrentElement(selectedIndex, false);
				
		scrollList.enabled = true;
	}
	
	public void SetActive(bool active)
	{
		gameObject.SetActive(active);
	}
}
