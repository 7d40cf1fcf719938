/*
 * Shrinks the button to 75 percent while pressed and forwards the press to the base
 * MultiTouchButton one frame later through a coroutine, ignoring touches while pressable is false.
 */
using System.Collections;
using UnityEngine;

public class RaceUIButton : MultiTouchButton
{
	private Vector3 initialSize;
	public bool isPressed;
	public bool pressable = true;

	private void Awake()
	{
		initialSize = transform.localScale;
	}

	public override void OnTouchDown(Vector2 position)
	{
		if (pressable)
		{
			transform.localScale = initialSize * 0.75f;
			StartCoroutine(WaitForButton(position));
			isPressed = true;
		}
	}

	/// <summary>
	/// The coroutine runs up to its first yield before isPressed is set to true, so on a fresh
	/// press it sees false, waits one frame and then calls the base. On a second touch while
	/// already pressed it does nothing.
	/// </summary>
	IEnumerator WaitForButton(Vector2 position)
	{
		if (!isPressed)
		{
			yield return null;
			base.OnTouchDown(position);
		}
	}

	public override void OnTouchUp(Vector2 position)
	{
		if (pressable)
		{
			base.OnTouchUp(position);
			transform.localScale = initialSize;
		}

		isPressed = false;
	}

	public void SetActive(bool active)
	{
		gameObject.SetActive(active);
	}
}
