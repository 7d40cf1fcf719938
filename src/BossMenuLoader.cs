/*
 * Runs the boss-season result screen: Awake fills the scene from the boss race just finished, and
 * Start waits one second before playing win or loss effects. Setup reads Race.current, or falls
 * back to a tier 1 boss race when it is null, then sets the opponent slots, boss portrait, emblem,
 * season label and checkbox progress. Animate then plays win or loss effects on the opponent
 * slots, and on a win it also animates the checkboxes. On a season's last step it also fills the
 * next tier's opponents. The continue button stays hidden until the shine tween finishes after a
 * win; after a loss it is shown at once.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using TMPro;

public class BossMenuLoader : MonoBehaviour {
    bool animStarted = false;
    public Transform bossPicGroup;
    public SpriteRenderer bossPic;
    public SpriteRenderer bossNamePic;
    public CheckboxGroup checkboxGroup;
    public SpriteRenderer nextBossPic;
    public GameObject tierPic;
    public GameObject tierPic2;
    public GameObject continueButton;
    public Transform textGroup;
    public GameObject textBubble;
    private Vector3 textBackgroundInitialScale;
    private BossRaceGroup currentRaceGroup;
    private BossRaceData currentRaceData;
    private BossCompletion bossCompletion;
    private bool hasPlayerWon;
    private bool hasBossChangeAnim;
    private bool bossChangeAnimPlayed;

    public AnimationCurve nextBossEase;
    public ImprovedAudioSource woosh1;
    public ImprovedAudioSource woosh2;
    public ImprovedAudioSource grat;

    public OponentLoader[] opponents;
    public OponentLoader[] nextTierOpponents;
    public SpriteRenderer emblemSprite;
    public SpriteRenderer nextEmblemSprite;
    public TextMeshPro seasonText;
    public TextMeshPro nextSeasonText;
    
	// Use this for initialization
	void Awake () {
		Global.Init();

        Setup();
	}
	
	/// <summary>
	/// Runs after every Awake, so Setup has already filled the fields that the delayed Animate
	/// reads.
	/// </summary>
	void Start(){
		Global.LateInit();
		RefreshTextContinueBackground();
        StartCoroutine(AnimCoroutine());
		Application.targetFrameRate = 60;
		StringManager.RefreshCurrentFont();
    }


    void Setup()
    {
		BossEmblem.Instance.fromBossRace = true;
        // With no race in progress, tier 1's group is forced to step 1 and the screen is shown as
        // a win, so it can still play its animations.
        if (Race.current == null)
        {
            int reveredTier = 1;
            RaceManager.Instance.GetTierData(reveredTier).bossRaceGroup.CurrentTotalStep = reveredTier;
            currentRaceData = RaceManager.Instance.GetTierData(reveredTier).bossRaceGroup.GetCurrentRace();
            hasPlayerWon = true;
        }
        else
        {
            currentRaceData = Race.current.raceData as BossRaceData;
            hasPlayerWon = Race.current.HasPlayerWon();
        }

        BossRaceGroup bossRaceGroup = RaceManager.Instance.GetTierData(currentRaceData.Tier).bossRaceGroup;
        BossCompletion currentBossCompletion = bossRaceGroup.GetCurrentBossCompletion();

        // The four slots take every second race of the group (indexes 0, 2, 4, 6), so the group
        // needs at least seven races.
        opponents[0].Init(bossRaceGroup.races[0], bossRaceGroup.CurrentBoss, currentBossCompletion);
        opponents[1].Init(bossRaceGroup.races[2], bossRaceGroup.CurrentBoss, currentBossCompletion);
        opponents[2].Init(bossRaceGroup.races[4], bossRaceGroup.CurrentBoss, currentBossCompletion);
        opponents[3].Init(bossRaceGroup.races[6], bossRaceGroup.CurrentBoss, currentBossCompletion);

        currentRaceGroup = RaceManager.Instance.GetTierData(currentRaceData.Tier).bossRaceGroup;
        bossPic.sprite = MenuSprites.GetBigCharacterSprite(currentRaceGroup.MapPicId);
        bossNamePic.sprite = MenuSprites.GetCharacterNameSprite(currentRaceGroup.MapPicId);

        // Emblems are indexed from zero while tiers start at 1, so tier 3 uses emblemSprites[2].
        emblemSprite.sprite = MenuSprites.Instance.emblemSprites[currentRaceData.Tier - 1];
        // The "0" is literal text, so tier 3 gives "SEASON 03" and a tier of 10 would give "SEASON
        // 010".
        seasonText.text = string.Format("SEASON 0{0}", currentRaceData.Tier);

        BossCompletion bossCompletion = currentRaceGroup.GetCurrentBossCompletion();
        checkboxGroup.Set(bossCompletion.totalSteps, bossCompletion.currentStep);

        // True on the last boss, or on the final step: with totalSteps 3 that is currentStep 2.
        hasBossChangeAnim = bossCompletion.isLast || bossCompletion.currentStep == bossCompletion.totalSteps - 1;
    }

    /// <summary>
    /// The one-second wait gives the scene time to appear before the result animation starts.
    /// </summary>
    IEnumerator AnimCoroutine()
    {
        yield return new WaitForSeconds(1);
        Animate();
    }

    void Animate()
    {
        animStarted = true;

        if (hasPlayerWon)
        {
            for(int i = 0; i < opponents.Length; ++i){
                opponents[i].WinAnim();
            }

             int currentTotalStep = RaceManager.Instance.GetTierData(currentRaceData.Tier).bossRaceGroup.CurrentTotalStep;
            int maxTotalStep = RaceManager.Instance.GetTierData(currentRaceData.Tier).bossRaceGroup.MaxStep;
            // Only when the step just won is the group's last one (MaxStep 7 and step 6, for
            // example) and the tier is not 5 is the next season prepared. Its first opponent is
            // shown locked.
            if(currentTotalStep == maxTotalStep - 1 && currentRaceData.Tier != 5){
                BossRaceGroup nextTier = RaceManager.Instance.GetTierData(currentRaceData.Tier + 1).bossRaceGroup;
                BossCompletion nextTierCurrentCompletion = nextTier.GetCurrentBossCompletion();

                nextTierOpponents[0].Init(nextTier.races[0], nextTier.CurrentBoss, nextTierCurrentCompletion);
                nextTierOpponents[1].Init(nextTier.races[2], nextTier.CurrentBoss, nextTierCurrentCompletion);
                nextTierOpponents[2].Init(nextTier.races[4], nextTier.CurrentBoss, nextTierCurrentCompletion);
                nextTierOpponents[3].Init(nextTier.races[6], nextTier.CurrentBoss, nextTierCurrentCompletion);

                nextTierOpponents[0].infoGroup.SetActive(false);
                nextTierOpponents[0].lockGroup.SetActive(true);

                // Indexing with the current tier, not tier - 1, picks the next tier's emblem: tier
                // 2 uses emblemSprites[2].
                nextEmblemSprite.sprite = MenuSprites.Instance.emblemSprites[currentRaceData.Tier];
                nextSeasonText.text = string.Format("SEASON 0{0}", (currentRaceData.Tier + 1).ToString());
            }
            
            
            // Continue stays hidden for the win sequence. It returns when the shine tween, fading
            // _Progress from 1 to 0 over 0.3 s after a 1.2 s delay, finishes about 1.5 s in.
            DisableContinue();
            checkboxGroup.AnimateForNext(1);
            DOTween.To(AnimBossPicShine, 1, 0, 0.3f).SetDelay(1.2f).OnComplete(EnableContinue);
            this.Invoke(PlayGrat, 1);
        }
        else
        {
            
            for(int i = 0; i < opponents.Length; ++i){
                opponents[i].LooseAnim();
            }

            EnableContinue();
        }
    }

    /// <summary>
    /// Moves the current portrait group 700 units up over 0.25 s. The next boss then fades in from
    /// alpha 0 and shrinks from three times its scale to the current portrait's scale. The shine
    /// ends 0.9 s in and shows continue again.
    /// </summary>
    void AnimNewBossEntry()
    {
        bossPicGroup.DOLocalMoveY(700, 0.25f).SetRelative().SetEase(Ease.InCubic);
        nextBossPic.gameObject.SetActive(true);
        // Reads the entry after CurrentBoss, so bossPicIds must have a further entry for the next
        // boss.
        nextBossPic.sprite = MenuSprites.GetBigCharacterSprite(currentRaceGroup.bossPicIds[currentRaceGroup.CurrentBoss + 1]);
        nextBossPic.SetSpriteAlpha(0);
        nextBossPic.transform.localScale *= 3;
        nextBossPic.transform.DOScale(bossPic.transform.localScale, 0.3f).SetEase(nextBossEase).SetDelay(0.2f);
        DOTween.To(AnimNextBossAlpha, 0, 1, 0.5f).SetDelay(0.2f);
        DOTween.To(AnimNextBossPicShine, 1, 0, 0.5f).SetDelay(0.4f).OnComplete(EnableContinue);
        Invoke("PlayWoosh1", 0.2f);
    }

    void AnimBossPicShine(float progress)
    {
        bossPic.material.SetFloat("_Progress", progress);
    }

    void AnimBossPicColor(float progress)
    {
        // Fades the portrait from white toward mid grey: progress 0.5 gives a grey level of 0.75.
        bossPic.color = Color.Lerp(Color.white, new Color(0.5f, 0.5f, 0.5f), progress);
    }

    void AnimNextBossAlpha(float progress)
    {
        nextBossPic.SetSpriteAlpha(progress);
    }

    void AnimNextBossPicShine(float progress)
    {
        nextBossPic.material.SetFloat("_Progress", progress);
    }

    void SwapTextToNew()
    {
        // Shows the next boss's name, taken from the same bossPicIds entry as the incoming
        // portrait.
        bossNamePic.sprite = MenuSprites.GetCharacterNameSprite(currentRaceGroup.bossPicIds[currentRaceGroup.CurrentBoss + 1]);
        RefreshTextContinueBackground();
    }
    
    void RefreshTextContinueBackground()
    {
    }
    
	void SetTextContinueBackground(int lines)
    {
        Vector3 localScale = textBackgroundInitialScale;
        // The width grows with line count: 4 lines scale x by 4/8 + 0.3 = 0.8.
        localScale.x *= (lines / 8f + 0.3f);
    }

    void PlayWoosh1()
    {
        woosh1.Play();
    }

    void PlayWoosh2()
    {
        woosh2.Play();
    }

    void PlayGrat()
    {
        grat.Play();
    }

    void EnableContinue()
    {
        ToggleContinue(true);
    }

    void DisableContinue()
    {
        ToggleContinue(false);
    }

    void ToggleContinue(bool active)
    {
        continueButton.SetActive(active);
    }

    void ContinueAction()
    {
        // Loads the scene named "Menu" by name, so that scene must be in the build.
        Application.LoadLevel("Menu");
    }

    string GetTag()
    {
        return "[BossMenuLoader] ";
    }

}
