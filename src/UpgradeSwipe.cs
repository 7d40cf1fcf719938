/*
 * Turns horizontal mouse or touch drags into rotation of a pivot around the Y axis, ignoring input
 * while the container's animation runs. Each drag adds to rot, which Update applies and then
 * decays.
 */
using UnityEngine;

public class UpgradeSwipe : Touchable
{
    public UpgradePane control;
    public Transform pivot;

    Vector2 initialPos;
    public float screenPercentThreshold;
    public float rotateMultiplier;
    public float swipeBreaks;
    public float swipeThreshold;

    public UpgradeContainer upgradeContainer;

    float rot = 0;

    public override void OnTouchDown()
    {
        if (!upgradeContainer.AnimStarted)
        {
            base.OnTouchDown();
            initialPos.x = Input.mousePosition.x;
        }
    }

    public override void OnTouchUp()
    {

    }

    void OnMouseDown()
    {
        if (!upgradeContainer.AnimStarted)
        {
            initialPos = Input.mousePosition;
        }  
    }

    void OnMouseDrag()
    {
        if (!upgradeContainer.AnimStarted)
        {
            // Dragging left gives a positive value. Resetting initialPos makes each call add only
            // the new movement, scaled down by rotateMultiplier.
            float distance_moved = initialPos.x - Input.mousePosition.x;
            distance_moved /= rotateMultiplier;
            rot += distance_moved;

            initialPos.x = Input.mousePosition.x;
        }
    }

    public override void OnTouchDrag()
    {
        if (!upgradeContainer.AnimStarted)
        {
            float distance_moved = initialPos.x - Input.touches[0].position.x;
            distance_moved /= rotateMultiplier;
            rot += distance_moved;

            initialPos.x = Input.touches[0].position.x;
        }
    }

    /// <summary>
    /// Outside plus or minus swipeThreshold, rot moves toward zero by swipeBreaks; inside it, rot
    /// is zeroed. With threshold 1, breaks 0.5 and rot 2.2, the pivot turns 2.2, 1.7, 1.2 and then
    /// 0.7 on successive frames, and stops after that.
    /// </summary>
    void Update()
    {
        pivot.Rotate(new Vector3(0, rot, 0));

        if (rot >= swipeThreshold)
        { rot -= swipeBreaks; }
        else if (rot <= -swipeThreshold)
        { rot += swipeBreaks; }
        else
        { rot = 0; }
    }
}
