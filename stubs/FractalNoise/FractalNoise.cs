// Stand-in for FractalNoise of Unity's procedural examples (used by SmoothRandom): own code on Mathf.PerlinNoise.
using UnityEngine;

/// <summary>
/// Fractal sums of Perlin noise. H sets how fast the octaves fade, lacunarity the frequency step
/// between octaves; a fractional octave count adds the last octave in part.
/// </summary>
public class FractalNoise
{
    private readonly float[] exponents;
    private readonly float lacunarity;
    private readonly float octaves;

    public FractalNoise(float H, float lacunarity, float octaves)
    {
        this.lacunarity = lacunarity;
        this.octaves = octaves;
        exponents = new float[(int)octaves + 1];
        for (int i = 0; i < exponents.Length; i++)
        {
            exponents[i] = (float)System.Math.Pow(lacunarity, -i * H);
        }
    }

    /// <summary>
    /// Each octave is weighted by the octaves before it, so smooth areas stay smooth and rough
    /// areas get rougher.
    /// </summary>
    public float HybridMultifractal(float x, float y, float offset)
    {
        float result = (Noise(x, y) + offset) * exponents[0];
        float weight = result;
        int i = 1;
        for (; i < (int)octaves; i++)
        {
            x *= lacunarity;
            y *= lacunarity;
            if (weight > 1f) weight = 1f;
            float signal = (Noise(x, y) + offset) * exponents[i];
            result += weight * signal;
            weight *= signal;
        }

        float remainder = octaves - (int)octaves;
        if (remainder != 0f)
        {
            result += remainder * Noise(x * lacunarity, y * lacunarity) * exponents[i];
        }
        return result;
    }

    // Perlin noise moved from 0..1 to -1..1.
    private static float Noise(float x, float y)
    {
        return Mathf.PerlinNoise(x, y) * 2f - 1f;
    }
}
