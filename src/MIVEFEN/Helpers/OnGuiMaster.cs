/*
 * Draws a "nitro" GUI button; each click raises the static onNitroEvent, which does nothing when
 * there are no subscribers.
 */
using System;
using MIVEFEN.Helpers;
using UnityEngine;

namespace MIVEFEN.Helpers
{
    public class OnGuiMaster : MonoBehaviour
    {
        public static event Action onNitroEvent; 
        
        private void OnGUI()
        {
            if (GUILayout.Button("nitro"))
            {
                onNitroEvent?.Invoke();
            }
        }
    }
}
