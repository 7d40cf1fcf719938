/*
 * Each button action calls the pane's SetUpgrade with a fixed upgrade type, and SetUpgradeActive
 * marks the buttons against the active type.
 */
using UnityEngine;

public class UpgradeButtonGroup : MonoBehaviour
{
    public UpgradePane control;
    public UpgradeButton[] buttons;

    public void SetUpgradeActive(UpgradeType upgradeType)
    {
        foreach (UpgradeButton button in buttons)
        {
            if (button != null)
            {
                // The second argument is false only for buttons whose type matches, so those
                // buttons are set differently from the rest. Null slots are skipped.
                button.Set(true, button.upgradeType != upgradeType);
            }
        }
    }

    private void ButtonPressed(UpgradeType upgradeType)
    {
        control.SetUpgrade(upgradeType);
    }

    void TiresAction()
    {
        ButtonPressed(UpgradeType.Tires);
    }

    void NitroAction()
    {
        ButtonPressed(UpgradeType.Nitro);
    }

    void IntakeAction()
    {
        ButtonPressed(UpgradeType.Intake);
    }

    void EngineAction()
    {
        ButtonPressed(UpgradeType.Engine);
    }

    void GearboxAction()
    {
        ButtonPressed(UpgradeType.Gearbox);
    }

    void TurboAction()
    {
        ButtonPressed(UpgradeType.Turbo);
    }

    void BodyAction()
    {
        ButtonPressed(UpgradeType.Body);
    }
}
