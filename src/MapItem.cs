/*
 * Base behaviour for a pin on a tier map. It records the pin's type, forwards presses to the
 * owning MapTier only while clickable, and exposes gray-out and refresh hooks that subclasses can
 * override.
 */
using UnityEngine;

public class MapItem : MonoBehaviour {
	public enum Type {
		RaceInfluence,
		RaceBoss,
		RaceZone,
		RaceModified,
		RaceDaily,
		RaceLimited,
		RaceMaster,
		Mechanic
	}

	private MapTier control;
	
	public Type type;

	public StringLabel itemNameDisplay;

	public TMPStringLabel nameDisplay;

	public MenuButton menuButton;

	protected bool grayedOut;

	public bool buttonEnabled = true;

	public static MapItem CreateMechanic() {
		return CreationHelper.Spawn<MapItem>("Prefabs/MapItems/MechanicItem");
	}
	
	public void SetControl(MapTier control) {
		this.control = control;
	}

	/// <summary>
	/// MapTier.AddItem calls SetControl when it registers each item, so control is set by the time
	/// this runs for registered items.
	/// </summary>
	private void ButtonAction() {
		if (buttonEnabled) {
			control.ItemPressed(this);
		}
	}

	public void SetRoller(Roller roller) {
		menuButton.roller = roller;
	}

	public bool IsActive() {
		return gameObject.activeSelf;
	}

	public void SetActive(bool active) {
		gameObject.SetActive(active);
	}

	public virtual void SetClickable(bool clickable) {
		buttonEnabled = clickable;
	}

	/// <summary>
	/// The base class only stores the flag and changes nothing visible.
	/// </summary>
	public virtual void SetGrayedOut(bool grayedOut) {
		this.grayedOut = grayedOut;
	}

	public virtual void Refresh() { }
}
