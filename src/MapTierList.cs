/*
 * Horizontal swipe carousel over the map tiers. Dragging moves a coordinate that stays near the
 * current tier. Releasing past a threshold, or pressing an arrow button, steps the index by one.
 * While the carousel is not held, Update eases back toward the current tier's position. Tier
 * changes are reported to MapPane as 1-based numbers. SlowRoll instead tweens the coordinate with
 * the component disabled and reports to MapPane when the tween completes.
 */
using UnityEngine;
using DG.Tweening;

public class MapTierList : HorizontalRoller {
	public MapPane control;

	public Transform[] tiers;

	private Vector2 initialTouchPoint;

	public int currentElementIndex;

	public float elementWidth;

	public float changeTierThreshold;

	public GameObject leftArrow;
	public GameObject rightArrow;

	private void OnEnable() {
		RefreshArrows();
	}

	public void SetCurrentElement(int element) {
		currentElementIndex = element;
	}

	public override void Pressed(Vector2 touchPoint) {
		base.Pressed(touchPoint);

		initialTouchPoint = touchPoint;
	}

	public override void Dragged(Vector2 touchPoint) {

		// This override does not call the base. The coordinate is clamped to within
		// changeTierThreshold of the current tier's position.
		if (reverse) {
			speed -= (touchPoint.x - lastTouchPoint.x) * normalizeFactor;
		} else {
			speed += (touchPoint.x - lastTouchPoint.x) * normalizeFactor;
		}
		currentCoord += (touchPoint.x - lastTouchPoint.x) * 2f * camScale / Screen.width * speedFactor;
		currentCoord = Mathf.Clamp(currentCoord, GetCurrentElementPosition() - changeTierThreshold, GetCurrentElementPosition() + changeTierThreshold);

		lastTouchPoint = touchPoint;
	}

	public override void Released() {
		base.Released();

		// This local variable shadows the speed field and holds the total horizontal drag. E.g. a
		// 50-pixel drag to the right with speedFactor 1 and threshold 120 gives 50 + 100 > 120, so
		// the tier moves back by one.
		var speed = (lastTouchPoint - initialTouchPoint).x * speedFactor;
		if (Mathf.Abs(speed) + 100f > changeTierThreshold) {
            TierChanged(speed > 0 ? -1 : 1);
		}
	}

	private void Update() {
		if (isHeld) {
			if (currentCoord > end) {
				currentCoord = end;
				speed = 0f;
			} else if (currentCoord < start) {
				currentCoord = start;
				speed = 0f;
			}
		} else {
			// Each frame closes 20% of the remaining gap.
			currentCoord = Mathf.Lerp(currentCoord, GetCurrentElementPosition(), 0.2f);
		}

		ApplyMove();
	}

	public void RightArrow() {
        TierChanged(1);
	}

	public void LeftArrow() {
        TierChanged(-1);
	}

	private void RefreshArrows() {
		// With a single tier the first branch wins, so the right arrow is shown.
		if (currentElementIndex == 0) {
			leftArrow.SetActive(false);
			rightArrow.SetActive(true);
		} else if (currentElementIndex == tiers.Length - 1) {
			leftArrow.SetActive(true);
			rightArrow.SetActive(false);
		} else {
			leftArrow.SetActive(true);
			rightArrow.SetActive(true);
		}
	}

	private void TierChanged(int change) {
		// Steps that would go out of range clamp to the ends and do not notify MapPane; only real
		// moves report the new 1-based tier.
		if (currentElementIndex + change < 0) {
			currentElementIndex = 0;
		} else if (currentElementIndex + change >= tiers.Length) {
			currentElementIndex = tiers.Length - 1;
		} else {
			currentElementIndex += change;

			control.TierChanged(currentElementIndex + 1);
		}

		RefreshArrows();
	}

	public void ForceCurrentElementIndex(int elementIndex) {
		currentElementIndex = elementIndex;
		// Re-enables the component, which SlowRoll turns off.
		enabled = true;
	}

	private float GetCurrentElementPosition() {
		// Later tiers sit further left: with end 0 and elementWidth 10, index 2 maps to -20.
		return end - elementWidth * currentElementIndex;
	}

	public void SnapToCurrentElement() {
		currentCoord = GetCurrentElementPosition();
		ApplyMove();
	}

	public void SlowRoll(int tier, float time) {
		// Disabling the component stops Update from easing against the tween.
		enabled = false;

		SetCurrentElement(tier);

		DOTween.To(SlowRollMove, currentCoord, end - elementWidth * tier, time).SetEase(Ease.InOutCubic).OnComplete(SlowRollEnd);
	}

	private void SlowRollMove(float coord) {
		currentCoord = coord;

		ApplyMove();
	}

	private void SlowRollEnd() {
		control.TierChanged(currentElementIndex + 1);
		control.SlowRollFinished();
	}
}
