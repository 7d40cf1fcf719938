using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Spreads the buttons in an even grid between two corner markers, row 0 at the top and each row's
/// first button at the left edge.
/// </summary>
public class LanguageWindow : MonoBehaviour
{
	public Transform maxUpLeft;
	public Transform maxDownRight;
	public Transform[] row1;
	public Transform[] row2;
	public Transform[] row3;
	public Transform[] row4;
	private List<Transform[]> buttons; 
	// Use this for initialization
	void Awake ()
	{
		buttons = new List<Transform[]> ();
		buttons.Add (row1);
		buttons.Add (row2);
		buttons.Add (row3);
		buttons.Add (row4);

	}

	void Start ()
	{

	}

	// Update is called once per frame
	void Update ()
	{

	}

	void OnEnable ()
	{
		Resize ();
	}

	private void Resize ()
	{
		// A single row sits at the top and a single button at the left edge.
		float ydist = (maxUpLeft.position.y - maxDownRight.transform.position.y) / Mathf.Max(1, buttons.Count - 1);
		for (int i = 0; i < buttons.Count; i++) {
			float xdist = (maxDownRight.position.x - maxUpLeft.position.x) / Mathf.Max(1, buttons [i].Length - 1);
			for (int j = 0; j < buttons[i].Length; j ++) {
				Vector3 pos = maxUpLeft.position - new Vector3 (0, ydist * i, 0);
				pos = pos + new Vector3 (xdist * j, 0, 0);
				buttons[i][j].transform.position = pos;

			}
		}
	}
}
