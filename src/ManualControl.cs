/*
 * Turns key presses into a speed value each frame, and moves this object along world z by that
 * speed on each physics step.
 */
using UnityEngine;

public class ManualControl : MonoBehaviour
{
    public KeyCode forward;
    public KeyCode back;

    public AnimationCurve accelerationCurve;
    public AnimationCurve decelerationCurve;

    public GameObject vessel;


    public float speed;
    public float maxSpeed = 100;
    [Range(0, 1)]
    public float multiplier = 1;
    // Update is called once per frame
    void Update()
    {
        if (Input.GetKey(forward))
        {
            // The acceleration curve is sampled at the fraction of maxSpeed already reached.
            speed += accelerationCurve.Evaluate(speed / maxSpeed) * multiplier;
        }
        else if (Input.GetKey(back))
        {

            speed -= accelerationCurve.Evaluate((1 - speed) / maxSpeed) * multiplier;
        }
        else
        {
            // With no key held, speed eases at half rate toward the deceleration curve's value at
            // 0, and is set to 0 only when it equals that value exactly.
            if (speed > decelerationCurve.Evaluate(0 / maxSpeed))
            {
                speed -= decelerationCurve.Evaluate(speed / maxSpeed) * multiplier / 2;
            }
            else if (speed < decelerationCurve.Evaluate(0 / maxSpeed))
            {
                speed += decelerationCurve.Evaluate(speed / maxSpeed) * multiplier / 2;
            }
            else
            {
                speed = 0;
            }
        }





    }

    void FixedUpdate()
    {
        if (Mathf.Abs(speed) > 0.001f)
        {
            Vector3 vec = transform.position;
            // Example: speed 20 with fixedDeltaTime 0.02 adds 1 unit to z; MoveTowards then limits
            // the step to maxSpeed units.
            vec.z += (speed / 1000) / Time.fixedDeltaTime;

            transform.position = Vector3.MoveTowards(transform.position, vec, maxSpeed);
        }
    }



}
