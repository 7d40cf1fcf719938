/*
 * Samples one shared FractalNoise object, created on first use, at a coordinate that advances with
 * game time scaled by speed. GetVector3 samples each axis with a different second argument at the
 * same time coordinate.
 */
using UnityEngine;

public class SmoothRandom
{
    private static FractalNoise s_Noise;

    public static Vector3 GetVector3( float speed )
    {
        float t = Time.time * 0.01f * speed;
        return new Vector3( SmoothRandom.Get().HybridMultifractal( t, 15.73f, 0f ), SmoothRandom.Get().HybridMultifractal( t, 63.94f, 0f ), SmoothRandom.Get().HybridMultifractal( t, 0.2f, 0f ) );
    }

    public static float Get( float speed )
    {
        float t = Time.time * 0.01f * speed;
        return SmoothRandom.Get().HybridMultifractal( t * 0.01f, 15.7f, 0.65f );
    }

    private static FractalNoise Get()
    {
        if ( SmoothRandom.s_Noise == null )
        {
            SmoothRandom.s_Noise = new FractalNoise( 1.27f, 2.04f, 8.36f );
        }
        return SmoothRandom.s_Noise;
    }
}
