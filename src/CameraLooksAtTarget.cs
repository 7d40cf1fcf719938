using UnityEngine;

/// <summary>
/// Snaps to face the target every frame with no smoothing; target must be assigned.
/// </summary>
public class CameraLooksAtTarget : MonoBehaviour
{
    public GameObject target;

    // Update is called once per frame
    void Update()
    {
        Vector3 relativePos = target.transform.position - transform.position;
        // the second argument, upwards, defaults to Vector3.up
        if (relativePos != Vector3.zero)
        {
            // Skipped for a zero offset, where LookRotation has no direction to use.
            Quaternion rotation = Quaternion.LookRotation(target.transform.position - transform.position);
            transform.rotation = rotation;
        }
    }
}
