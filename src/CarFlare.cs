/*
 * Fades a flare's material in when nothing blocks the line to the current game camera, and out
 * when something does. A coroutine raycasts after every physics step and sets a target alpha and
 * fade speed when visibility changes. LateUpdate eases the material's alpha toward that target
 * each frame.
 */
using UnityEngine;
using System.Collections;

public class CarFlare : MonoBehaviour {
    private Transform tf;
    private Renderer r;
    private Material mat;
    private Color currColor;

    private int frame = 0;
    public LayerMask layerMask;
    private int layerMaskInt;

    public int eachFrames;

    private bool isVisible = false;

    public bool loggingEnabled = false;

    private float targetAlpha = 1;
    private float fadeSpeed = 3;

    // methods
    private void Start() {
        tf = transform;
        r = GetComponent<Renderer>();
        // Renderer.material gives this flare its own material instance, so its alpha changes don't
        // touch other renderers.
        mat = r.material;

        currColor = mat.color;
        // Starts transparent, so a visible flare fades in.
        currColor.a = 0;

        layerMaskInt = (int)layerMask;

        this.StartCoroutine(Check());
    }

    private IEnumerator Check() {
        while (true) {
            yield return new WaitForFixedUpdate();
            frame += 1;
            bool changed = false;
            frame -= eachFrames;
            Camera cam = GameCamera.current;
            if (cam) {
                Vector3 pointFrom = tf.position;
                RaycastHit hit;
                // The ray runs from the flare toward the camera for up to 40 units; a hit on
                // layerMask means the flare is blocked.
                bool isBlocked = Physics.Raycast(pointFrom, cam.transform.position - pointFrom, out hit, 40, layerMaskInt);
                if (isVisible != !isBlocked) {
                    changed = true;
                    isVisible = !isBlocked;
                }
            }
            if (changed) {
                this.targetAlpha = isVisible ? 1 : 0;
                // Fades out twice as fast as it fades in.
                this.fadeSpeed = isVisible ? 15 : 30;
            }
        }
    }

    private void LateUpdate() {
        // A frame-rate-scaled lerp, so alpha approaches the target without landing on it exactly.
        currColor.a = Mathf.Lerp(currColor.a, this.targetAlpha, Time.deltaTime * this.fadeSpeed);
        mat.color = currColor;
    }
}
