/*
 * Holds idle PoolItems in a list. The getters remove an item from the list and hand it out, and
 * PlaceItem takes an item back, resets it and puts it under the anchor. Init must run before
 * PlaceItem, because Init is where the anchor gets set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Pool : MonoBehaviour {
	protected Transform anchor;
	public List<PoolItem> poolItems;

	public int Size{
		get{return poolItems.Count;}
	}

	public virtual void Init(){
		if(anchor == null){
			anchor = transform;
		}
		InitItems();
	}

	public virtual void Init(int size){
		poolItems.Capacity = size;
		Init();
	}

	public void InitItems(){
		foreach(PoolItem item in poolItems){
			item.Init(this);
		}
	}

	public virtual T GetRandomItem<T>()where T : PoolItem{
		return (T)(poolItems.PopRandom() as T);
	}

	public virtual T GetItem<T>(int slot = 0)where T : PoolItem{
		// An out-of-range slot returns null instead of throwing.
		if(poolItems.Count <= slot){
			return null;
		}
		return (T)(poolItems.Pop(slot) as T);
	}

	public virtual T PeekItem<T>(int slot = 0)where T : PoolItem{
		if(poolItems.Count <= slot){
			return null;
		}
		return poolItems[slot] as T;
	}

	public void PlaceItem(PoolItem poolItem){
		poolItems.Add(poolItem);
		poolItem.ResetItem();
		poolItem.transform.parent = anchor;
	}

}
