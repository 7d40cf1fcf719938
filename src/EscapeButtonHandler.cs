/*
 * Routes the Escape button to the most recently registered IEscapeBackable only. Items are not
 * removed when they handle a press, so each one must Deregister itself before the item beneath it
 * receives the next press. Init must run for any presses to arrive.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public static class EscapeButtonHandler
{
    public static List<IEscapeBackable> backStack = new List<IEscapeBackable>();
                
    public static void Init()
    {
        EscapeButtonListener.Create();
        // Each Init call adds another subscription, and each subscription calls EscapePressed once
        // per press.
        EscapeButtonListener.EscapeEvent += EscapePressed;
    }    
    
    private static void EscapePressed()
    {
        if (backStack.Count > 0)
        {
            var lastIndex = backStack.Count - 1;
            backStack[lastIndex].EscapeButtonAction();
        }
    }

    public static void Register(IEscapeBackable item)
    {
        backStack.Add(item);
    }

    public static void Deregister(IEscapeBackable item)
    {
        if (backStack.Contains(item))
        {
            backStack.Remove(item);
        }
    }

    public static void DebugPrint()
    {
    }

    public static void Clear()
    {
        backStack.Clear();
    }
}
