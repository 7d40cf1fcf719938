using UnityEngine;

/// <summary>
/// Render queue.
/// Attach to a renderer/particle sytem you want to change the renderQueue on at runtime.
/// </summary>
public class RenderQueue : MonoBehaviour {
    /// <summary>
    /// Unity's Transparent queue is 3000, so 3002 draws after default transparent objects.
    /// </summary>
    public int queue = 3002;
    void OnEnable() {
        // Accessing material makes a per-renderer copy, so the shared material stays unchanged.
        // This is reapplied on every enable.
        GetComponent<Renderer>().material.renderQueue = queue;
    }
}
