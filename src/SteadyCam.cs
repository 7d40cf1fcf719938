using UnityEngine;

/// <summary>
/// Hand-held camera motion: while enabled, sways its transform by smooth noise within the
/// ranges. Disabling it puts the transform back where the motion found it.
/// </summary>
public class SteadyCam : MonoBehaviour
{
    public Vector3 positionRange = new Vector3(0.05f, 0.05f, 0.05f);
    public Vector3 rotationRange = new Vector3(1f, 1f, 0.5f);
    public float speed = 5f;

    private Vector3 positionOffset;
    private Vector3 rotationOffset;

    void LateUpdate()
    {
        Vector3 noise = SmoothRandom.GetVector3(speed);
        Apply(new Vector3(noise.x * positionRange.x, noise.y * positionRange.y, noise.z * positionRange.z),
            new Vector3(noise.y * rotationRange.x, noise.z * rotationRange.y, noise.x * rotationRange.z));
    }

    void OnDisable()
    {
        Apply(Vector3.zero, Vector3.zero);
    }

    void Apply(Vector3 position, Vector3 rotation)
    {
        transform.localPosition += position - positionOffset;
        transform.localEulerAngles += rotation - rotationOffset;
        positionOffset = position;
        rotationOffset = rotation;
    }
}
