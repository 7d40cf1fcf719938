/*
 * Switches a set of scene lights and lens flares on or off together; Awake takes the initial state
 * from the first light, and FindEverything fills both arrays from the scene.
 */
using UnityEngine;
using System.Collections.Generic;
public class RaceFlares : MonoBehaviour {
    public Light[] lights;
    public LensFlare[] lensFlares;
    public bool on;

    void Awake() {
        if (lights.Length > 0) {
            on = lights[0].enabled;
        } else {
            on = false;
        }
    }

    public void ToggleEverything(bool on) {
        foreach (Light l in lights) {
            l.enabled = on;
        }
        foreach (LensFlare l in lensFlares) {
            l.enabled = on;
        }
        this.on = on;
    }

    public void FindEverything() {
        lights = FindObjectsOfType<Light>();
        List<Light> list = new List<Light>(lights);
        // Only lights that have a flare, are enabled and sit on an active object are kept.
        list.RemoveAll( 
            delegate(Light l) 
            { return l.flare == null || !l.enabled || !l.gameObject.activeSelf; }
        );
        lights = list.ToArray();
        lensFlares = FindObjectsOfType<LensFlare>();
    }
}
