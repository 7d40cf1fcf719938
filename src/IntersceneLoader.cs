using UnityEngine;

public class IntersceneLoader : MonoBehaviour{
    // Use this for initialization
    void Start()
    {
        // Runs when this scene starts: frees assets nothing references any more, then forces a
        // collection.
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }
}
