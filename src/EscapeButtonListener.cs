using System;
using MIVEFEN.ExtendedInput;
using UnityEngine;

/// <summary>
/// Raises EscapeEvent when the game's Back key (Escape, Android back, the pad's Back button) goes down. One listener lives on the
/// persistent anchor.
/// </summary>
public class EscapeButtonListener : MonoBehaviour
{
    private static EscapeButtonListener instance;

    public static event Action EscapeEvent;

    public static void Create()
    {
        if (instance == null)
        {
            instance = CreationHelper.SpawnScriptInstance<EscapeButtonListener>(PersistentAnchor.Get());
        }
    }

    void Update()
    {
        if (GameInput.IsKeyDown(GameKey.Back) && EscapeEvent != null)
        {
            EscapeEvent();
        }
    }
}
