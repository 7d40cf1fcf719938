/*
 * Drives one card in a chain of boss cards. Init fills in the name, boat and tier portrait, then
 * shows the card as locked, as defeated (grayed) or as current with one dot per finished step.
 * After a race, WinAnim or LooseAnim animates the first empty slot. A win on the final slot grays
 * the card and unlocks nextOpponent, which pops its holes in one by one.
 */
using TMPro;
using DG.Tweening;
using System.Collections;
using UnityEngine;

public class OponentLoader : MonoBehaviour
{
    /// <summary>
    /// The boss index passed to Init; WinAnim and LooseAnim act only when it equals this card's
    /// bossId.
    /// </summary>
    private int currentBossData;
    public bool last;
    public OponentLoader nextOpponent;
    public SpritableTextMeshPro nameOpponent;
    public SpritableTextMeshPro boat;
    public SpritableTextMeshPro number;
    public GameObject infoGroup;
    public GameObject lockGroup;

    /// <summary>
    /// WinAnim reads holes at the dots index, and SetGaryToInfoGroup reads dots at the holes index,
    /// so dots and holes need equal lengths and crosses needs at least as many entries.
    /// </summary>
    public GameObject[] dots;
    public GameObject[] holes;
    public GameObject[] crosses;
    public int bossId;
    public SpriteRenderer[] sprites;
    public Material grayscale;
    public MeshRenderer underlay;

    public Color grayColor;
    public Color nameTextGray;
    public Color boatTextGray;

    public AnimationCurve raiseDot;
    public AnimationCurve animHoleWithDot;
    public AnimationCurve grayAnim;
    public float timeBetwenShoweHoles;

    public Animation ChangeOpponents;

    public SpriteRenderer bossSprite;

    /// <summary>
    /// animSpeed is a duration: the pop animations advance t by deltaTime / animSpeed. dotShowTime
    /// is a rate: DefeatedAnim advances by deltaTime * dotShowTime, so 2 finishes the gray fade in
    /// 0.5 s. unlockAnimStart is the point in that fade's 0 to 1 progress where the next card
    /// starts unlocking.
    /// </summary>
    public float unlockAnimStart;
    public float animSpeed;
    public float dotShowTime;

    public void Init( BossRaceData raceData, int currentBoss, BossCompletion bossCompletion)
    {
        currentBossData = currentBoss;
        nameOpponent.SetText( raceData.GetOpponent().Name );
        boat.SetText( CarManager.Instance.GetCar( raceData.GetOpponent().carParams.id ).displayName );
        SetBossSprite( raceData.Tier );
        if( bossId > currentBoss ) // locked
        {
            SetLock();
        }
        else if( bossId < currentBoss ) // defeated
        {
            SetDefeated();
        }
        else // current
        {
            // currentStep must not exceed dots.Length.
            for( int i = 0; i < bossCompletion.currentStep; i++ )
            {
                dots[i].SetActive( true );
            }
        }
    }

    /// <summary>
    /// A tier outside 1 to 5 leaves the current sprite in place; bossId must be a valid index into
    /// that tier's list.
    /// </summary>
    private void SetBossSprite( int tier )
    {
        switch( tier )
        {
        case 1:
            bossSprite.sprite = MenuSprites.Instance.bossesTier01[bossId];
            break;
        case 2:
            bossSprite.sprite = MenuSprites.Instance.bossesTier02[bossId];
            break;
        case 3:
            bossSprite.sprite = MenuSprites.Instance.bossesTier03[bossId];
            break;
        case 4:
            bossSprite.sprite = MenuSprites.Instance.bossesTier04[bossId];
            break;
        case 5:
            bossSprite.sprite = MenuSprites.Instance.bossesTier05[bossId];
            break;
        }
    }

    private void SetLock()
    {
        infoGroup.SetActive( false );
        lockGroup.SetActive( true );
    }

    private void SetDefeated()
    {
        infoGroup.SetActive( true );
        for( int i = 0; i < dots.Length; i++ )
        {
            dots[i].SetActive( true );
        }
        for( int i = 0; i < sprites.Length; i++ )
        {
            sprites[i].material = grayscale;
        }
        underlay.material.color = grayColor;
        nameOpponent.tmPro.color = nameTextGray;
        boat.tmPro.color = boatTextGray;
        bossSprite.material = grayscale;
        number.tmPro.color = grayColor;
    }

    /// <summary>
    /// Grows the dot or cross and its hole from zero to their starting scales along separate
    /// curves, then sets both to full size, because the loop can end on a frame whose curve value
    /// is below 1.
    /// </summary>
    private IEnumerator AnimGreenDot( GameObject dot, GameObject hole, bool defeated )
    {
        Vector3 dostSize = dot.transform.localScale;
        Vector3 holeSize = hole.transform.localScale;
        float t = 0;
        while( t < 1 )
        {
            float dotVal = raiseDot.Evaluate( t );
            float holeVal = animHoleWithDot.Evaluate( t );
            dot.transform.localScale = Vector3.Lerp( Vector3.zero, dostSize, dotVal );
            hole.transform.localScale = Vector3.Lerp( Vector3.zero, holeSize, holeVal );
            t += Time.deltaTime / animSpeed;
            yield return null;
        }
        dot.transform.localScale = Vector3.Lerp( Vector3.zero, dostSize, 1 );
        hole.transform.localScale = Vector3.Lerp( Vector3.zero, holeSize, 1 );
        if( defeated )
        {
            StartCoroutine( DefeatedAnim() );
        }
    }

