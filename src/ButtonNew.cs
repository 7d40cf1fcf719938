/*
 * On mouse down, calls the method named in methodToCall on the linked component through Invoke,
 * with zero delay.
 */
using UnityEngine;

public class ButtonNew : MonoBehaviour {

	public MonoBehaviour control;
	public string methodToCall;
	
	
	void OnMouseDown()
	{
		control.Invoke(methodToCall,0);
	}

}
