/*
 * Keeps the first instance alive across scene loads; any later copy destroys its own game object
 * in Awake.
 */
using UnityEngine;



public class DebugLangButtons : MonoBehaviour {

    public static DebugLangButtons instance;
    public static bool show = true;

    void Awake()
    {
        if (instance)
        {
            Destroy(gameObject);
        }
        else
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
    }
}
