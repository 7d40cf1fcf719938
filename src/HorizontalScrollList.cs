/*
 * Lays out child transforms in a row of slots and tracks which one is current while the inherited
 * roller coordinate moves. AddElement places each item at its slot and pushes that slot one
 * element plus offset further. Clear restores the slot positions captured in InternalInit, so
 * InternalInit must run first. After the base ApplyMove, snapping picks the nearest neighbour
 * while the list is held or fast, or eases toward the current item once speed drops below
 * snapSpeedThreshold.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class HorizontalScrollList : HorizontalRoller
{

	public Transform[] slots;

	public bool snapToElement = true;

	public float snapSpeedThreshold = 100f;
	
	private Vector3[] initialSlotPositions;

	public float elementLength;

	public float offset;

	#pragma warning disable
	[SerializeField]
	protected List<Transform> items = new List<Transform>();
	#pragma warning restore
	
	protected int currentElementIndex;

	public Action<ButtonListItem.Type, string> onElementChange;

	/// <summary>
	/// Ceiling division of items over slots. For example, 7 items in 3 slots give 6 / 3 + 1 = 3
	/// columns.
	/// </summary>
	private int ColumnCount { get { return (Count-1)/slots.Length + 1; } }

	private bool hasSwappedElementsThisTouch = false;

	protected override void InternalInit()
	{
		base.InternalInit();

		initialSlotPositions = new Vector3[slots.Length];
		
		for(int i = 0; i < slots.Length; i++)
		{
			initialSlotPositions[i] = slots[i].localPosition;
		}
	}

	public virtual void AddElement(Transform elementTF)
	{
		elementTF.parent = tf;
		// Slots are used round-robin, so with 2 slots the third item goes to slot 0 at its already
		// advanced position.
		Transform slot = slots[items.Count % slots.Length];
		//set children pos
		Vector3 elementPos = slot.localPosition;
		elementTF.localPosition = elementPos;
		//change nextElement pos
		slot.localPosition = ChangedPos(elementPos);

		//Make photos appear in the center of screen
		Vector3 photoPos = elementTF.localPosition;
		// This is Screen.width / 8, so on an 800-pixel-wide screen every item shifts left by 100.
		photoPos.x -= (Screen.width - (Screen.width/2f))/4f;
		elementTF.localPosition = photoPos;

		items.Add(elementTF);
	}

	public int Count { get { return items.Count; } }

	protected virtual Vector3 ChangedPos(Vector3 pos)
	{
		pos.x += elementLength+offset;
		return pos;
	}

	public void FitBoundsToLength()
	{
		float length = GetLength();
		// If the whole row fits inside twice the scaled UIRange, start equals end and the list
		// cannot scroll. Otherwise, the scroll range equals the excess length.
		if(length < Device.UIRange*2 * camScale)
		{
			end = -length/2 + elementLength/2 + offset;
			start = end;
		}
		else
		{
			end = -Device.UIRange * camScale + elementLength/2 + offset;
			start = end - (length-2*Device.UIRange * camScale);
		}
		MoveToEnd();
	}
	
	public void RefreshEnd()
	{
		// Clamping at 0 keeps an empty list from getting a negative column term. For example, 3
		// columns of length 200 on an 800-wide screen give 400 + 200 + 100 = 700.
		end = (Mathf.Max(ColumnCount - 1, 0)) * elementLength + (Screen.width/4f) + elementLength/2f; //Centraliza a ultima imagem
	}
	
	public void MoveBoundsBack()
	{
		// Mirrors the range so that it runs from minus the old end up to zero.
		start = -end;
		end = 0f;
	}
	
	private void RefreshCurrentElement()
	{
		// Moves at most one index per call, to the previous or next item with wrap-around. On a
		// tie, the current item is kept.
		if(Count > 1)
		{
			float leftDistance = float.MaxValue;
			float rightDistance = float.MaxValue;
			float currentDistance = float.MaxValue;
			
			if(currentElementIndex > 0)
			{
				// The value kept in currentDistance measures the previous item, wrapping to the
				// last item from index 0.
				currentDistance = Mathf.Abs(GetElementCoord(currentElementIndex - 1) - currentCoord);
			}
			else
			{
				currentDistance = Mathf.Abs(GetElementCoord(Count - 1) - currentCoord);
			}
			
			rightDistance = Mathf.Abs(GetElementCoord(currentElementIndex) - currentCoord);
			
			if(currentElementIndex < Count - 1)
			{
				// The value kept in leftDistance measures the next item, wrapping to index 0 from
				// the last item.
				leftDistance = Mathf.Abs(GetElementCoord(currentElementIndex + 1) - currentCoord);
			}
			else
			{
				leftDistance = Mathf.Abs(GetElementCoord(0) - currentCoord);
			}
			
			if(currentDistance < rightDistance)
			{
				AutoChangeCurrentElement(currentElementIndex - 1);
			}
			else if(leftDistance < rightDistance)
			{
				AutoChangeCurrentElement(currentElementIndex + 1);
			}
		}
	}
	
	public void ForceCurrentElement(int index, bool focus = false)
	{
		ChangeCurrentElement(index);
		if(focus)
		{
		}
	}
	
	public void ForceCurrentElement(Transform tf)
	{
		// An item not found in the list gives an IndexOf of -1, which the clamp turns into 0.
		ChangeCurrentElement(Mathf.Clamp(items.IndexOf(tf), 0, items.Count - 1));
	}
	
	public void ForceCurrentElement(Predicate<Transform> match, bool focus = false)
	{
		int newIndex = items.FindIndex(match);
		// When nothing matches, the first item is used. With focus, the list jumps there and its
		// speed is cleared.
		if(newIndex < 0)
		{
			newIndex = 0;
		}
		ChangeCurrentElement(newIndex);
		if(focus)
		{
			FocusElement(newIndex);
			speed = 0;
		}
	}
	
	protected virtual void AutoChangeCurrentElement(int newElement)
	{
		// Wraps one step out of range. For example, -1 with 5 items becomes 4, and 5 becomes 0.
		if(newElement < 0)
		{
			newElement += Count;
		}
		else if(newElement >= Count)
		{
			newElement -= Count;
		}

		ChangeCurrentElement(newElement);

		if(onElementChange != null)
		{
			// When a listener is set, every item must carry a ButtonListItem for this lookup.
			ButtonListItem item = items[currentElementIndex].GetComponent<ButtonListItem>();
			onElementChange(item.type, item.itemId);
		}
	}
	
	private void ChangeCurrentElement(int newElement)
	{
		currentElementIndex = newElement;
	}
	
	private void SnapToCurrentElement()
	{
		// Covers 5% of the remaining distance per call, so the list approaches the item gradually.
		currentCoord = Mathf.Lerp(currentCoord, GetElementCoord(currentElementIndex), 0.05f);
	}
	
	protected override void ApplyMove()
	{
		base.ApplyMove();
		if(snapToElement)
		{
			// While the list is held or moving fast, only the current index is updated. Snapping
			// happens once it is released and slow.
			if(isHeld)
			{
				RefreshCurrentElement();
			}
			else if(Mathf.Abs(speed) < snapSpeedThreshold)
			{
				SnapToCurrentElement();
			}
			else
			{
				RefreshCurrentElement();
			}
		}
	}
	
	public float GetLength()
	{
		// For example, 3 columns of length 100 with an offset of 10 give 3 * 110 + 10 = 340.
		return ColumnCount * (elementLength + offset) + offset;
	}
	
	public float GetElementCoord(int element)
	{
		// The coordinate is the negated x position, so setting currentCoord to it brings that item
		// into place. An empty list gives 0.
		return Count > 0 ? -items[element].localPosition.x : 0;
	}
	
	public void FocusElement(int index)
	{
		currentCoord = GetElementCoord(index);
		ApplyMove();
	}
	
	public void Clear()
	{
		currentElementIndex = 0;
		
		for(int i = 0; i < slots.Length; i++)
		{
			slots[i].localPosition = initialSlotPositions[i];
		}
		
		foreach(Transform item in items)
		{
			Destroy(item.gameObject);
		}
		
		items.Clear();
		
		MoveToStart();
	}
}