    /// <summary>
    /// Called every frame from DefeatedAnim with the fade progress. Reading .material after the
    /// assignment gives each renderer its own instance, so the factor is set per renderer rather
    /// than on the grayscale asset.
    /// </summary>
    private void SetGaryToInfoGroup( float value )
    {
        for( int i = 0; i < holes.Length; i++ )
        {
            SpriteRenderer dotSprite = dots[i].GetComponent<SpriteRenderer>();
            SpriteRenderer holeSprite = holes[i].GetComponent<SpriteRenderer>();
            dotSprite.material = grayscale;
            holeSprite.material = grayscale;
            dotSprite.material.SetFloat( "_GrayscaleFactor", value );
            holeSprite.material.SetFloat( "_GrayscaleFactor", value );
        }
        bossSprite.material = grayscale;
        number.tmPro.color = grayColor;
    }

    /// <summary>
    /// Lerps the texts and underlay from their current colors to the gray targets. startUnlockAnim
    /// makes sure the next card's unlock starts only once, on the first frame past unlockAnimStart.
    /// </summary>
    private IEnumerator DefeatedAnim()
    {
        float t = 0;
        Color nameColor = nameOpponent.tmPro.color;
        Color boatColor = boat.tmPro.color;
        Color numberColor = number.tmPro.color;
        Color underlayColor = underlay.material.color;
        bool startUnlockAnim = false;
        while( t < 1 )
        {
            nameOpponent.tmPro.color = Color.Lerp( nameColor, nameTextGray, t );
            boat.tmPro.color = Color.Lerp( boatColor, boatTextGray, t );
            number.tmPro.color = Color.Lerp( numberColor, nameTextGray, t );
            underlay.material.color = Color.Lerp( underlayColor, grayColor, t );
            SetGaryToInfoGroup( t );
            if( t >= unlockAnimStart && !startUnlockAnim )
            {
                startUnlockAnim = true;
                if( !last ) // Do not unlock on last one, will be unlocked on next boat change
                {
                    nextOpponent.StartUnlockAnimation();
                }
            }
            t += Time.deltaTime * dotShowTime;
            yield return null;
        }
        // The last card instead plays ChangeOpponents and waits for its clip length before
        // unlocking the next card, and tier 5 skips this.
        if( last && Race.current.raceData.Tier != 5 )
        {
            ChangeOpponents.Play();
            yield return new WaitForSeconds( ChangeOpponents.clip.length );
            nextOpponent.StartUnlockAnimation();
        }
    }

    /// <summary>
    /// Unlike AnimGreenDot, there is no final set to full size, so the scale ends at the last
    /// frame's curve value.
    /// </summary>
    private IEnumerator AnimHole( GameObject hole )
    {
        Vector3 holeSize = hole.transform.localScale;
        float t = 0;
        while( t < 1 )
        {
            float holeVal = grayAnim.Evaluate( t );
            hole.transform.localScale = Vector3.Lerp( Vector3.zero, holeSize, holeVal );
            t += Time.deltaTime / animSpeed;
            yield return null;
        }
    }

    public IEnumerator UnlockAnim()
    {
        Animation anim = lockGroup.GetComponent<Animation>();
        // With animSpeed 1, the clip plays at half speed. The division changes the state's stored
        // speed, so every further call slows it again. The wait below uses the clip length at
        // normal speed.
        anim[ "UnlockAnimation" ].speed /= ( animSpeed * 2 );
        anim.Play();
        yield return new WaitForSeconds( anim.clip.length / 2 );
        lockGroup.SetActive( false );
        infoGroup.SetActive( true );
        for( int i = 0; i < holes.Length; i++ )
        {
            holes[i].SetActive( false );
        }
        for( int i = 0; i < holes.Length; i++ ) // Show holes one by one
        {
            holes[i].SetActive( true );
            StartCoroutine( AnimHole( holes[i] ) );
            yield return new WaitForSeconds( timeBetwenShoweHoles );
        }
        yield return null;
    }

    public void StartUnlockAnimation()
    {
        StartCoroutine( UnlockAnim() );
    }

    /// <summary>
    /// Each call lights only the first inactive dot. defeated is true only when that dot is the
    /// final slot, which makes AnimGreenDot go on into DefeatedAnim; with 3 dots and 2 lit, index 2
    /// plays with defeated true.
    /// </summary>
    public void WinAnim()
    {
        if( currentBossData == bossId )
        {
            bool dotPlayed = false;
            bool defeated = false;
            for( int i = 0; i < dots.Length; i++ )
            {
                if( i == dots.Length - 1 )
                {
                    defeated = true;
                }
                if( !dots[i].activeSelf && !dotPlayed )
                {
                    dotPlayed = true;
                    dots[i].SetActive( true );
                    StartCoroutine( AnimGreenDot( dots[i], holes[i], defeated ) );
                }
            }
        }
    }

    /// <summary>
    /// The dot at that slot stays inactive, so the next win or loss targets the same slot.
    /// </summary>
    public void LooseAnim()
    {
        if( currentBossData == bossId )
        {
            bool xPlayed = false;
            for( int i = 0; i < dots.Length; i++ )
            {
                if( !dots[i].activeSelf && !xPlayed )
                {
                    xPlayed = true;
                    crosses[i].SetActive( true );
                    StartCoroutine( AnimGreenDot( crosses[i], holes[i], false ) );
                }
            }
        }
    }

    /// <summary>
    /// Scales and colors stay wherever they were. An unlock already started on nextOpponent runs on
    /// that card and keeps going.
    /// </summary>
    public void AnimationSkip()
    {
        StopAllCoroutines();
    }
}
