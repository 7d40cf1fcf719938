/*
 * Slides a promo panel with iTween between its starting local position and an anchor offset by
 * xMoveOffset and yMoveOffset. The panel is shown only while both canShow and hasAd are true.
 * SetCanShow and SetHasAd each update their flag and call Refresh, which shows the panel, or hides
 * it instantly, when that result differs from isVisible. isVisible changes at once, while shown
 * and isMoving change only when a tween finishes and calls SetVisibleState. The static instance
 * lets CanShowPromo reach the panel that woke last.
 */
using UnityEngine;

public class InstantVideo : MonoBehaviour {

    public static InstantVideo instance;

    public float xMoveOffset, yMoveOffset;
    public bool shown;
    public bool isMoving;
    GameObject targetAnchor;
    Vector3 initPos;
    public bool canShow;
    public bool hasAd;
    private bool isVisible;
   
    void Awake()
    {
        instance = this;
        // The parent is kept across scene loads, so the panel and the anchor parented to it below
        // persist together.
        DontDestroyOnLoad(transform.parent.gameObject);
        // This is captured before any movement and is where both kinds of Hide return the panel.
        initPos = transform.localPosition;  
        targetAnchor = new GameObject("TargetAnchor");
        targetAnchor.transform.parent = transform.parent.transform;
        // Example: a local position of (0, -5, 0) with offsets 0 and 3 gives a target of (0, -2,
        // 0).
        targetAnchor.transform.localPosition = new Vector3(transform.localPosition.x + xMoveOffset, transform.localPosition.y + yMoveOffset, transform.localPosition.z);
        // Because hasAd starts false, this Refresh leaves the panel hidden until SetHasAd(true) is
        // called.
        SetCanShow(true);
    }

    public void SetCanShow(bool canShow)
    {
        if (!canShow)
        { CancelInvoke("CheckStateAfterClose");}
        this.canShow = canShow;
        Refresh();
    }

    public void SetHasAd(bool hasAd)
    {
        this.hasAd = hasAd;        
        Refresh();        
    }

    public void Refresh()
    {        
        if (canShow && hasAd)
        {            
            // The isVisible checks keep repeated Refresh calls from restarting a tween that is
            // already under way.
            if (!isVisible)
                Show();
        }
        else
        {   
            if (isVisible)          
                Hide(true);
        }        
    }

    public void Show()
    {
        isVisible = true;
        // Stopping first keeps an earlier slide-out tween from competing with this move.
        iTween.Stop(gameObject);        
        iTween.MoveTo(gameObject, iTween.Hash("position", targetAnchor.transform.localPosition, "islocal", true, "time", 1f, "easetype", iTween.EaseType.easeOutBack, "oncompletetarget", gameObject, "oncomplete", "SetVisibleState", "oncompleteparams", true));        
        isMoving = true;
    }

    /// <summary>
    /// iTween calls this with true when Show finishes and with false when an animated Hide
    /// finishes. Once shown, it starts every ShineAdColony child that has not started yet.
    /// </summary>
    void SetVisibleState(bool state)
    {
        shown = state;
        isMoving = false;
        if (shown)
        {
            ShineAdColony[] shines = GetComponentsInChildren<ShineAdColony>();
            for (int i = 0; i < shines.Length; i++)
            {
                if(!shines[i].started)
                    shines[i].StartShining();
            }
        }
    }

    public void Hide(bool instant)
    {
        iTween.Stop(gameObject);
        // isVisible is cleared before any movement, so Refresh treats the panel as hidden at once.
        isVisible = false;
        if (!instant)
        {                       
            iTween.Stop(gameObject);
            iTween.MoveTo(gameObject, iTween.Hash("position", initPos, "islocal", true, "time", 1f, "easetype", iTween.EaseType.easeInBack, "oncompletetarget", gameObject, "oncomplete", "SetVisibleState", "oncompleteparams", false));
            isMoving = true;
        }
        else
        {                        
            // The instant path uses no tween, so SetVisibleState does not run and shown and
            // isMoving keep their last values.
            gameObject.transform.localPosition = initPos;
        }        
    }      

    /// <summary>
    /// Hides the panel at once and blocks it from showing again until SetCanShow(true) is called.
    /// </summary>
    void PlayVideo()
    {
        Hide(true);
        SetCanShow(false);
    }    

    #region static methods

    public static void CanShowPromo(bool canShow)
    {
        // Does nothing if no panel has woken yet.
        if (instance)
            instance.SetCanShow(canShow);
    }

    public static void HandleShowResult(bool result) {
    }
    #endregion
}
