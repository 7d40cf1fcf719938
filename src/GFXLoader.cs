/*
 * Spins this object a full turn around its local Y axis over one second at constant speed, then
 * deactivates it.
 */
using UnityEngine;
using DG.Tweening;

public class GFXLoader : MonoBehaviour {

	// Use this for initialization
	void Start () {
         // The Unity null check skips deactivation if the object was destroyed mid-tween.
         transform.DOLocalRotate (new Vector3(0, 360, 0), 1.0f, RotateMode.LocalAxisAdd).SetEase (Ease.Linear).OnComplete(() => { if(this.gameObject) this.gameObject.SetActive(false); });
	}

    void DeactivateObject()
    {
        if (this.gameObject) this.gameObject.SetActive(false);
    }
}
