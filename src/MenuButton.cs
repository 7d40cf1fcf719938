/*
 * Base menu button that turns a touch into a delayed action. OnTouchDown records where and when
 * the press began and passes it to an optional roller; OnTouchDrag marks the press invalid once
 * the finger leaves a deadzone. OnTouchUp starts WaitForScreenShoot, which, if the press is still
 * valid, can first wait for a blurred screen capture, then plays the click sound and invokes
 * methodToCall on control. Keyboard or pad navigation reuses the same path through NaviAccept.
 */
using System.Collections;
using UnityEngine;

public class MenuButton : Button
{
	public bool takeScreenShoot;

	public Roller roller;

	public bool goToEnd;

	public bool selectable = true;

	private bool selected;

	private bool wasPressed;

	private float pressedTime;

	private bool hasLeftDeadzone;

	private Vector2 initialInput;

	public string actionName;

	/// <summary>
	/// Pixels in the inspector; Awake turns it into a squared fraction of screen height.
	/// </summary>
	private float deadzoneLength = 100f;

	/// <summary>
	/// -1 means keep the default of 100 pixels.
	/// </summary>
	public float deadzoneOverride = -1f;

	private void Awake()
	{
		if (!Mathf.Approximately(this.deadzoneOverride, -1f))
		{
			this.deadzoneLength = this.deadzoneOverride;
		}
		this.deadzoneLength /= (float)Screen.height;
		// Kept squared so drags can be compared with SqrMagnitude: 100 pixels on a 1000-pixel-tall
		// screen gives 0.1, stored as 0.01.
		this.deadzoneLength *= this.deadzoneLength;
	}

	public override void OnEnable()
	{
		base.OnEnable();
		this.selectable = true;
	}

	public override void OnDisable()
	{
		base.OnDisable();
		this.selectable = false;
	}

	private IEnumerator WaitForScreenShoot()
	{
		if (this.IsPressValid())
		{
			if (this.takeScreenShoot)
			{
				BlurTexture.Instance.TakeScreenShot();
				// Polls until BlurTexture has finished its capture; canGo is cleared by
				// TakeScreenShot and set again by SetTexture.
				while (!BlurTexture.Instance.canGo)
				{
					yield return null;
				}
			}
			yield return null;
			MenuAudio.instance.PlayButtonSound();
			// Invoke with delay 0 calls the named method on control, so the action runs after the
			// sound starts.
			this.control.Invoke(this.methodToCall, 0f);
		}
		// The roller is released whether or not the press was valid.
		if (this.roller != null)
		{
			this.roller.Released();
		}
		yield return null;
		yield break;
	}

	public override void OnTouchDown()
	{
		MenuButtonFlash flash = base.GetComponent<MenuButtonFlash>();
		if (flash)
		{
			flash.OnPress();
		}
		// When input is disabled, no press is recorded, so the matching touch-up does nothing.
		if (MenuControl.InputEnabled)
		{
			if (this.roller != null)
			{
				this.roller.Pressed(Input.mousePosition);
			}
			this.initialInput = Input.mousePosition;
			this.hasLeftDeadzone = false;
			this.pressedTime = Time.time;
			this.wasPressed = true;
		}
	}

	public override void OnTouchDrag()
	{
		if (this.wasPressed && MenuControl.InputEnabled)
		{
			if (!this.hasLeftDeadzone)
			{
				Vector2 dragDelta = (Vector2)Input.mousePosition - this.initialInput;
				// x is divided by width and y by height: a 120-pixel vertical drag on a 1000-pixel
				// screen gives 0.0144, above 0.01, so the press no longer counts.
				Vector2 v = new Vector2(dragDelta.x / (float)Screen.width, dragDelta.y / (float)Screen.height);
				if (Vector2.SqrMagnitude(v) > this.deadzoneLength)
				{
					this.hasLeftDeadzone = true;
				}
			}
			if (this.roller != null)
			{
				this.roller.Dragged(Input.mousePosition);
			}
		}
	}

	public override void OnTouchUp()
	{
		// Coroutines cannot start on an inactive object, so a button hidden during the press skips
		// its action.
		if (this.wasPressed && base.gameObject.activeSelf)
		{
			base.StartCoroutine("WaitForScreenShoot");
		}
		this.wasPressed = false;
		MenuButtonFlash flash = base.GetComponent<MenuButtonFlash>();
		if (flash)
		{
			flash.OnRelease();
		}
	}

	protected virtual bool IsPressValid()
	{
		bool actionAllowed = !TutorialManager.Instance.IsActionRestricted(this.actionName);
		return !this.hasLeftDeadzone && actionAllowed;
	}

	public virtual void SetActive(bool active)
	{
		base.gameObject.SetActive(active);
	}

	public override void NaviAccept()
	{
		// Simulates a press and release at the current mouse position; the deadzone is never left,
		// so only the tutorial check can block it.
		this.OnTouchDown();
		this.OnTouchUp();
	}

	public override void NaviSelect()
	{
		// selected stops repeated selection from moving the roller again until NaviDeselect clears
		// it.
		if (this.roller && !this.selected)
		{
			this.selected = true;
			if (this.goToEnd)
			{
				this.roller.GoToEnd();
			}
			else
			{
				this.roller.GoToBegin();
			}
		}
	}

	public override void NaviDeselect()
	{
		this.selected = false;
	}

	public override bool IsNaviSelectable()
	{
		return this.selectable;
	}
}
