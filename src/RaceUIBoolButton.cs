/*
 * Works as a hold-style throttle: isPressed stays true while the button is touched or while the V
 * key, the Throttle game key, or Accept while navigation-selected is held. V and the Throttle game
 * key press it only once the intro cameras have ended. Each input source has its own flag, so
 * releasing a key only releases a press that key started.
 */
using MIVEFEN.ExtendedInput.Navigation;
using UnityEngine;

public class RaceUIBoolButton : MultiTouchable
{
	private Vector3 initialSize;
	public bool isPressed;
	private bool useKeyBoard;
	private bool useGamePad;
	private bool useAccept;
	private bool selected;
	public RaceControl control;
	public GameObject padIcon;
	private bool start;
	/// <summary>
	/// When false, touch down is ignored, but touch up still clears isPressed so a hold can never
	/// stick.
	/// </summary>
	public bool pressable = true;

	private void Awake()
	{
		initialSize = transform.localScale;
		start = false;
	}

	private void OnEnable()
	{
		if (NavigationManager.anyControllersConnected)
		{
			// The pad icon is only ever switched on here, never off.
			padIcon.SetActive(true);
		}

		NavigationManager.RegisterItem(this);
	}

	private void OnDisable()
	{
		NavigationManager.DeregisterItem(this);
	}

	public override void OnTouchDown(Vector2 position)
	{
		if (pressable)
		{
			// The button shrinks to 90 percent while held and returns to full scale on release.
			transform.localScale = initialSize * 0.9f;
			isPressed = true;
			if (!start)
			{
				start = true;
			}
		}
	}

	public override void OnTouchUp(Vector2 position)
	{
		if (pressable)
		{
			transform.localScale = initialSize;
		}

		isPressed = false;
	}

	public void SetActive(bool active)
	{
		gameObject.SetActive(active);
	}

	public override void NaviSelect()
	{
		selected = true;
	}

	public override void NaviDeselect()
	{
		selected = false;
	}

	private void Update()
	{
		// Held keys are polled every frame, so OnTouchDown repeats each frame while V is down.
		if (Input.GetKey(KeyCode.V))
		{
			if (control.endIntroCameras)
			{
				OnTouchDown(Vector2.zero);
				isPressed = true;
				useKeyBoard = true;
			}
		}
		else
		{
			if (isPressed && useKeyBoard)
			{
				OnTouchUp(Vector2.zero);
				isPressed = false;
				useKeyBoard = false;
			}
		}

		if (MIVEFEN.ExtendedInput.GameInput.IsKeyPressed(MIVEFEN.ExtendedInput.GameKey.Throttle))
		{
			if (control.endIntroCameras)
			{
				OnTouchDown(Vector2.zero);
				isPressed = true;
				useGamePad = true;
			}
		}
		else
		{
			if (isPressed && useGamePad)
			{
				OnTouchUp(Vector2.zero);
				isPressed = false;
				useGamePad = false;
			}
		}

		// While the button is selected, Accept presses it; releasing Accept only releases a press
		// that Accept started.
		if (MIVEFEN.ExtendedInput.GameInput.IsKeyPressed(MIVEFEN.ExtendedInput.GameKey.Accept) && selected)
		{
			OnTouchDown(Vector2.zero);
			useAccept = true;
		}
		else if (!MIVEFEN.ExtendedInput.GameInput.IsKeyPressed(MIVEFEN.ExtendedInput.GameKey.Accept) && useAccept)
		{
			OnTouchUp(Vector2.zero);
			useAccept = false;
		}
	}
}
