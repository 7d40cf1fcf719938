/*
 * Turns Unity's application pause, focus and quit callbacks into static events that any code can
 * subscribe to without holding a reference. Create spawns the single component on the object from
 * PersistentAnchor.Get(), and returns early once an instance exists. Until Create has run, none of
 * the events fire. Pause and focus notifications are dropped while Global.PauseEventSuppressed()
 * is true, but quit is raised regardless.
 */
using System;
using UnityEngine;
using Fabric;

public class AppStateEventDispatcher : MonoBehaviour
{
    private static AppStateEventDispatcher instance;

    public static event Action WillPause;
    public static event Action WillResume;

    public static event Action WillLoseFocus;
    public static event Action WillRegainFocus;

    public static event Action WillQuit;

    public static void Create()
    {
        if (instance)
        {
            return;
        }

        instance = CreationHelper.SpawnScriptInstance<AppStateEventDispatcher>(PersistentAnchor.Get());            
    }

    #region Unity Events
    private void OnApplicationPause(bool paused)
    {
        // The pause side and the resume side are both skipped here, so a subscriber can see a
        // pause without the matching resume.
        if (Global.PauseEventSuppressed())
        {
            return;
        }

        if (paused)
        {
            if (WillPause != null)
            {
                WillPause();
            }                     
        }
        else
        {
            if (WillResume != null)
            {
                WillResume();
            }   
        }
    }

    private void OnApplicationFocus(bool regainedFocus)
    {   
        if (Global.PauseEventSuppressed())
        {
            return;
        }

        if (regainedFocus)
        {
            if (WillRegainFocus != null)
            {
                WillRegainFocus();
            }
        }
        else
        {
            if (WillLoseFocus != null)
            {
                WillLoseFocus();
            }
        }
    }

    private void OnApplicationQuit()
    {
        if (WillQuit != null)
        {
            WillQuit();
        }
    }
    #endregion Unity Events

    private string GetTag()
    {
        return "[AppStateDispatcher] ";
    }
}
