using UnityEngine;

/// <summary>
/// Base of the menu's overlay windows. Show and Hide go through SetActive, which subclasses
/// override to register with the back button or to slide instead of deactivating.
/// </summary>
public class Window : MonoBehaviour {
    public virtual void Show() {
        SetActive(true);
    }

    public virtual void Hide() {
        SetActive(false);
    }

    public virtual void SetActive(bool active) {
        gameObject.SetActive(active);
    }

    public virtual bool IsActive() {
        return gameObject.activeSelf;
    }
}
