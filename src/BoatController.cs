/*
 * Tilts the boat toward a pitch and roll derived from its current acceleration, easing the
 * rotation each frame. Run, called from VesselController.Update, tracks how long acceleration has
 * lasted before CalculateAngle uses that time.
 */
using UnityEngine;

public class BoatController : VesselController
{   
    private void CalculateAngle()
    {
        if (model)
        {
            acceleration = model.GetAccelerationFactor(model.GearNum);
        }

        // Gives pitch in degrees times 100. With mass 390 (set in VesselController.Start) and
        // acceleration 0.5, asin(0.00128) is about 0.0735°, giving about 7.3. Acceleration 1 gives
        // about 14.7, which the next check caps at 10.
        float targetAngleX = (57.29578f * Mathf.Asin(acceleration / rigidbody.mass)) * 100;

        if (targetAngleX > 10)
        {
            targetAngleX = 10;

            //vibration
            if (timeFromStart > 2)
            {
                targetAngleX = 4 + 4 * Mathf.Sin(Time.time * 8f);
            }
        }

        float zAngle = 0;

        if (acceleration > 0)
        {
            //acceleration
            zAngle = 25 * Mathf.Sin(Time.time * 8f) + 10 * Mathf.Cos(Time.time * 12f);
        }

        // Moving 2% toward the target each frame smooths the tilt, while yaw is carried over
        // unchanged.
        transform.rotation = Quaternion.Slerp(this.transform.rotation, Quaternion.Euler(-targetAngleX, this.transform.rotation.eulerAngles.y, zAngle), 0.02f);
    }

    protected override void Run()
    {
        if (acceleration > 0)
        {
            timeFromStart += Time.deltaTime;
        }
        else
        {
            timeFromStart = 0;
        }

        CalculateAngle();     
    }
}
