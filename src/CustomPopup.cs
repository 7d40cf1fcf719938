/*
 * A Popup subtype whose Start and Update hooks are empty, so it behaves as the base Popup.
 */
using UnityEngine;

public class CustomPopup : Popup
{
	void Start ()
    {
	
	}
	
	void Update ()
    {
	
	}
}
