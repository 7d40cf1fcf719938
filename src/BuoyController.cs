/*
 * Bobs and rocks a set of buoy transforms on a procedural swell. Start records each buoy's
 * starting height in yPositions, indexed like buoys. Update rebuilds each buoy's height from that
 * stored value through WavePosY, then tilts the buoy with sines of time plus its x or z. WavePosY
 * mixes position, base height and time into four wave phases, wraps them to 0–1, and feeds them to
 * the polynomial FastSinCos.
 */
using UnityEngine;
using System.Collections.Generic;

public class BuoyController : MonoBehaviour 
{
    public float _ShakeWindspeed;
    public float _Amplitude;
    public float xWave, zWave;
    public Transform [] buoys;

    private Vector4 _waveXSize = new Vector4(0.048f, 0.06f, 0.24f, 0.096f); 
    private Vector4 _waveYSize = new Vector4(0.014f, 0.023f, 0.31f, 0.011f);
    private Vector4 _waveZSize = new Vector4(0.024f, 0.08f, 0.08f, 0.2f);

    private Vector4 waveSpeed = new Vector4(1.2f, 2f, 1.6f, 4.8f);

    private Vector4 scale1 = new Vector4(6.41f, 6.41f, 6.41f, 6.41f);
    private Vector4 piVec = new Vector4(3.14f, 3.14f, 3.14f, 3.14f);
    private Vector4 sin7 = new Vector4(1.0f, -0.16f, 0.008f, -0.0002f);
    private Vector4 cos8 = new Vector4(-0.5f, 0.04f, -0.001f, 0);

    private List<float> yPositions;

    private void Start()
    {
        yPositions = new List<float>();
        for (int i = 0; i < buoys.Length; i++)
        {
            yPositions.Add(buoys[i].position.y);
        }

    }

    private void Update()
    {
        for (int i = 0; i < buoys.Length; i++)
        {
            // Only Y is recomputed; x and z are copied from the buoy's current position.
            buoys[i].position = WavePosY(yPositions[i], buoys[i]); 
            float rotX = Mathf.Sin(Time.time + buoys[i].position.x) * xWave;
            float rotZ = Mathf.Sin(Time.time + buoys[i].position.z) * zWave;
            buoys[i].localRotation = Quaternion.Euler(rotX - 90, 0, rotZ);
        }


    }

    Vector3 WavePosY(float OriginalY, Transform transform)
    {
        Vector4 v = new Vector4();

        v = (transform.position.x * _waveXSize);
        v += (_waveYSize + new Vector4(OriginalY, OriginalY, OriginalY, OriginalY));
        v += (transform.position.z * _waveZSize);
        v += (Time.time / 20 * waveSpeed * _ShakeWindspeed);
        // Keeps only the fractional part of each phase, so FastSinCos always gets inputs in [0,
        // 1). For example, 2.37 becomes 0.37 and -0.3 becomes 0.7.
        v = new Vector4(v.x - Mathf.Floor(v.x), v.y - Mathf.Floor(v.y), v.z - Mathf.Floor(v.z), v.w - Mathf.Floor(v.w));

        Vector4 s, c;
        FastSinCos(v, out s, out c);
        // Only the x components of the sine and cosine feed the height.
        return new Vector3(transform.position.x, OriginalY - _Amplitude * (c + s).x, transform.position.z);
    }

    void FastSinCos(Vector4 val, out Vector4 s, out Vector4 c)
    {
        // Maps [0, 1) to about [-3.14, 3.27), roughly one period centred on zero. An input of 0.5
        // becomes 0.065, giving sin ≈ 0.065 and cos ≈ 0.998.
        val = Vector4.Scale(val, scale1) - piVec;
        Vector4 _2E = Vector4.Scale(val, val);
        Vector4 _4E = Vector4.Scale(_2E, _2E);
        Vector4 _6E = Vector4.Scale(_4E, _2E);
        Vector4 _8E = Vector4.Scale(_4E, _2E);
        Vector4 _3E = Vector4.Scale(_2E, val);
        Vector4 _5E = Vector4.Scale(_3E, _2E);
        Vector4 _7E = Vector4.Scale(_5E, _2E);

        // sin(v) approx = v-v^3/3!+v^5/5! - v^7/7!
        s = val + _3E * sin7.y + _5E * sin7.z + _7E * sin7.w;

        // cos(v) = 1 - v^2/2 + v^4/4! ... (Maclaurin series)
        c = Vector4.one + _2E * cos8.x + _4E * cos8.y + _6E * cos8.z + _8E * cos8.w;
    }
}
