/*
 * Turns the showcased spawner with horizontal mouse or touch drags and switches cars on fast
 * swipes. Each drag frame measures the pointer's movement since the previous frame and scales it
 * by deltaTime. Below changeDistance, it rotates the spawner by four times that amount. Beyond it,
 * it asks carChanger for the next or previous car and then blocks further changes for half a
 * second.
 */
using UnityEngine;
using System.Collections;

public class ShowcaseRotator : MonoBehaviour 
{
	public Transform spawner;
	public ICarChanger carChanger;
	
	private float Xpos;
	private bool canChange = true;
	private float changeDistance = 3.5f;

	private void OnMouseDown ()
	{
		Xpos = Input.mousePosition.x;
	}
	
	private IEnumerator Wait()
	{
		yield return new WaitForSeconds (0.5f);
		canChange = true;
	}
	
	private void RotateOrChange(float rot)
	{
		rot *= Time.deltaTime;

		// The comparisons are strict, so a value of exactly changeDistance neither rotates nor
		// changes the car.
		if(rot < changeDistance && rot > -changeDistance)
		{
			spawner.Rotate (new Vector3 (0, rot * 4f, 0));
		}

		if(carChanger != null && canChange)
		{
			bool shouldChange = false;
			if(rot > changeDistance)
			{
				carChanger.ChangeCar(1);
				shouldChange = true;
			}
			if(rot < -changeDistance)
			{
				carChanger.ChangeCar(-1);
				shouldChange = true;
			}

			if(shouldChange)
			{
				canChange = false;
				StartCoroutine("Wait");
			}
		}
		
	}
	
	private void OnMouseDrag ()
	{
		// Dragging left gives a positive value, which asks for car +1 on a fast swipe.
		float rot = Xpos - Input.mousePosition.x;

		RotateOrChange (rot);

		Xpos = Input.mousePosition.x;
	}
	
	private void OnTouchDown ()
	{
		Xpos = Input.touches[0].position.x;
	}
	
	private void OnTouchDrag ()
	{
		float rot = Xpos - Input.touches[0].position.x;
		
		RotateOrChange (rot);

		Xpos = Input.touches [0].position.x;
	}
}
