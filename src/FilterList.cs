/*
 * A cyclic horizontal list that enlarges the element nearest the scroll position and fades in an
 * underlay when it is centred. With singleSwipeElementLimitEnabled, one swipe can move at most one
 * element from where it began.
 */
using UnityEngine;

public class FilterList : CyclicHorizontalList
{
    public SpriteRenderer underlay;
    public bool singleSwipeElementLimitEnabled;
    private int startedSwipeOnElementIndex;

    protected override void AutoChangeCurrentElement(int newElement)
    {
        // With the limit on, a target more than one cyclic step from the swipe's starting element
        // is ignored.
        if (singleSwipeElementLimitEnabled && Helper.CyclicDistance(newElement, startedSwipeOnElementIndex, Count - 1) > 1)
        {
            return;
        }
        base.AutoChangeCurrentElement(newElement);
    }

    protected override void ApplyMove()
    {
        if (singleSwipeElementLimitEnabled)
        {
            // Scrolling beyond one element length from the start element is eased back 20% per
            // call toward that one-element boundary.
            float elementCoord = GetElementCoord(startedSwipeOnElementIndex);
            if (currentCoord - elementLength > elementCoord)
            {
                currentCoord = Mathf.Lerp(currentCoord, elementCoord + elementLength, 0.2f);
            }
            else if (currentCoord + elementLength < elementCoord)
            {
                currentCoord = Mathf.Lerp(currentCoord, elementCoord - elementLength, 0.2f);
            }
        }
        // The underlay is fully opaque when centred on the current element and transparent once
        // half an element length away.
        underlay.SetSpriteAlpha(Mathf.Clamp01(1f - Mathf.Abs(currentCoord - GetElementCoord(currentElementIndex)) / (elementLength / 2f)));
        for (int i = 0; i < Count; i++)
        {
            float elementCoord2 = GetElementCoord(i);
            float d = Mathf.Clamp(elementCoord2, elementCoord2 - elementLength, elementCoord2 + elementLength);
            // Scale runs from 1.2 at the element's own coordinate down to 0.8 at one element
            // length or more away.
            items[i].localScale = (1f - Mathf.Clamp01(Mathf.Abs((currentCoord - d) / elementLength)) * 0.4f + 0.2f) * Vector3.one;
        }
        base.ApplyMove();
    }

    public override void Pressed(Vector2 touchPoint)
    {
        base.Pressed(touchPoint);
        // Records the element under the finger when the press begins, as the reference for the
        // single-swipe limit.
        startedSwipeOnElementIndex = currentElementIndex;
    }

    public override void GoToEnd()
    {
    }

    public override void GoToBegin()
    {
    }
}
