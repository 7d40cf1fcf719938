/*
 * Fills the loading screen before a boss race with race info, the four boss opponents, the season
 * emblem and the boss progress indicator. The race button stays hidden and the loading text cycles
 * its dots until GameLoaded shows the button. Voice playback starts in a coroutine that waits for
 * the inherited progress value to reach a threshold set by the clip's length.
 */
using UnityEngine;
using System.Collections;
using TMPro;

public class BossRaceLoader : RaceLoader {

    public GameObject tierPic;
    public RaceInfoDisplayGroup infoDisplayGroup;
    public GameObject raceButton;
    public TierBossProgressIndicator tierProgress;
    private Vector3 textBackgroundInitialScale;

    public OponentLoader[] opponents;
    public SpriteRenderer emblem;
    public TextMeshPro seasonText;

	public TMPStringLabel loadtext;
	public GameObject lector;
	private LectorScript lectorInstance;

	void Awake(){
	}

	/// <summary>
	/// Appends one, two, then three dots to the text captured at the start, every 0.5 s. It repeats
	/// for as long as the coroutine runs.
	/// </summary>
	private IEnumerator LoadAnimation(){
		loadtext.Refresh();
        string text = loadtext.display.tmPro.text;
        while(true){
            loadtext.SetText(string.Format("{0}.", text));
			yield return new WaitForSeconds(0.5f);
			loadtext.SetText(string.Format("{0}..", text));
			yield return new WaitForSeconds(0.5f);
			loadtext.SetText(string.Format("{0}...", text));
			yield return new WaitForSeconds(0.5f);
        }
	}
    public override void Setup()
    {
        base.Setup();
        BossRaceData raceData = Race.current.raceData as BossRaceData;
        RefreshTextContinueBackground();
        infoDisplayGroup.SetInfo(raceData, Race.current.isPlayerBoosted);

        BossRaceGroup bossRaceGroup = RaceManager.Instance.GetTierData(raceData.Tier).bossRaceGroup;
        BossCompletion currentBossCompletion = bossRaceGroup.GetCurrentBossCompletion();

        // As on the result screen, the slots use every second race (0, 2, 4, 6).
        opponents[0].Init(bossRaceGroup.races[0], bossRaceGroup.CurrentBoss, currentBossCompletion);
        opponents[1].Init(bossRaceGroup.races[2], bossRaceGroup.CurrentBoss, currentBossCompletion);
        opponents[2].Init(bossRaceGroup.races[4], bossRaceGroup.CurrentBoss, currentBossCompletion);
        opponents[3].Init(bossRaceGroup.races[6], bossRaceGroup.CurrentBoss, currentBossCompletion);

        emblem.sprite = MenuSprites.Instance.emblemSprites[raceData.Tier - 1];
        seasonText.text = string.Format("SEASON 0{0}", raceData.Tier.ToString());

        // Hidden here and shown by GameLoaded, so the race can't be started before loading ends.
        raceButton.SetActive(false);

		tierProgress.Setup(bossRaceGroup.CurrentBoss, bossRaceGroup.bossPicIds);

		// Started by name, so renaming LoadAnimation breaks this call without a compile error.
		StartCoroutine("LoadAnimation");
    }

	private IEnumerator WaitForLector(){
		BossRaceData currentRaceData = Race.current.raceData as BossRaceData;
		BossRaceGroup bossRaceGroup = RaceManager.Instance.GetTierData(currentRaceData.Tier).bossRaceGroup;
        BossCompletion bossCompletion = bossRaceGroup.GetCurrentBossCompletion();

		GameObject tmp = Instantiate(lector);
        lectorInstance = tmp.GetComponent<LectorScript>();
		
		// Boss index and completion step are passed 1-based, so the first step of the first boss
		// is (tier, 1, 1).
		lectorInstance.SetClip(currentRaceData.Tier, bossRaceGroup.CurrentBoss + 1, bossCompletion.currentStep + 1);

		float start = 0;
		float clipLength = lectorInstance.GetSoundLength();
        // Clips longer than 11 s start once progress reaches 0.4 rather than 0.7, leaving them
        // more of the loading time to play.
        if(clipLength > 11){
			start = 0.4f;
		}
		else{
			start = 0.7f;
		}

		// Polls every frame until the inherited progress value reaches the threshold.
		while(progress < start){yield return null;}
		
		lectorInstance.Play();
	}

	protected override void PlayLector()
    {
        // Starts WaitForLector by its string name, like LoadAnimation.
        StartCoroutine("WaitForLector");
    }

    void RefreshTextContinueBackground()
    {
    }

	void SetTextContinueBackground(int lines)
    {
        Vector3 localScale = textBackgroundInitialScale;
        localScale.x *= (lines / 6f + 0.3f);
    }
	
	/// <summary>
	/// Runs the base handling first, then swaps the loading text for the race button.
	/// </summary>
	public override void GameLoaded()
	{
		base.GameLoaded();
        raceButton.SetActive(true);
		loadtext.gameObject.SetActive(false);
	}

}
