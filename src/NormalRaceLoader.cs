/*
 * Fills the normal race loading screen with name, description, race info and a random hint, and
 * cycles dots on the loading text. Only in the tutorial does it create the voice object and pick a
 * clip by tutorial step, then start it once the inherited progress passes a threshold.
 */
using UnityEngine;
using System.Collections;
using TMPro;

public class NormalRaceLoader : RaceLoader {

    public TMPStringLabel raceNameDisplay;
    public StringLabel descriptionDisplay;
    public RaceInfoDisplayGroup infoDisplayGroup;
    
    public StringLabel tipDisplay;
	private const int HintCount = 37;

	public TMPStringLabel loadtext;
    public GameObject lector;
    private LectorScript lectorInstance;

    /// <summary>
    /// Hint ids 14 and 16 are left out, so neither is ever shown.
    /// </summary>
    readonly int[] enabledHints = {
        1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 15, 17, 18, 19, 20, 21, 22, 23, 24, 25, 26, 27, 28, 29, 30, 31, 32, 33, 34, 35, 36, 37
    };

    void Awake()
    {
        // Reads Race.current directly, so a race must be set before this screen loads.
        RaceData raceData = Race.current.raceData;
        raceNameDisplay.RefreshWithId(raceData.NameId);
        descriptionDisplay.RefreshWithId(raceData.DescriptionId);
        infoDisplayGroup.SetInfo(raceData, Race.current.isPlayerBoosted);
    }
	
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

	private IEnumerator WaitForLector(){
		float start = 0;
		// lectorInstance is created in PlayLector, which only starts this coroutine after creating
		// it.
		float clipLength = lectorInstance.GetSoundLength();
        if(clipLength > 11){
			start = 0.4f;
		}
		else{
			start = 0.7f;
		}
		
		while(progress < start){yield return null;}
		
		lectorInstance.Play();

	}

	protected override void PlayLector()
    {
        if (Race.current.raceData.Variant == RaceVariant.Tutorial)
        {
			GameObject tmp = Instantiate(lector);
            lectorInstance = tmp.GetComponent<LectorScript>();
			
			// The solo-race step uses clip 1; every other tutorial step uses clip 2.
			if(TutorialManager.Instance.Step == TutorialStep.SoloRace){
				lectorInstance.SetClip(1);
			}
			else{
				lectorInstance.SetClip(2);
			}

            StartCoroutine("WaitForLector");
        }
    }

	public override void Setup()
    {
        base.Setup();

        // Builds an id such as "hint_23" from one of the allowed hint numbers.
        tipDisplay.RefreshWithId("hint_" + enabledHints.GetRandom());
		StartCoroutine("LoadAnimation");
    }
	
	public override void GameLoaded()
	{
		// Hides the loader rather than calling the base GameLoaded.
		Hide();
	}
}
