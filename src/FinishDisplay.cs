/*
 * Plays a one-shot finish effect: it activates this object and clones the finishDisplay template
 * under it. Over time seconds the clone scales up by scaleFactor while its sprite alpha fades from
 * 1 to 0.
 */
using UnityEngine;
using DG.Tweening;

public class FinishDisplay : MonoBehaviour {
    public GameObject finishDisplay;
    public float time = 1f;
    public float scaleFactor = 2f;
    public void Play(){
        gameObject.SetActive(true);
        GameObject copy = Instantiate(finishDisplay) as GameObject;
        copy.transform.parent = transform;
        copy.transform.localPosition = finishDisplay.transform.localPosition;
        SpriteRenderer pic = copy.GetComponent<SpriteRenderer>();
        copy.transform.DOScale(copy.transform.localScale * scaleFactor, time);
        // The pic check skips alpha updates when the clone has no sprite renderer or it has been
        // destroyed.
        DOTween.To(x => { if (pic) { pic.SetSpriteAlpha(x); } }, 1f, 0f, time);
    
    }
}
