/*
 * Marks the chosen race item with an indicator that follows a target transform and bobs over it,
 * with a shadow that counter-moves and breathes in scale. SetItem reparents the indicator to the
 * target's parent so both share local coordinates, and it scales everything by the target's x
 * scale.
 */
using UnityEngine;

public class ChosenRaceIndicator : MonoBehaviour
{
    public Vector3 offset = new Vector3(0f, 50f, 0f);

    private Vector3 initialScale;

    public Transform target;

    private float currentScaleFactor;

    public Transform shadow;

    private float shadowInitialY;

    private Vector3 shadowInitialScale;

    private Transform tf;

    private float startTime;

    private bool initialized;

    /// <summary>
    /// Caches the starting scales and shadow height once, so repeated SetItem calls scale from the
    /// originals rather than compounding.
    /// </summary>
    private void Init()
    {
        if (!initialized)
        {
            tf = base.transform;
            initialScale = tf.localScale;
            shadowInitialY = shadow.localPosition.y;
            shadowInitialScale = shadow.localScale;
            initialized = true;
        }
    }

    public void SetItem(Transform target)
    {
        if (!initialized)
        {
            Init();
        }
        startTime = Time.time;
        this.target = target;
        // Sharing the target's parent lets target.localPosition be used directly as this
        // indicator's local position.
        tf.parent = target.parent;
        currentScaleFactor = target.localScale.x;
        tf.localScale = initialScale * currentScaleFactor;
        RefreshPosition();
    }

    private void Update()
    {
        if (target)
        {
            RefreshPosition();
        }
    }

    private void RefreshPosition()
    {
        tf.SetLocalPositionXY(target.localPosition + offset * currentScaleFactor);
        // The shadow moves down as the bob rises, divided by the indicator's current y scale.
        shadow.SetLocalPositionY(shadowInitialY - Mathf.Sin((Time.time - startTime) * 3f) * 10f / (initialScale.y * currentScaleFactor));
        // The shadow scale swings between 3/4 and 5/4 of its original size over the same sine.
        shadow.localScale = shadowInitialScale * (1f - Mathf.Sin((Time.time - startTime) * 3f) / 4f);
    }
}
