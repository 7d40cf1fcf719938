/*
 * Level-up screen. Show fills in the old and new level and the premium reward, registers for
 * Escape and stores a close callback. Start spins the glow endlessly and parks the buttons 200
 * units below their place until AnimEnded slides them back. Update passes a vertical cutoff band
 * to the text and icon materials every frame and turns the rings. Collecting adds the reward and
 * closes; closing deregisters Escape, hides the screen and runs the callback.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using DG.Tweening;

public class PopupLevel : MonoBehaviour, IEscapeBackable
{
    private int reward;

    public Transform glow;
    public Transform levelLabel;
    public SpriteRenderer iconPic;
    public SpritableTextMeshPro oldLevelDisplay;
    public SpritableTextMeshPro newLevelDisplay;
    public SpritableTextMeshPro rewardDisplay;
    public Material textCutoffMat;
    /// <summary>
    /// Taken from iconPic in Start, which Unity runs before the first Update that writes to it.
    /// </summary>
    private Material spriteCutoffMat;
    public Transform botCutoffPoint;
    public Transform topCutoffPoint;
    private Vector3 initialLevelLabelScale;
    public Transform buttonGroup;
    private Vector3 initialButtonGroupPos;
    //share funcionality
    private int shareLevel;
    /// <summary>
    /// Limits sharing to once per showing; Close resets it.
    /// </summary>
    private bool shared;
    public GameObject shareButton;
    public GameObject glowRing;
    public GameObject raysRing;
    /// <summary>
    /// Accumulated seconds; RingRotation turns the glow ring at 200 degrees per second and the rays
    /// at -10.
    /// </summary>
    private float zRotation;
    private System.Action onCloseAction;

    void Start()
    {
        spriteCutoffMat = iconPic.material;
        initialLevelLabelScale = levelLabel.localScale;
        glow.DORotate( new Vector3( 0, 0, 360 ), 5, RotateMode.FastBeyond360 )
            .SetEase( Ease.Linear )
            .SetLoops( -1 );
        initialButtonGroupPos = buttonGroup.localPosition;
        buttonGroup.SetLocalPositionY( initialButtonGroupPos.y - 200f );

        // SystemInfo reports memory in megabytes, so the share button needs more than 600 MB.
        if( SystemInfo.systemMemorySize > 600 )
        {
            shareButton.SetActive( true );
        }
        else
        {
            shareButton.SetActive( false );
        }
    }

    void Update()
    {
        // x and y hold the world heights of the top and bottom cutoff points; both materials get
        // the same vector under _CutoffY.
        Vector4 cutoffVal = new Vector4( topCutoffPoint.position.y, botCutoffPoint.position.y, 20.0f, 0.0f );
        textCutoffMat.SetVector( "_CutoffY", cutoffVal );
        spriteCutoffMat.SetVector( "_CutoffY", cutoffVal );
        RingRotation();
    }

    public void Show( int level, PlayerLevelData levelData, System.Action onCloseAction )
    {
        SetActive( true );
        shareLevel = level;
        // For level 5 this shows 4 and 5.
        oldLevelDisplay.SetText( ( level - 1 ).ToString() );
        newLevelDisplay.SetText( level.ToString() );
        rewardDisplay.SetText( "+" + levelData.reward );
        reward = levelData.reward;
        this.onCloseAction = onCloseAction;

        // Registration happens here, not on enable, and only Close removes it, so every Show needs
        // a matching Close.
        EscapeButtonHandler.Register( this );
    }

    private void RingRotation()
    {
        zRotation += Time.deltaTime;
        glowRing.transform.eulerAngles = new Vector3( 0, 0, zRotation * 200 );
        raysRing.transform.eulerAngles = new Vector3( 0, 0, zRotation * -10 );
    }

    private void StartMovingLevelUp()
    {
        Sequence seq = DOTween.Sequence();
        seq.Append( levelLabel.DOScale( 1.1f * initialLevelLabelScale, 0.25f ).SetEase( Ease.InOutQuint ) );
        seq.Append( levelLabel.DOScale( 0.9f * initialLevelLabelScale, 0.5f ).SetEase( Ease.OutElastic ) );
        seq.Append( levelLabel.DOScale( initialLevelLabelScale, 0.25f ).SetEase( Ease.InCirc ) );
        seq.SetLoops( -1 );
    }

    private void AnimEnded()
    {
        buttonGroup.DOLocalMoveY( initialButtonGroupPos.y, 0.5f );
    }

    private void CollectReward()
    {
        // The same amount goes to both PlayerData and ProfileData, using the reward from the last
        // Show.
        PlayerData.AddPremium( reward );
        ProfileData.AddPremium( reward );
        Close();
    }

    private void PlaySound1()
    {
        MenuAudio.instance.levelUpSource.Play();
    }

    private void PlaySound2()
    {
    }

    private void PlaySound3()
    {
    }

    public void EscapeButtonAction()
    {
        Close();
    }

    public void SetActive( bool active )
    {
        this.gameObject.SetActive( active );
    }

    private void Close()
    {
        EscapeButtonHandler.Deregister( this );
        SetActive( false );
        shared = false;
        // The callback runs last, after the screen is hidden and Escape is deregistered.
        if( onCloseAction != null )
            onCloseAction();
    }

    private void CollectRewardAction()
    {
        CollectReward();
    }

    //*******************************Social Media*******************************//
    IEnumerator WaitForShare()
    {
        // When offline, the code takes a screenshot, waits for BlurTexture.canGo and then builds a
        // no-connection popup. Its empty close action goes through Init(Action), so Escape can
        // close it.
        if( !ConnectChecker.GetInstance.Connected() )
        {
            BlurTexture.Instance.TakeScreenShot();
            //Wait Screenshot taken
            while( !BlurTexture.Instance.canGo )
            {
                yield return null;
            }
            // Show the no connection popup
            Popup popup = PopupManager.GetCleanPopup();
            popup.Init( () => { } );
            popup.SetLabel( "popup_no_net_label" );
            popup.SetBody( "popup_no_net" );
            popup.SetButtons( new PopupButtonParams( PopupButton.Variant.Green, null, closeOnPress: true, labelId: "popup_ok" ) );
        }
        else if( !shared )
        {
            // shared is set before sharing, so a second press in the same showing does nothing.
            // The level is the description parameter, "0" goes in as fuelRewPar and "500" as
            // silverRewPar, and the button is hidden after the Facebook share attempt.
            shared = true;
            string[] descPar    = new string[] { shareLevel.ToString() };
            string fuelRewPar   = "0";
            string silverRewPar = "500";
            ShareList.UpdateShareParameters( ShareList.ShareName.LevelUp, null, descPar, fuelRewPar, silverRewPar );
            SocialMedia.TryShare( ShareList.shares[ShareList.ShareName.LevelUp], SocialMedia.Share.ShareType.Facebook );
            shareButton.SetActive( false );
        }
    }

    private void ShareAction()
    {
        StartCoroutine( "WaitForShare" );
    }
}
