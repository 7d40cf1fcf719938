/*
 * Runs the customization pane for the current player car. On show it puts the shared main showcase
 * into customize mode with that car, opens the paint-and-decals bar, and fills the name and stage
 * labels from the car's data. On hide it shows the player car again and switches menu audio away
 * from the garage. It also reports the CustomizeLeft tutorial event and unloads unused assets. The
 * showcase is deactivated only after hiding has finished.
 */
using UnityEngine;

public class CustomizeCarPane : Pane
{
    /// <summary>
    /// Read through MenuControl on every access, so it always follows whatever main showcase is set
    /// there.
    /// </summary>
    private CarShowcase Showcase
    {
        get { return MenuControl.instance.mainShowcase; }
    }
    public GameObject mainBar;
    public GameObject customizeBar;
    public GameObject decalsBar;

    public CustomizeDecalsWindow paintAndDecalsWindow;

    public SpritableTextMeshPro stageText;
    public SpritableTextMeshPro boatName;

    public override void Init()
    {
        base.Init();
        // The decals window is initialised together with the pane, before any show loads a car
        // into it.
        paintAndDecalsWindow.Init();
    }

    protected override void WillShow()
    {
        base.WillShow();

		Showcase.SetForCustomize();
		Showcase.ShowCurrentPlayerCar();
		Showcase.SetActive(true);

        // Every show starts in PaintDecals, which turns the decals bar on and loads the current
        // car into the decals window.
        SetForState(State.PaintDecals);

        PlayerCar car = CarManager.Instance.CurrentPlayerCar;

        boatName.SetText(car.Data.displayName);
        stageText.SetText(GetSeasonName(car.Data.tier));
    }

    /// <summary>
    /// Tiers 1 to 5 map to fixed labels; any other tier, including 0 or a negative one, gives
    /// "Unknown".
    /// </summary>
    private string GetSeasonName(int tier)
    {
        switch (tier)
        {
            case 1: return "Hovercraft";
            case 2: return "Classic";
            case 3: return "Offshore";
            case 4: return "Catamarane";
            case 5: return "Hydroplane";
            default:return "Unknown";
        }
    }

	protected override void WillHide()
	{
		base.WillHide();

		MenuControl.instance.mainShowcase.ShowCurrentPlayerCar();
		MenuAudio.instance.SwitchFromGarage();
		TutorialManager.Instance.TutorialEventCompleted(TutorialEvent.CustomizeLeft);
		Resources.UnloadUnusedAssets();
	}

    protected override void HideFinished()
    {
        base.HideFinished();

        // Deactivated here rather than in WillHide, so the showcase stays active until the hide
        // has finished.
        Showcase.SetActive(false);
    }

    private enum State
    {
        Main, Customize, PaintDecals, Plate
    }

    State currentState;

    /// <summary>
    /// Only PaintDecals shows the decals bar and reloads the car; the other three states just hide
    /// the bar.
    /// </summary>
    private void SetForState(State state)
    {
        currentState = state;

        switch (currentState)
        {
            case State.Main:
                {
                    decalsBar.SetActive(false);
                    break;
                }
            case State.Customize:
                {
                    decalsBar.SetActive(false);
                    break;
                }
            case State.PaintDecals:
                {
                    decalsBar.SetActive(true);
                    paintAndDecalsWindow.LoadCurrentPlayerCar();
                    break;
                }
            case State.Plate:
                {
                    decalsBar.SetActive(false);
                    break;
                }
        }
    }

    public void GoBackFromPlate()
    {
        SetForState(State.Main);
    }

    /// <summary>
    /// Saves the entered text as the car's custom plate before returning to Main; the overload
    /// without text returns without saving anything.
    /// </summary>
    public void GoBackFromPlate(string text)
    {
        PlayerCar car = CarManager.Instance.CurrentPlayerCar;
        car.SetCustomPlateText(text);

        SetForState(State.Main);
    }

    void PaintDecalsAction()
    {
        SetForState(State.PaintDecals);
    }

    void ChoosePlateAction()
    {
        SetForState(State.Plate);
    }

    void NextAction()
    {
        MenuControl.instance.ShowPane(PaneType.Map, true);
    }
}
