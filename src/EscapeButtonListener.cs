using System;
using UnityEngine;

/// <summary>
/// Raises EscapeEvent when the Escape key (Android back) goes down. One listener lives on the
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
        if (Input.GetKeyDown(KeyCode.Escape) && EscapeEvent != null)
        {
            EscapeEvent();
        }
    }
}
