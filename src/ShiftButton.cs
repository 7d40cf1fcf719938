/*
 * Shows shift quality on the shift button in four states: 0 for VeryEarly, 1 for Early1 to Early3
 * and Good, 2 for Perfect and 3 for Late. RaceUI calls SetShift every frame. Touch, the B key, the
 * Shift game key and navigation accept all press it through the base MultiTouchButton. glowSprites
 * and both color arrays need at least four entries.
 */
using MIVEFEN.ExtendedInput.Navigation;
using UnityEngine;

public class ShiftButton : MultiTouchButton
{
	public bool isPressed;

	public SpriteRenderer underlay;
	public Sprite[] pressedSprites;
	public Color[] pressedColors;
	public Sprite[] releasedSprites;
	public Color[] releasedColors;
	public SpriteRenderer glowUnderlay;
	public Sprite[] glowSprites;
	public GameObject padIcon;
	public GameObject throttle;
	private int currentState;
	public bool pressable = true;
	private bool gameKeyHeld;

	/// <summary>
	/// Shift types not listed leave the previous state in place.
	/// </summary>
	public void SetShift(Car.ShiftType shiftType)
	{
		switch (shiftType)
		{
			case Car.ShiftType.VeryEarly:
				SetState(0);
				break;
			case Car.ShiftType.Early1:
			case Car.ShiftType.Early2:
			case Car.ShiftType.Early3:
			case Car.ShiftType.Good:
				SetState(1);
				break;
			case Car.ShiftType.Perfect:
				SetState(2);
				break;
			case Car.ShiftType.Late:
				SetState(3);
				break;
		}
	}

	/// <summary>
	/// The underlay color follows both shift quality and whether the button is held, so the press
	/// color updates live as the state changes.
	/// </summary>
	private void SetState(int state)
	{
		currentState = state;
		glowUnderlay.sprite = glowSprites[currentState];
		if (isPressed)
		{
			underlay.color = pressedColors[currentState];
		}
		else
		{
			underlay.color = releasedColors[currentState];
		}
	}


	private void OnEnable()
	{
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
			base.OnTouchDown(position);
			underlay.color = pressedColors[currentState];
			isPressed = true;
		}
	}

	public override void OnTouchUp(Vector2 position)
	{
		if (pressable)
		{
			base.OnTouchUp(position);
			underlay.color = releasedColors[currentState];
		}

		isPressed = false;
	}

	/// <summary>
	/// Navigation accept performs a full tap, pressing and releasing in the same call.
	/// </summary>
	public override void NaviAccept()
	{
		OnTouchDown(Vector2.zero);
		OnTouchUp(Vector2.zero);
	}

	public void SetActive(bool active)
	{
		gameObject.SetActive(active);
	}

	private void Update()
	{
		// The pad icon appears once a controller is connected and the throttle is hidden, which
		// RaceUI does from the Started state on.
		if (NavigationManager.anyControllersConnected && !throttle.activeSelf)
		{
			padIcon.SetActive(true);
		}

		if (Input.GetKeyDown(KeyCode.B))
		{
			OnTouchDown(Vector2.zero);
		}

		if (Input.GetKeyUp(KeyCode.B))
		{
			OnTouchUp(Vector2.zero);
		}

		// gameKeyHeld holds last frame's value, so the press is released on the first frame
		// IsKeyDown turns false after a frame where it was true.
		bool gameKeyDown = MIVEFEN.ExtendedInput.GameInput.IsKeyDown(MIVEFEN.ExtendedInput.GameKey.Shift);
		if (gameKeyDown)
		{
			OnTouchDown(Vector2.zero);
		}
		else if (gameKeyHeld)
		{
			OnTouchUp(Vector2.zero);
		}

		gameKeyHeld = gameKeyDown;
	}
}
