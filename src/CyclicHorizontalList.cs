/*
 * Scrolls a horizontal list endlessly by moving items from one end of the row to the other. Each
 * frame, Update damps the speed and adds it to currentCoord. It then adds the frame's movement to
 * moveSinceBalance and lets CheckForImbalance move whole items across until that drift is within
 * half a step, before the base ApplyMove runs. BalanceList must run once the items are added,
 * because it sets the two end indices that the moves rely on.
 */
using UnityEngine;


public class CyclicHorizontalList : HorizontalScrollList
{
	private int rightElementIndex;
	private int leftElementIndex;
	private float moveSinceBalance;
	private float lastCoord;

	private void Update()
	{
		if(!isHeld)
		{
			// Released lists keep 90% of their speed each frame, while held lists keep only 70%.
			speed *= 0.9f;
		}
		else
		{
			speed *= 0.7f;
		}

		currentCoord += speed;

		// This adds currentCoord minus lastCoord, so a positive drift means the coordinate has
		// grown since the last relocation.
		moveSinceBalance -= lastCoord - currentCoord;
		lastCoord = currentCoord;

		CheckForImbalance();

		ApplyMove();
	}

	public void BalanceList()
	{
		float length = GetLength();
		
		// Shifts the back part of the list one full length to the left. With 8 items, indices 6
		// and 7 move.
		for(int i = Count / 2 + 2; i < Count; i++)
		{
			MoveItemBy(items[i], -length);
		}

		// With 8 items, the right end is 5 and the left end is 6. The left index wraps to 0 when
		// the right one is the last item.
		rightElementIndex = Mathf.Min(Count / 2 + 1, Count - 1);
		leftElementIndex = rightElementIndex + 1 < Count ? rightElementIndex + 1 : 0;
	}

	private void CheckForImbalance()
	{
		// Loops so that a large move in one frame can relocate several items. Taking one step off
		// per pass leaves the drift within half of elementLength + offset.
		while(Mathf.Abs(moveSinceBalance) > (elementLength + offset) * 0.5f)
		{
			if(moveSinceBalance > 0)
			{
				MoveRightmostItemToLeftEnd();
				moveSinceBalance -= (elementLength + offset);
			}
			else
			{
				MoveLeftmostItemToRightEnd();
				moveSinceBalance += (elementLength + offset);
			}
		}
	}

	private void MoveRightmostItemToLeftEnd()
	{
		MoveItemBy(items[rightElementIndex], -GetLength());
		rightElementIndex--;
		if(rightElementIndex < 0)
		{
			rightElementIndex = Count - 1;
		}
		leftElementIndex--;
		if(leftElementIndex < 0)
		{
			leftElementIndex = Count - 1;
		}
	}

	private void MoveLeftmostItemToRightEnd()
	{
		MoveItemBy(items[leftElementIndex], GetLength());
		rightElementIndex++;
		if(rightElementIndex >= Count)
		{
			rightElementIndex = 0;
		}
		leftElementIndex++;
		if(leftElementIndex >= Count)
		{
			leftElementIndex = 0;
		}
	}

	private void MoveItemBy(Transform item, float amount)
	{
		item.SetLocalPositionX(item.localPosition.x + amount);
	}
}
