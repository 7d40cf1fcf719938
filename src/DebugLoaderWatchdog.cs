/*
 * Survives scene loads until Kill destroys its game object; its frame hooks do nothing.
 */
using UnityEngine;

public class DebugLoaderWatchdog : MonoBehaviour 
{
	private int frameCount;
	private float time;

	void Awake () 
	{
		DontDestroyOnLoad(gameObject);
	}

	void Update()
	{
		
	}

    public void Kill()
    {
        Destroy(gameObject);
    }

    void OnDestroy()
    {

    }

	private string GetTag()
	{
		return "[LoaderWatchdog] ";
	}
}
