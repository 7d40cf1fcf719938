/*
 * Base for menu panes. Show and Hide each run a Will, a Start and a Finished step. The Finished
 * step is handed to Invoke together with showTime or hideTime, and MenuControl is told at those
 * points. Init runs lazily on the first WillShow, and HideFinished deactivates the object.
 */
using UnityEngine;

public class Pane : MonoBehaviour, IEscapeBackable
{
	public PaneType type;
	protected bool isInitialized;
	public float showTime;
	public float hideTime;
	public bool hasTopBar = true;
    public bool hasBackOnTopBar = true;
	
	// Use this for initialization
	public virtual void Init()
	{
		this.isInitialized = true;
	}
	
	public virtual void Refresh()
	{
		// Nothing to refresh here.
	}

    protected virtual void WillShow()
    {
        // Subclasses such as ProfilePane call base.WillShow first and rely on Init having run
        // before their own logic continues.
        if (!isInitialized)
        {
            Init();
        }

        gameObject.SetActive(true);
    }
	
	protected virtual void StartShow()
	{
		
	}
	
	protected virtual void ShowFinished()
	{
		MenuControl.instance.PaneShown(this);
	}
	
	protected virtual void WillHide()
	{
		MenuControl.instance.PaneWillHide(this);
	}
	
	protected virtual void StartHide()
	{
		
	}
	
	protected virtual void HideFinished()
	{
		gameObject.SetActive(false);
		MenuControl.instance.PaneHidden(this);
	}
	
	public virtual void Show()
	{
        WillShow();
		StartShow();
		this.Invoke(ShowFinished, showTime);
	}
	
	public virtual void Hide()
	{
        WillHide();
		StartHide();
		this.Invoke(HideFinished, hideTime);
	}
	
	public virtual bool CanHide()
	{
		return true;
	}
	
	/// <summary>
	/// Prepares the pane to be hidden.
	/// </summary>
	public virtual void PrepareToHide()
	{
	
	}

    #region IEscapeBackable

    public void EscapeButtonAction()
    {
        // Escape is ignored while MenuControl reports that input is disabled.
        if (MenuControl.InputEnabled)
        {
            Back();
        }
    }

    #endregion
	
	protected virtual void Back()
	{
		MenuControl.instance.GoBack();
	}
	
	public virtual void WillDestroy()
	{
			
	}
	
	protected virtual string GetTag()
	{
		// This builds a prefix from the runtime type, for example "[OptionsPane] ".
		return "[" + GetType().ToString() + "] ";
	}
}
