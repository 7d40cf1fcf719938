using UnityEngine;

public class LanguageButton : Button
{
	public OptionsPane controlPane;
	public string languageId;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// The language changes on touch down, not on release.
	/// </summary>
	public override void OnTouchDown()
	{
		controlPane.ChangeLanguage(languageId);
	}

	public override void NaviSelect()
	{
	}

	public override void NaviDeselect()
	{
	}

	/// <summary>
	/// A navigation accept acts as a full tap: down, then up.
	/// </summary>
	public override void NaviAccept()
	{
		OnTouchDown();
		OnTouchUp();
	}
}
