/*
 * Sends a mouse click or a navigation accept to a method, named by string, on the assigned control
 * behaviour, and is always navigation-selectable.
 */
using UnityEngine;

public class Button : Touchable {
    public MonoBehaviour control;
    public string methodToCall;
    private void OnMouseDown() {
        this.OnTouchDown();
    }

    public override void OnTouchDown() {
        if (string.IsNullOrEmpty(this.methodToCall)) {
            return;
        }
        // Invoke looks the method up by name at run time, so control must be set whenever a name
        // is given.
        this.control.Invoke(this.methodToCall, 0f);
    }

    public override void NaviAccept() {
        this.OnTouchDown();
        this.OnTouchUp();
    }

    public override void NaviSelect() {
    }

    public override void NaviDeselect() {
    }

    public override void OnEnable() {
        base.OnEnable();
    }

    public override void OnDisable() {
        base.OnDisable();
    }

    public override bool IsNaviSelectable() {
        return true;
    }
}
