/*
 * Drives a CircularColoredBar through a four-step cycle while spinning it. time grows by speed per
 * second and wraps after 4: the left segment fills during the first unit, the middle during the
 * second, the right during the third, and the left drains during the fourth. Each fill is passed
 * to the bar inverted.
 */
using UnityEngine;

[RequireComponent (typeof(CircularColoredBar))]
public class CircularColoredBarSpinner : MonoBehaviour {

    public float speed = 1f;

    private CircularColoredBar coloredBar;

    private float time = 0f;

	// Use this for initialization
	void Awake () {
        coloredBar = GetComponent<CircularColoredBar>();
    }
	
	// Update is called once per frame
	void Update () {
        time += Time.deltaTime * speed;
        // Rotation is 60 × speed degrees per second, so speed 1 gives a turn every 6 seconds.
        transform.Rotate(0f, 0f, speed * Time.deltaTime * 60f);

        float leftTime = 0f;
        float middleTime = 0f;
        float rightTime = 0f;

		if (time >= 0f && time < 1f) {
            leftTime = time;
        }
        else if (time >= 1f && time < 2f) {
            leftTime = 1f;
            middleTime = time - 1f;
        }
        else if (time >= 2f && time < 3f) {
            leftTime = 1f;
            middleTime = 1f;
            rightTime = time - 2f;
        }
        else if (time >= 3f && time < 4f) {
            // In this phase the middle and right values stay 0, so both segments show as empty at
            // once while the left one drains.
            leftTime = 1f - (time - 3f);
        }
        else {
            // Past 4 the cycle restarts; this frame sends all fills as 0.
            time = 0f;
        }

        // At time 1.5 this sends (0, 0, 0.5, 1): left full, middle half, right empty.
        coloredBar.Set(0f, 1f - leftTime, 1f - middleTime, 1f - rightTime);
    }
}
