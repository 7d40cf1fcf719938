/*
 * Shows a skip-delivery price button and a countdown that ticks down once per second, and forwards
 * skip requests to a controlling behaviour.
 */
using UnityEngine;

public class DeliveryButtonGroup : MonoBehaviour {

    public MonoBehaviour control;

	
	#region members
    public PriceButton button;
    public SpritableTextMeshPro timeDisplay;

    int secondsToGo;
	#endregion
	
	#region calls
    /// <summary>
    /// The button's clicked flag is reset for each new delivery. The repeating tick is scheduled
    /// only while seconds remain.
    /// </summary>
    public void SetDelivery(int skipPremium, int seconds)
    {
        button.clicked = false;
        button.Set(new Price(0, skipPremium));

        secondsToGo = seconds;
        RefreshTime();
		
		if (secondsToGo > 0) this.ReinvokeRepeating(Tick, 1f, 1f);
    }
    
    /// <summary>
    /// Clamps at zero, so the display stays at zero while the tick keeps running until
    /// SetActive(false) cancels it.
    /// </summary>
    void Tick()
    {
        secondsToGo--;
        if (secondsToGo < 0) secondsToGo = 0;
        RefreshTime();
    }
    
    void RefreshTime()
    {
        timeDisplay.SetText(FormatHelper.FormatSeconds(secondsToGo));
    }
    #endregion

    #region unityEvents
    public void SetActive(bool active)
    {
        if (!active) this.CancelInvoke(Tick);
        gameObject.SetActive(active);
    }
    
    /// <summary>
    /// Uses Unity's Invoke by method name with no delay, so control must define a method called
    /// SkipDeliveryAction.
    /// </summary>
    void SkipDeliveryAction()
    {
		control.Invoke ("SkipDeliveryAction", 0);
    }
    #endregion
}
