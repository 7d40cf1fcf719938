/*
 * Mirrors a native touch-screen keyboard into a text field and its display. ToggleKeyboard(true)
 * opens the keyboard with the current text and enables the component. Each frame, Update then
 * copies and trims the keyboard text. It fires the done callbacks when input completes without a
 * cancel, and closes itself when the keyboard goes inactive or is cancelled. In the editor no
 * keyboard text is read, so text changes only through SetText.
 */
using System;
using UnityEngine;

public class OnScreenKeyboardField : MonoBehaviour {

    public string text;

	public int maxLength;
	public int displayMaxLength;

    private TouchScreenKeyboard tsk;
    private System.Action onDoneCallback;
    public SpritableTextMeshPro display;

    private void Start()
    {
        // Outside the editor, with no keyboard open, the component stays disabled, so Update does
        // not run until ToggleKeyboard opens one.
        enabled = tsk != null || Application.isEditor;
    }

    public void SetText(string text)
    {
        this.text = text;
        display.SetText(text);
		TrimInputAndDisplay();
    }

    public void ToggleKeyboard(bool active)
    {
        if (active)
        {
            tsk = TouchScreenKeyboard.Open(text, TouchScreenKeyboardType.Default, false, false, false, false);

            if (tsk != null || Application.isEditor)
            {
                enabled = true;
            }

            TrimInputAndDisplay();
        }
        else
        {
            if (tsk != null)
            {
				tsk.active = false;
            }
            enabled = false;
            tsk = null;
        }
    }

    private void Update()
    {
        TrimInputAndDisplay();

        if (Application.isEditor || tsk == null)
        {
            return;
        }


        if (tsk.done && !tsk.wasCanceled)
        {
            InputDone();
        }
        // tsk is checked for null again because a done callback can close the keyboard through
        // ToggleKeyboard(false).
        if (tsk != null && (!tsk.active || tsk.wasCanceled))
        {
            ToggleKeyboard(false);
        }
    }

	void TrimInputAndDisplay()
	{
		// The display shows text cut to displayMaxLength, while text itself keeps its full length.
		// Keyboard text is cut to maxLength only when maxLength is positive. Example: maxLength 10
		// and input "abcdefghijkl" leave text "abcdefghij"; with displayMaxLength 6, the next call
		// shows "abcdef".
		string newText = text;

		//Trim input for display
		if (newText.Length > displayMaxLength)
		{
			newText = newText.Substring(0, displayMaxLength);
		}

		display.SetText(newText);

		if (Application.isEditor)
		{
			return;
		}

		if (tsk != null)
		{
			if (maxLength > 0 && tsk.text.Length > maxLength)
			{
				tsk.text = tsk.text.Substring(0, maxLength);
			}
			text = tsk.text;
		}
	}

    public void AddDoneCallback(Action action)
    {
        onDoneCallback += action;
    }

    public void RemoveDoneCallback(Action action)
    {
        onDoneCallback -= action;
    }

    private void InputDone()
    {
        if (onDoneCallback != null)
        {
            onDoneCallback();
        }
    }
}
