/*
 * Spawns color swatch elements from a prefab resource at the origin and tints their sprite.
 */
using UnityEngine;

public class ColorPickerElement : MonoBehaviour
{
	const string PrefabPath = "Prefabs/ColorPickerElement";

	#region members
	public SpriteRenderer sprite;
	#endregion
	
	public static ColorPickerElement Create()
	{
		return CreationHelper.Spawn<ColorPickerElement>(PrefabPath, Vector3.zero);
	}
	
	public static ColorPickerElement Create(Color color)
	{
		ColorPickerElement element = Create();
		element.SetColor(color);
		return element;
	}
	
	public void SetColor(Color color)
	{
		sprite.color = color;
	}
}
