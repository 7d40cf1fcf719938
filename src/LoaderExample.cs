using UnityEngine;

using MIVEFEN.MoPubLib;

/// <summary>
/// Load on entry test.
/// </summary>
public class LoaderExample : LoaderBase<LoaderExample>
{
  //What log tag will you use?
  private static string LogTag
  {
    get { return "[Loader]"; }
  }   
  
  private int timeLeft;

  /// <summary>
  /// Seconds allowed for the entry ad to load.
  /// </summary>
  private float adLoadTimeout = 20f;

  private bool autoShowEntryInterstitial = true;

	//Unity awake event. 
	private void Awake()
	{
    //Disable screen dimming
    Screen.sleepTimeout = SleepTimeout.NeverSleep;
    
    //Do not destroy this gameObject during scene changes
		DontDestroyOnLoad(gameObject);
    
    //Initilize our AdManager (important!)
    AdManagerExample.Instance.Init();
    
    //Initialize our loader with the specified values
    SetEntryParameters(Autodestroy, adLoadTimeout, "MenuSceneExample", autoShowEntryInterstitial);
	}

  private void Start()
  {
    // Started by its name as a string, so the coroutine in the base class has to keep the name
    // StartLoading.
    StartCoroutine("StartLoading");
  }  

  /// <summary>
  /// Destroys the loader, which will eventually destroy the ads.
  /// </summary>
  public void Autodestroy()
  {
    Destroy(gameObject);
  }
}
