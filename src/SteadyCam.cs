using UnityEngine;

/// <summary>
/// Hand-held camera motion: while enabled, sways its transform by smooth noise within the ranges
/// the scene gives it. Disabling it puts the transform back where the motion found it.
/// </summary>
public class SteadyCam : ShakeCam
{
}
