/*
 * Stacks child transforms downward in a set of slots and derives scroll bounds for the inherited
 * vertical roller. Each AddElement puts an item at its round-robin slot and moves that slot down
 * by one element plus offset, while elementCount tracks how many items were added. Init captures
 * the slots' starting positions, so it must run before Clear, which restores them, destroys the
 * items and returns to the start.
 */
using System.Collections.Generic;
using UnityEngine;


public class VerticalScrollList : VerticalRoller
{

	public Transform[] slots;
	
	private Vector3[] initialSlotPositions;

	public float elementLength;

    public float offset;

	protected int elementCount;
	protected List<Transform> items = new List<Transform>();

	public override void Init()
	{
		base.Init();
		
		initialSlotPositions = new Vector3[slots.Length];
		
		for(int i = 0; i < slots.Length; i++)
		{
			initialSlotPositions[i] = slots[i].localPosition;
		}	
	}

	public virtual void AddElement(Transform elementTF, float elementLength)
	{
		// Overwrites the shared length, which then drives this slot's next step and all bounds
		// calculations.
		this.elementLength = elementLength;
		AddElement (elementTF);
	}

	public virtual void AddElement(Transform elementTF)
	{
		elementTF.parent = tf;
		Transform slot = slots[elementCount % slots.Length];
		//set children pos
		Vector3 elementPos = slot.localPosition;
		
		elementTF.localPosition = elementPos;
		//change nextElement pos
		slot.localPosition = ChangedPos(elementPos);
		items.Add(elementTF);
		
		elementCount++;
	}
	
	protected virtual Vector3 ChangedPos(Vector3 pos)
	{
		pos.y -= elementLength + offset;
		return pos;
	}

	public void FitBoundsToLength()
	{
		float length = GetLength();
		// If everything fits within twice UIRange, start equals end and nothing scrolls.
		if(length < Device.UIRange*2)
		{
			end = -length/2 + elementLength/2 + offset;
			start = end;
		}
		else
		{
			end = -Device.UIRange + elementLength/2 + offset;
			start = end - (length-2*Device.UIRange);
		}
		MoveToEnd();
	}
	
	public void RefreshEnd()
	{
		// Integer division gives the last row. For example, 7 items in 3 slots give row 2, so the
		// result is 2 * (elementLength + offset) + offset.
		end = ((elementCount - 1) / slots.Length) * (elementLength + offset) + offset;
	}
	
	public float GetLength()
	{
		// Counts every element rather than rows, so with several slots this exceeds the height of
		// the stacked rows.
		return elementCount * (elementLength + offset) + offset;
	}
	
	public void Clear()
	{
		for(int i = 0; i < slots.Length; i++)
		{
			slots[i].localPosition = initialSlotPositions[i];
		}
		
		foreach(Transform item in items)
		{
			Destroy(item.gameObject);
		}
		
		items.Clear();
		elementCount = 0;
		MoveToStart();
	}
}
