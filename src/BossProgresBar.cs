/*
 * Builds a row of hole markers and fills the first few with dots to show boss progress. Init
 * clones the hole template sideways to reach maxLength holes, then puts a dot in front of each of
 * the first step holes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BossProgresBar : MonoBehaviour
{
	public GameObject hole;

	public GameObject dot;

	private List<GameObject> holes;

	private List<GameObject> dots;

	public void Init(int maxLength, int step)
	{
		this.holes = new List<GameObject>();
		this.dots = new List<GameObject>();
		// The template hole itself is slot 0.
		this.holes.Add(this.hole);
		for (int i = 1; i < maxLength; i++)
		{
			// Holes are 29 units apart: maxLength 5 gives x offsets 0, 29, 58, 87, 116.
			Vector3 position = this.hole.transform.position + new Vector3((float)(29 * i), 0f, 0f);
			GameObject newHole = UnityEngine.Object.Instantiate(this.hole, position, this.hole.transform.rotation) as GameObject;
			newHole.transform.parent = base.transform;
			this.holes.Add(newHole);
		}
		// step must not exceed maxLength, or holes[j] is out of range.
		for (int j = 0; j < step; j++)
		{
			// Dots sit 0.1 nearer the camera than their hole, so they draw on top of it.
			GameObject newDot = UnityEngine.Object.Instantiate(this.dot, this.holes[j].transform.position + new Vector3(0f, 0f, -0.1f), this.dot.transform.rotation) as GameObject;
			newDot.transform.parent = base.transform;
			newDot.SetActive(true);
			this.dots.Add(newDot);
		}
	}

	/// <summary>
	/// Only empties the lists; the null checks let it run before Init.
	/// </summary>
	public void Clear()
	{
		if (this.holes != null)
		{
			this.holes.Clear();
		}
		if (this.dots != null)
		{
			this.dots.Clear();
		}
	}
}
