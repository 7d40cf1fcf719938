/*
 * Groups in one component the scene references for the race tutorial's prompt objects, restart
 * popup, popup text label and popup button.
 */
using UnityEngine;

public class RaceTutorialElements : MonoBehaviour {
    public GameObject rev;
    public GameObject shift;
    public GameObject keepGreen;
    public GameObject perfectEssential;
    public GameObject tooFast;
    public GameObject tooFastTap;
    public GameObject gearShiftReminder;
    public GameObject shortTooFast;
    public GameObject shortTooLate;
    public GameObject nitro;
    public GameObject tutorialRestartPopup;
    public TMPStringLabel tutorialPopupText;
    public MultiTouchButton tutorialPopupButton;
}
