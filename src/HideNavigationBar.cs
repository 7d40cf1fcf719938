/*
 * Keeps the Android navigation bar hidden by calling static methods of a Java plugin class. Init
 * spawns one instance on the persistent anchor and stores it in the static field. Start keeps that
 * object across scene loads and hides the bar at once. The bar is hidden again when the app
 * resumes from pause or loses focus. GetDeviceApiLevel asks the same plugin class for the API
 * level.
 */
using UnityEngine;

public class HideNavigationBar : MonoBehaviour
{
    public static HideNavigationBar instance;
    private AndroidJavaClass androidClass;

    #region init
    public static void Init()
    {        
        instance = CreationHelper.SpawnScriptInstance<HideNavigationBar>(PersistentAnchor.Get());
        instance.name = "HideNavigationBar";
    }

    private void Start()
    {
        DontDestroyOnLoad(gameObject);
        Hide();
    }    
    #endregion

    #region hide
    public void Hide()
    {        
        // A new AndroidJavaClass is created on every call and replaces the stored one.
        androidClass = new AndroidJavaClass("com.tb.hidenavigationbar.UnityPlugin");
        androidClass.CallStatic("hideNavigationBar");        
    }

    private void OnApplicationPause(bool pauseStatus)
    {        
        if (pauseStatus == false)         
            Hide();        
    }


    private void OnApplicationFocus(bool focusStatus)
    {
        if (focusStatus == false)
            Hide();
    }


    public static int GetDeviceApiLevel()
    {
        if (instance != null)
        {
            // Creates the class here if Hide has not run yet, for example when this is called
            // before Start.
            if (instance.androidClass == null)
                instance.androidClass = new AndroidJavaClass("com.tb.hidenavigationbar.UnityPlugin");

            return instance.androidClass.CallStatic<int>("getDeviceApiLevel");
        }
        // Returns -1 when Init has not run, so callers can tell the level is unknown.
        return -1;
    }
    #endregion
}
