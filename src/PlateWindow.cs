/*
 * Edits a licence-plate text through the touchscreen keyboard, limited to eight characters and
 * mirrored to a TextMesh. Opening the keyboard enables Update, which copies and trims the typed
 * text each frame until the keyboard finishes, is cancelled or closes. Finishing shows a
 * confirmation window; buying spends premium and hands the text to the CustomizeCarPane.
 */
using UnityEngine;

public class PlateWindow : MonoBehaviour
{
    private const int MaxLength = 8;

    public string plateText = string.Empty;

    public CustomizeCarPane control;

    public TextMesh plateTextDisplay;

    public GameObject confirmationWindow;

    private TouchScreenKeyboard tsk;

    private void Awake()
    {
        // Update stays off until a keyboard session opens, since it reads tsk without a null
        // check.
        base.enabled = false;
        plateText = string.Empty;
    }

    public void Toggle(bool enable)
    {
        base.gameObject.SetActive(enable);
        ToggleKeyboard(enable);
    }

    public void OpenWithText(string text)
    {
        if (text == null)
        {
            plateText = string.Empty;
        }
        else
        {
            plateText = text;
        }
        Toggle(true);
    }

    private void ToggleKeyboard(bool enable)
    {
        if (enable)
        {
            TouchScreenKeyboard.hideInput = true;
            tsk = TouchScreenKeyboard.Open(plateText, TouchScreenKeyboardType.Default, false, false, false, false);
            // Outside the editor Update runs only when a keyboard actually opened. In the editor
            // it is enabled but returns at once.
            if (tsk != null || Application.isEditor)
            {
                base.enabled = true;
            }
            TrimInputAndDisplay();
        }
        else
        {
            if (tsk != null)
            {
                tsk.active = false;
            }
            base.enabled = false;
            tsk = null;
        }
    }

    private void Update()
    {
        if (Application.isEditor)
        {
            return;
        }
        TrimInputAndDisplay();
        // A keyboard closed or cancelled before completion ends the session without showing confirmation.
        if (tsk.done && !tsk.wasCanceled)
        {
            PlateTextInputFinished();
        }
        else if (!tsk.active || tsk.wasCanceled)
        {
            ToggleKeyboard(false);
        }
    }

    private void TrimInputAndDisplay()
    {
        if (!Application.isEditor)
        {
            if (tsk != null)
            {
                // Input past eight characters is cut back in the keyboard itself, e.g.
                // "ABCDEFGHIJ" becomes "ABCDEFGH".
                if (tsk.text.Length > 8)
                {
                    tsk.text = tsk.text.Substring(0, 8);
                }
                plateText = tsk.text;
            }
            // In the editor nothing is copied or displayed, so the plate text is never shown
            // there.
            plateTextDisplay.text = plateText;
        }
    }

    private void PlateTextInputFinished()
    {
        // The keyboard is closed first, so the trim that follows only redraws the stored
        // plateText.
        ToggleKeyboard(false);
        TrimInputAndDisplay();
        confirmationWindow.SetActive(true);
    }

    private void InputAction()
    {
        // Opens a keyboard only when none is open, so repeated taps do not start a second session.
        if (tsk == null)
        {
            ToggleKeyboard(true);
        }
    }

    private void ConfirmAction()
    {
        PlateTextInputFinished();
    }

    private void BackAction()
    {
        Toggle(false);
    }

    private void BuyAction()
    {
        // Keeps the text only when the plate cost in premium is spent; otherwise shows a premium
        // shortfall popup and the window stays open.
        if (PlayerData.TrySpendingPremium(GameData.instance.customPlateCost))
        {
            control.GoBackFromPlate(plateText);
        }
        else
        {
            PopupManager.CreateInsufficientFundsPopup(CurrencyType.Premium);
        }
    }

    private void CloseAction()
    {
        control.GoBackFromPlate();
    }
}
