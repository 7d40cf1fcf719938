using MIVEFEN.ExtendedInput.Navigation;
using UnityEngine;

/// <summary>
/// Base of the single-touch menu controls. Subclasses override the touch handlers; enabled
/// instances are registered for gamepad and keyboard navigation.
/// </summary>
public class Touchable : MonoBehaviour, INavigatable {
    /// <summary>
    /// Navigation priority; ButtonListItem raises it for the focused item.
    /// </summary>
    public int priority;

    public virtual void OnTouchDown() {
    }

    public virtual void OnTouchUp() {
    }

    public virtual void OnTouchDrag() {
    }

    public virtual void OnEnable() {
        NavigationManager.RegisterItem(this);
    }

    public virtual void OnDisable() {
        NavigationManager.DeregisterItem(this);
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
        return priority;
    }
}
