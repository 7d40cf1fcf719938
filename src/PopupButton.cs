/*
 * Popup button spawned from a grey, green or orange prefab. It flashes on press and, on release,
 * plays a sound and reports its index to its owning popup, but only while menu input is enabled.
 */
using UnityEngine;

public class PopupButton : Touchable {
	private const string GreyButtonPrefabPath = "Prefabs/Popups/Buttons/PopupButtonGrey";
	private const string GreenButtonPrefabPath = "Prefabs/Popups/Buttons/PopupButtonGreen";
	private const string OrangeButtonPrefabPath = "Prefabs/Popups/Buttons/PopupButtonOrange";

	#region members
	Popup control;

	public TMPStringLabel label;
	int buttonIndex;
	#endregion

	#region statics
	public enum Variant
	{
		Grey, Green, Orange,
	}

	/// <summary>
	/// Grey is both the starting path and the Grey case, so any unmatched variant also gets the
	/// grey prefab.
	/// </summary>
	static public PopupButton Create(Variant variant, Transform parent, Vector3 pos)
	{
		string prefabPath = GreyButtonPrefabPath;
		switch(variant)
		{
			case Variant.Grey:
				prefabPath = GreyButtonPrefabPath;
				break;
			case Variant.Green:
				prefabPath = GreenButtonPrefabPath;
				break;
			case Variant.Orange:
				prefabPath = OrangeButtonPrefabPath;
				break;
		}
		return CreationHelper.SpawnLocal<PopupButton>(prefabPath, parent, pos);
	}
	#endregion

	#region calls
	/// <summary>
	/// Must be called before a release, since OnTouchUp uses control without a null check.
	/// </summary>
	public void Init(Popup popup, int index)
	{
		control = popup;
		buttonIndex = index;
	}
	
	public void SetLabel(string id)
	{
		label.RefreshWithId(id);
	}
	#endregion

	#region unityevents
	public override void OnTouchDown()
	{
		base.OnTouchDown();
		
		if (MenuControl.InputEnabled)
		{
			MenuButtonFlash flash = GetComponent<MenuButtonFlash>();
            if (flash)
            {
                flash.OnPress();
            }
		}
	}

	/// <summary>
	/// The flash release and button sound always happen; only the action sent to the popup depends
	/// on MenuControl.InputEnabled.
	/// </summary>
	public override void OnTouchUp()
	{
		base.OnTouchUp();

		MenuButtonFlash flash = GetComponent<MenuButtonFlash>();
        if (flash)
        {
            flash.OnRelease();
        }

		MenuAudio.instance.PlayButtonSound();

		if (MenuControl.InputEnabled)
		{
			control.ButtonAction(buttonIndex);
		}
	}
	
	/// <summary>
	/// Keyboard or controller accept reuses the touch path, so it gets the same flash, sound and
	/// input checks.
	/// </summary>
	public override void NaviAccept ()
	{
		OnTouchDown();
		OnTouchUp();
	}
	#endregion
}
