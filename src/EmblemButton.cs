/*
 * Routes navigation selection of this button to the control's SelectAction.
 */
using UnityEngine;

public class EmblemButton : MenuButton {

    public override void NaviSelect()
    {
        // The name-based Invoke with delay 0 schedules SelectAction, not calling it directly.
        control.Invoke("SelectAction", 0);
    }
}
