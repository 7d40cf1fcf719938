using UnityEngine;

/// <summary>
/// Shakes its transform by smooth noise scaled per axis by the two ranges, which the Shake
/// scripts and AnimatronShake write every frame. Zero ranges (the default) leave it still. The
/// offset of the previous frame is taken off first, so the shake never drifts.
/// </summary>
public class ShakeCam : MonoBehaviour
{
    public Vector3 positionShakeRange;
    public Vector3 rotationShakeRange;
    public float speed = 20f;

    private Vector3 positionOffset;
    private Vector3 rotationOffset;

    void LateUpdate()
    {
        Vector3 noise = SmoothRandom.GetVector3(speed);
        Apply(new Vector3(noise.x * positionShakeRange.x, noise.y * positionShakeRange.y, noise.z * positionShakeRange.z),
            new Vector3(noise.y * rotationShakeRange.x, noise.z * rotationShakeRange.y, noise.x * rotationShakeRange.z));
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
