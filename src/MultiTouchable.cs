using MIVEFEN.ExtendedInput.Navigation;
using UnityEngine;

/// <summary>
/// Base of the race controls that MTouchSCamController drives, one finger each. Subclasses
/// register themselves for navigation in their own OnEnable and OnDisable.
/// </summary>
public class MultiTouchable : MonoBehaviour, INavigatable {
    public virtual void OnTouchDown(Vector2 position) {
    }

    public virtual void OnTouchUp(Vector2 position) {
    }

    public virtual void OnTouchDrag(Vector2 position) {
    }

    /// <summary>
    /// Releases a held control when touch input is switched off, as if the finger were lifted.
    /// </summary>
    public virtual void OnForceTouchUp() {
        OnTouchUp(Vector2.zero);
    }

    public virtual void NaviSelect() {
    }

    public virtual void NaviDeselect() {
    }

    public virtual void NaviAccept() {
    }

    public virtual bool IsNaviSelectable() {
        return true;
    }

    public Vector2 GetNaviPosition() {
        return transform.position;
    }

    public int GetNaviPriority() {
        return 0;
    }
}
