using UnityEngine;

/// <summary>
/// Slide-out panel whose visibility is its horizontal offset rather than an active flag.
/// </summary>
public class SocialPromotionWindow : Window, IEscapeBackable
{
    ///////////////////////
    /// PUBLIC VARIABLES
    /////////////////////////

    public float width = 500;

    ///////////////////////
    /// PRIVATE VARIABLES
    /////////////////////////

    private Vector3? initialPosition;
    private bool isVisible;

    ///////////////////////
    /// PUBLIC GAME OBJECTS
    /////////////////////////

    public GameObject buttonOn;
    public GameObject buttonOff;
    public BoxCollider lockCol;
    public GameObject underlay;

    ///////////////////////
    /// CONSTRUCTORS
    /////////////////////////

    /// <summary>
    /// Empty constructor
    /// </summary>
    public SocialPromotionWindow()
    {
    }

    ///////////////////////
    /// PUBLIC METHODS
    /////////////////////////

    public override void SetActive(bool active)
    {
        // The first call stores the closed position; every later call slides relative to it, so it
        // must happen before the panel is moved by anything else.
        this.isVisible = active;
        if (!this.initialPosition.HasValue)
        {
            this.initialPosition = this.transform.localPosition;
        }

        if (this.isVisible)
        {
            // Open state is the stored position shifted left by width, e.g. 500 units.
            this.transform.SetLocalPositionX(this.initialPosition.Value.x - this.width);
        }
        else
        {
            this.transform.SetLocalPositionX(this.initialPosition.Value.x);
        }
    }

    /// <summary>
    /// Reports the slide state, not the GameObject's active state.
    /// </summary>
    public override bool IsActive()
    {
        return this.isVisible;
    }

    /// <summary>
    /// This function is called when this window appears on the
    /// player's screens as an overlay component. This function
    /// registers this widnow instance to the ESC key and resets
    /// it on the initial state.
    /// </summary>
    public override void Show()
    {
        base.Show();
        EscapeButtonHandler.Register(this);

        // Swaps the toggle buttons and enables the lock collider behind the panel while it is
        // open.
        this.buttonOff.SetActive(false);
        this.buttonOn.SetActive(true);
        this.lockCol.enabled = true;

        // Create the reward already owned popup.
        SocialPromotion.instance.CreateRewardAlreadyOwnedPopup();

        SocialPromotion.instance.Init();
        SocialPromotion.instance.IndicatorState(false);
        SocialMedia.instance.CheckAskPopups();

        this.underlay.SetActive(true);

        // If daily free car notif needs to be displayed this launch
        // set the marker to not show it until the next launch.
        SocialMedia.dailyFreeCarNotifOnce = true;
    }

    /// <summary>
    /// This function is called when this window finishes disappearing.
    /// It deregisters this widnow instance/object from the ESC key
    /// button as well as resets the UI to its initial state.
    /// </summary>
    public override void Hide()
    {
        base.Hide();
        EscapeButtonHandler.Deregister(this);

        this.buttonOff.SetActive(true);
        this.buttonOn.SetActive(false);
        // Disabling the collider lets input reach what lies behind the panel again.
        this.lockCol.enabled = false;

        this.underlay.SetActive(false);
    }

    ///////////////////////
    /// INTERFACES
    /////////////////////////

    public void EscapeButtonAction()
    {
        this.Hide();
    }

    ///////////////////////
    /// PRIVATE METHODS
    /////////////////////////

    private System.Collections.IEnumerator WaitForNoNetPopup()
    {
        // Waits for the blur screenshot before showing the popup so the blurred background is
        // ready.
        BlurTexture.Instance.TakeScreenShot();

        while (!BlurTexture.Instance.canGo)
        {
            yield return null;
        }

        this.CreateNoNetPopup();
    }

    /// <summary>
    /// Only the exact string "false" opens the no-internet popup; any other value is ignored.
    /// </summary>
    private void ConnectionState(string state)
    {
        if (state.Equals("false"))
        {
            this.StartCoroutine("WaitForNoNetPopup");
        }
    }

    public void CreateNoNetPopup()
    {
        Popup popup = PopupManager.GetCleanPopup();
        // Closing the popup, by its button or otherwise, also hides this panel.
        popup.Init(this.CloseNoInternetWindow);
        popup.SetLabel("popup_no_net_label", new string[0]);
        popup.SetBody("popup_no_net", new string[0]);
        popup.SetButtons(new PopupButtonParams[] {
            new PopupButtonParams(
                PopupButton.Variant.Green, 
                this.CloseNoInternetWindow, 
                true, 
                "popup_ok")
        });
    }

    private void CloseNoInternetWindow()
    {
        this.Hide();
    }
}
