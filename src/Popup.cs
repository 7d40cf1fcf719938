/*
 * Base popup with a title, a body and a row of buttons described by PopupButtonParams. Init slides
 * the body into place and fades in the background; only the overload taking a close action lets
 * Escape close the popup. A button press reaches ButtonAction with its index into buttonParams,
 * runs that entry's action and may close. Closing raises the static ClosedEvent and destroys the
 * GameObject.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class PopupButtonParams
{
    public PopupButton.Variant  variant;
    public Action               action;
    public string               labelId;
    public bool                 closeOnPress;

    public PopupButtonParams( PopupButton.Variant variant, Action action, bool closeOnPress = true, string labelId = "popup_ok" )
    {
        this.variant        = variant;
        this.action         = action;
        this.closeOnPress   = closeOnPress;
        this.labelId        = labelId;
    }
}

public class Popup : MonoBehaviour, IEscapeBackable
{
    ////////////////
    //// Events ////
    ////////////////

    public static event Action< Popup > ClosedEvent;

    /////////////////
    //// Members ////
    /////////////////

    public TMPStringLabel           labelDisplay, bodyDisplay;

    /// <summary>
    /// Set only by Init(Action); CloseAction runs it before Close.
    /// </summary>
    protected  Action            onCloseAction;
    protected  PopupButtonParams[]   buttonParams;

    public List<PopupButton> buttons;
    public Vector2 buttonPivot;
    public bool willClose;
    private bool closeableViaButton;
    public Renderer background;
    public Transform bodyGroup;

    /// <summary>
    /// Horizontal distance between button centres in SetButtons, in the local space of the button
    /// parent.
    /// </summary>
    private float buttonWidth = 300;

    //////////////////////////
    //// Creation/closing ////
    //////////////////////////

    public void Init()
    {
        // Escape does nothing for popups set up through this overload.
        closeableViaButton = false;
        SetAnimated();
    }

    public void Init( Action closeAction )
    {
        onCloseAction = closeAction;
        closeableViaButton = true;
        SetAnimated();
    }

    public void SetAnimated()
    {
        // background must be set whenever bodyGroup is. The body starts 500 units above its rest
        // height and tweens down over 0.2 s. The background's alpha is read first, so the fade
        // ends at the material's own alpha.
        if( bodyGroup )
        {
            float posZ = bodyGroup.localPosition.y;
            bodyGroup.SetLocalPositionY( posZ + 500.0f );
            bodyGroup.DOLocalMoveY( posZ, 0.2f ).SetEase( Ease.InOutQuint );
            float bgAlpha = background.material.color.a;
            background.SetMaterialAlpha( 0 );
            background.material.DOFade( bgAlpha, 0.2f ).SetEase( Ease.InSine );
        }
    }

    public void SetButtons( params PopupButtonParams[] buttonParams )
    {
        this.buttonParams = buttonParams;
        // Centres the row on buttonPivot.x: with 3 buttons, initialX is pivot - 300, giving pivot
        // - 300, pivot and pivot + 300. With 0 or 1 button, the Max keeps initialX at the pivot.
        float initialX = Mathf.Max( buttonParams.Length - 1, 0 ) * -buttonWidth / 2 + buttonPivot.x;
        for( int i = 0; i < buttonParams.Length; i++ )
        {
            PopupButtonParams paramz = buttonParams[i];
            // Parenting to bodyGroup, when it exists, makes the buttons move with the slide-in.
            PopupButton button = PopupButton.Create( paramz.variant,
                                                     ( bodyGroup ) ? bodyGroup : transform,
                                                     new Vector3( initialX + i * buttonWidth, buttonPivot.y, 0 ) );
            button.Init( this, i );
            button.SetLabel( paramz.labelId );
        }
    }

    public void SetButtonDatas( params PopupButtonParams[] buttonParams )
    {
        this.buttonParams = buttonParams;
        for( int i = 0; i < buttonParams.Length; i++ )
        {
            PopupButtonParams paramz = buttonParams[i];
            // Params beyond the existing buttons are skipped, and buttons beyond the params are
            // left as they were.
            if( i >= buttons.Count )
            {
                break;
            }
            PopupButton button = buttons[i];
            button.Init( this, i );
            button.SetLabel( paramz.labelId );
        }
    }

    //////////////////////
    //// Text control ////
    //////////////////////

    public void SetLabel( string labelId, params string[] parameters )
    {
        labelDisplay.Refresh( labelId, parameters );
    }

    public void SetLabelExplicit( string labelText )
    {
        labelDisplay.SetText( labelText );
    }

    public void HideLabel()
    {
        labelDisplay.gameObject.SetActive( false );
    }

    public void SetBody( string bodyId, params string[] parameters )
    {
        bodyDisplay.Refresh( bodyId, parameters );
    }

    public void SetBodyExplicit( string bodyText )
    {
        bodyDisplay.SetText( bodyText );
    }

    ///////////////////////
    //// Button display ////
    ///////////////////////

    public void SetActive( bool active )
    {
        gameObject.SetActive( active );
    }

    ////////////////////
    //// Interaction ///
    ////////////////////

    private IEnumerator WaitFoRShow( int buttonIndex )
    {
        // The button runs only once BlurTexture reports canGo, one or more frames after the press.
        // willClose is set before the action, so the action can already see that the popup is
        // closing.
        BlurTexture.Instance.TakeScreenShot();
        //Wait Screenshot taken
        while( !BlurTexture.Instance.canGo )
        {
            yield return null;
        }
        PopupButtonParams paramz = buttonParams[buttonIndex];
        if( paramz.closeOnPress )
        {
            willClose = true;
        }

        if( paramz.action != null )
        {
            paramz.action();
        }

        if( paramz.closeOnPress )
        {
            Close();    // this is called after the action, in case the action wants to interact with the popup
        }
    }

    /// <summary>
    /// buttonIndex must be a valid index into the array last given to SetButtons or SetButtonDatas.
    /// </summary>
    public void ButtonAction( int buttonIndex )
    {
        StartCoroutine( WaitFoRShow( buttonIndex ) );
    }

    private void CloseAction()
    {
        willClose = true;

        if( onCloseAction != null )
        {
            onCloseAction();
        }

        Close();    // this is called after the action, in case the action wants to interact with the popup
    }

    protected void Close()
    {
        // Unity's Destroy takes effect at the end of the frame, so ClosedEvent handlers can still
        // read this popup.
        if( ClosedEvent != null )
        {
            ClosedEvent( this );
        }
        Destroy( gameObject );
    }

    public void EscapeButtonAction()
    {
        if( closeableViaButton )
            CloseAction();
    }

    private void OnEnable()
    {
        // Registration lasts only while the popup is enabled, so SetActive(false) also stops it
        // reacting to Escape.
        EscapeButtonHandler.Register( this );
    }

    private void OnDisable()
    {
        EscapeButtonHandler.Deregister(this);
    }
}
