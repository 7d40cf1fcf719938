/*
 * A horizontal roller that snaps to fixed-width pages. Pressing records the touch and the page.
 * Dragging moves currentCoord and may turn the page once the drag passes changePageThreshold from
 * that page's position. On release, the page turns if the whole drag was long enough and no turn
 * has happened yet. Each frame clamps the coordinate to start and end while held, otherwise eases
 * it toward the current page, then calls ApplyMove.
 */
using System;
using UnityEngine;

public class PagedHorizontalRoller : HorizontalRoller
{
    private Vector2 initialTouchPoint;
    private int initialPageIndex;

    public int currentPageIndex;
    public float pageWidth;
    public int pageCount;
    public float changePageThreshold;
    private Action<int> onPageChange;

    public void SetOnPageChange(Action<int> onPageChange)
    {
        this.onPageChange = onPageChange;
    }

    public void SetCurrentElement(int element)
    {
        currentPageIndex = element;
    }

    public override void Pressed(Vector2 touchPoint)
    {
        base.Pressed(touchPoint);
        initialTouchPoint = touchPoint;
        initialPageIndex = currentPageIndex;
    }

    public override void Dragged(Vector2 touchPoint)
    {
        if (isHeld)
        {
            if (reverse)
            {
                // Speed accumulates each move's x delta scaled by normalizeFactor, negated when
                // reverse is set.
                speed -= (touchPoint.x - lastTouchPoint.x) * normalizeFactor;
            }
            else
            {
                speed += (touchPoint.x - lastTouchPoint.x) * normalizeFactor;
            }

            // Converts the pixel delta to roller units: a drag across the full screen width moves
            // 2 * camScale.
            currentCoord += (touchPoint.x - lastTouchPoint.x) * 2 * camScale / Screen.width;

            // One drag turns at most one page, as MapTierList's swipe passes no neighbouring tier.
            // Later pages lie toward start, so passing the page toward end goes back a page.
            if (currentPageIndex == initialPageIndex && currentCoord > GetCurrentElementPosition() + changePageThreshold)
            {
                PageChanged(-1);
            }

            if (currentPageIndex == initialPageIndex && currentCoord < GetCurrentElementPosition() - changePageThreshold)
            {
                PageChanged(1);
            }

            lastTouchPoint = touchPoint;
        }
    }

    public override void Released()
    {
        base.Released();
        // The drag in roller coordinates, as Dragged measures it; a drag that turned the page
        // there does not turn it again.
        float diff = (this.lastTouchPoint - this.initialTouchPoint).x * 2 * camScale / Screen.width;
        // Example: camScale 5 and a 200 px drag on a 1000 px screen give a diff of 2. With a
        // threshold of 1 and no earlier turn, a rightward drag goes back a page.
        if (currentPageIndex == initialPageIndex && Mathf.Abs(diff) > changePageThreshold)
        {
            PageChanged(diff > 0 ? -1 : 1);
        }
    }

    private void Update()
    {
        if (isHeld)
        {
            if (currentCoord > end)
            {
                currentCoord = end;
                speed = 0;
            }
            else if (currentCoord < start)
            {
                currentCoord = start;
                speed = 0;
            }
        }
        else
        {
            // Each frame closes 0.2 * speedFactor of the remaining gap, so the snap slows as it
            // nears the page.
            currentCoord = Mathf.Lerp(currentCoord, GetCurrentElementPosition(), 0.2f * speedFactor);
        }

        ApplyMove();
    }

    /// <summary>
    /// The index is kept within 0 to pageCount - 1. A clamped change does not call onPageChange,
    /// and the callback receives a one-based page number.
    /// </summary>
    private void PageChanged(int change)
    {
        if (currentPageIndex + change < 0)
        {
            currentPageIndex = 0;
        }
        else if (currentPageIndex + change >= pageCount)
        {
            currentPageIndex = pageCount - 1;
        }
        else
        {
            currentPageIndex += change;
            if (onPageChange != null)
            {
                onPageChange(currentPageIndex + 1);
            }
        }
    }

    /// <summary>
    /// Like SetCurrentElement, sets the page without calling onPageChange; Update then eases to it.
    /// </summary>
    public void ForceCurrentElementIndex(int elementIndex)
    {
        currentPageIndex = elementIndex;
    }

    private float GetCurrentElementPosition()
    {
        // Page 0 sits at end, and each later page lies pageWidth closer to start. Example: end 10
        // and pageWidth 4 put page 2 at 2.
        return end - pageWidth * (currentPageIndex);
    }
}
