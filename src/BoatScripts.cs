/*
 * Bobs and tilts a boat on a procedural wave. Start records the base heights of the object and its
 * four marker objects, and each Update samples the wave at those points. The height differences
 * between the right and left markers, and between the front and back markers, are each divided by
 * their local spacing and become the z and x rotation angles. The object's own sample sets its
 * height, and its current y rotation is kept.
 */
using UnityEngine;

public class BoatScripts : MonoBehaviour
{
    /// <summary>
    /// Must run before Update, because every wave sample is measured against these recorded
    /// heights; all four markers need to be assigned.
    /// </summary>
    protected virtual void Start()
    {
        this.originalPosY = base.transform.position.y;
        this.originalPosYBack = this.posBack.transform.position.y;
        this.originalPosYFront = this.posFront.transform.position.y;
        this.originalPosYRight = this.posRight.transform.position.y;
        this.originalPosYLeft = this.posLeft.transform.position.y;
    }

    protected virtual void Update()
    {
        this.zRotation = 0f;
        this.xRotation = 0f;
        // Only each marker's rise over its own base height counts, so markers placed at different
        // heights do not tilt the boat by themselves.
        this.ab.x = this.WavePosY(this.originalPosYRight, this.posRight.transform).y - this.originalPosYRight - (this.WavePosY(this.originalPosYLeft, this.posLeft.transform).y - this.originalPosYLeft);
        this.ab.y = this.posRight.transform.localPosition.x - this.posLeft.transform.localPosition.x;
        if (this.ab.x != 0f)
        {
            this.zRotation += Mathf.Tan(this.ab.x / this.ab.y);
        }
        // Converts radians to degrees; when there is no height difference, the angle stays 0.
        this.zRotation *= 57.29578f;
        this.ab.x = this.WavePosY(this.originalPosYFront, this.posFront.transform).y - this.originalPosYFront - (this.WavePosY(this.originalPosYBack, this.posBack.transform).y - this.originalPosYBack);
        this.ab.y = this.posFront.transform.localPosition.z - this.posBack.transform.localPosition.z;
        if (this.ab.x != 0f)
        {
            this.xRotation += Mathf.Tan(this.ab.x / this.ab.y);
        }
        this.xRotation *= 57.29578f;
        base.transform.position = this.WavePosY(this.originalPosY, base.transform);
        base.transform.rotation = Quaternion.Euler(new Vector3(this.xRotation, base.transform.rotation.eulerAngles.y, this.zRotation));
    }

    private Vector3 WavePosY(float OriginalY, Transform transform)
    {
        // Each component's phase is the position times a size vector, plus the base height and a
        // time term, so the four waves move at their own rates.
        Vector4 phase = transform.position.x * this._waveXSize;
        phase += this._waveYSize + new Vector4(OriginalY, OriginalY, OriginalY, OriginalY);
        phase += transform.position.z * this._waveZSize;
        phase += Time.time / 20f * this.waveSpeed * this._ShakeWindspeed;
        // Keeps only the fractional part, so every phase lies in 0..1 before FastSinCos scales it.
        phase = new Vector4(phase.x - Mathf.Floor(phase.x), phase.y - Mathf.Floor(phase.y), phase.z - Mathf.Floor(phase.z), phase.w - Mathf.Floor(phase.w));
        Vector4 sine;
        Vector4 cosine;
        this.FastSinCos(phase, out sine, out cosine);
        // Only the x component sets the height; for example, if cosine+sine has an x of 1 and
        // _Amplitude is 0.05, the point sits 0.05 below its base.
        return new Vector3(transform.position.x, OriginalY - this._Amplitude * (cosine + sine).x, transform.position.z);
    }

    private void FastSinCos(Vector4 val, out Vector4 s, out Vector4 c)
    {
        // Maps the 0..1 phase to about -3.14..3.27, then evaluates truncated polynomial series for
        // sine and cosine on all four components.
        val = Vector4.Scale(val, this.scale1) - this.piVec;
        Vector4 pow2 = Vector4.Scale(val, val);
        Vector4 pow4 = Vector4.Scale(pow2, pow2);
        Vector4 pow6 = Vector4.Scale(pow4, pow2);
        Vector4 lastCosTerm = Vector4.Scale(pow4, pow2);
        Vector4 pow3 = Vector4.Scale(pow2, val);
        Vector4 pow5 = Vector4.Scale(pow3, pow2);
        Vector4 pow7 = Vector4.Scale(pow5, pow2);
        s = val + pow3 * this.sin7.y + pow5 * this.sin7.z + pow7 * this.sin7.w;
        c = Vector4.one + pow2 * this.cos8.x + pow4 * this.cos8.y + pow6 * this.cos8.z + lastCosTerm * this.cos8.w;
    }

    public float _ShakeWindspeed;

    public float _Amplitude;

    private Vector4 _waveXSize = new Vector4(0.048f, 0.06f, 0.24f, 0.096f);

    private Vector4 _waveYSize = new Vector4(0.014f, 0.023f, 0.31f, 0.011f);

    private Vector4 _waveZSize = new Vector4(0.024f, 0.08f, 0.08f, 0.2f);

    private Vector4 scale1 = new Vector4(6.41f, 6.41f, 6.41f, 6.41f);

    private Vector4 piVec = new Vector4(3.14f, 3.14f, 3.14f, 3.14f);

    private Vector4 sin7 = new Vector4(1f, -0.16f, 0.008f, -0.0002f);

    private Vector4 cos8 = new Vector4(-0.5f, 0.04f, -0.001f, 0f);

    private Vector4 waveSpeed = new Vector4(1.2f, 2f, 1.6f, 4.8f);

    public GameObject posFront;

    public GameObject posBack;

    public GameObject posRight;

    public GameObject posLeft;

    private float originalPosYBack;

    private float originalPosYFront;

    private float originalPosY;

    private float originalPosYRight;

    private float originalPosYLeft;

    public float zRotation;

    public float xRotation;

    public Vector2 ab = Vector2.zero;
}
