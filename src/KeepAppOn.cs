/*
 * Calls acquire and release on an Android Java plugin class that belongs to a wake lock. Init
 * spawns the component on the persistent anchor. Awake keeps it across scene loads and acquires at
 * once. Pausing releases and resuming acquires again, unless Global.PauseEventSuppressed returns
 * true.
 */
using UnityEngine;

public class KeepAppOn : MonoBehaviour
{
    private AndroidJavaClass keepOn;
    public static KeepAppOn instance;

    #region init
    public static void Init()
    {
        instance = CreationHelper.SpawnScriptInstance<KeepAppOn>(PersistentAnchor.Get());
        instance.name = "KeepAppOn";        
    }

    private void Awake()
    {
        DontDestroyOnLoad(gameObject);        
        keepOn = new AndroidJavaClass("com.tb.keepappon.KeepAppOnUnity");
        Acquire();
    }
    #endregion

    #region wakeLock
    private void Acquire()
    {
        keepOn.CallStatic("acquire");
    }

    private void Release()
    {
        keepOn.CallStatic("release");
    }

    private void OnApplicationPause(bool pauseStatus)
    {
        // When the event is suppressed, neither call is made, so the plugin keeps whatever state
        // it had.
        if (Global.PauseEventSuppressed())
            return;

        if (pauseStatus == true)        
            Release();        
        else        
            Acquire();        
    }
    #endregion   
}
